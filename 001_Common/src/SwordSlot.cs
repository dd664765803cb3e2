/*
 * Draws one of a hero's swords in a UI slot. A slot with _slotBack shows the primary sword, and
 * one without shows the secondary. Update deactivates the slot when the hero has fewer than two
 * swords, and redraws whenever PrimarySword differs from the cached value. Start sets that value
 * to -1 to force the first draw.
 */
using TelmeRix;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

public class SwordSlot : MonoBehaviour
{
	[SerializeField]
	private EncounterHero _pawn;

	[SerializeField]
	private SVGImage _image;

	[SerializeField]
	private SVGImage _slotTag;

	[SerializeField]
	private SVGImage _elementIcon;

	[SerializeField]
	private SVGImage _slotBack;

	[SerializeField]
	private SVGImage _activeTag;

	[SerializeField]
	private SVGImage _activeBack;

	private int _currentPrimarySword;

	private void Start()
	{
		_currentPrimarySword = -1;
	}

	private void Update()
	{
		if (_pawn.Hero.SwordIndices.Length < 2)
		{
			gameObject.SetActive(false);
		}
		if (_pawn.Hero.PrimarySword != _currentPrimarySword && _pawn.Hero.SwordIndices.Length > 1)
		{
			Set();
		}
	}

	private void Set()
	{
		Hero hero = _pawn.Hero;
		// Having a _slotBack is what marks this as the primary slot.
		Sword sword = _slotBack != null ? hero.GetSword(hero.PrimarySword) : hero.GetSword(hero.SecondarySword);
		_image.vectorGraphics = sword.UiGraphic;
		_slotTag.color = SwordCollection.Instance.GetColorOfType(sword.ElementType);
		if (_elementIcon != null)
		{
			_elementIcon.vectorGraphics = SwordCollection.Instance.GetUIIconOfType(sword.ElementType);
			_elementIcon.color = SwordCollection.Instance.GetColorOfType(sword.ElementType);
		}
		if (_slotBack != null)
		{
			// Multiplying a Color scales alpha too, so the back is dimmer and more transparent and
			// the active tag brighter than the base element colour.
			_slotBack.color = SwordCollection.Instance.GetColorOfType(sword.ElementType) * 0.8f;
			_activeTag.color = SwordCollection.Instance.GetColorOfType(sword.ElementType) * 1.3f;
			_activeBack.color = SwordCollection.Instance.GetColorOfType(sword.ElementType);
		}
		_currentPrimarySword = hero.PrimarySword;
	}
}
