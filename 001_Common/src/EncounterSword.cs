/*
 * Shows the hero's primary sword graphic and holds one instantiated active ability per sword,
 * indexed by the hero's primary sword index.
 */
using TelmeRix;
using SVGImporter;
using UnityEngine;

public class EncounterSword : MonoBehaviour
{
	[SerializeField]
	private SVGRenderer _renderer;

	public Sword Sword
	{
		get { return _hero.GetSword(_hero.PrimarySword); }
	}

	public ActiveAbility ActiveAbility
	{
		get { return _activeAbilities[_hero.PrimarySword]; }
	}
	private Hero _hero;
	ActiveAbility[] _activeAbilityPrefabs;
	ActiveAbility[] _activeAbilities;

	public void Set(Hero hero)
	{
		_hero = hero;
		// Only the first two swords get abilities, so PrimarySword must be 0 or 1 (only 0 with a
		// single sword) for ActiveAbility to index the array.
		if(_hero.SwordIndices.Length > 1)
		{
			_activeAbilityPrefabs = new ActiveAbility[]{Resources.Load<ActiveAbility>(_hero.GetSword(0).ActiveAbility),
														Resources.Load<ActiveAbility>(_hero.GetSword(1).ActiveAbility)};
		}
		else
		{
			_activeAbilityPrefabs = new ActiveAbility[]{Resources.Load<ActiveAbility>(_hero.GetSword(0).ActiveAbility)};
		}
		_activeAbilities = new ActiveAbility[_activeAbilityPrefabs.Length];
		for (int i = 0; i < _activeAbilities.Length; i++)
		{
			_activeAbilities[i] = Instantiate(_activeAbilityPrefabs[i]);
			// Parents the ability to this object and keeps its world position.
			_activeAbilities[i].transform.SetParent(transform, true);
		}

		UpdateVisuals();
	}

	public void Swap()
	{
		_hero.SwapSwords();
		UpdateVisuals();
	}

	private void UpdateVisuals()
	{
		_renderer.vectorGraphics = Sword.GameGraphic;
	}
}
