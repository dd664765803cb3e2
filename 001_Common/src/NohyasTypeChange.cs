/*
 * Periodically rerolls the element of every living enemy during combat, with an animated warning
 * shortly before. Update runs the countdown only when the player has enough story progress, no
 * story quest is active and the combat is engaged. SetRandomTime sets both timers together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelmeRix;
using UnityEngine;
using UnityEngine.UI;

public class NohyasTypeChange : MonoBehaviour
{
	[SerializeField]
	float MinTime;
	[SerializeField]
	float MaxTime;
	[SerializeField]
	float MinForeshadowTime;
	[SerializeField]
	float MaxForeshadowTime;

	[SerializeField]
	private Canvas _canvas;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private CombatManager _combatManager;

	[SerializeField]
	private AbilityBackgroundAnimation _background;

	private Action _onTypeChanged;

	private float _currentTime;
	private float _foreshadowTime;
	private bool _foreshadowed = false;

	private void Start()
	{
		SetRandomTime();
	}

	void Update()
	{
		if(Player.Instance == null)
		{	
			return;
		}
		
		var storyQuest = EncounterManager.StoryQuest;
		if(storyQuest != null)
		{
			return;
		}

		if(Player.Instance.StoryIndex < 7)
		{
			return;
		}

		if(!_combatManager.IsEngaged)
		{
			return;
		}

		_currentTime -= Time.deltaTime;
		_foreshadowTime -= Time.deltaTime;

		if(_currentTime <= 0)
		{
			// SetRandomTime is passed as the callback, so new timers are drawn only after the
			// animation. Meanwhile combat is disengaged and Update returns early.
			Activate(SetRandomTime);
		}

		if(_foreshadowTime <= 0 && !_foreshadowed)
		{
			Foreshadow();
		}
	}

	public void Foreshadow()
	{
		_canvas.gameObject.SetActive(true);
		_foreshadowed = true;
		_animator.SetTrigger("Foreshadow");
	}

	public void Activate(Action onTypeChanged)
	{
		_canvas.gameObject.SetActive(true);
		_onTypeChanged = onTypeChanged;
		StartCoroutine(Animate());
	}

	IEnumerator Animate()
	{
		_background.Show();
		_combatManager.IsEngaged = false;
		yield return Yielders.Wait(1f);

		_animator.SetTrigger("Activate");
		yield return Yielders.Wait(1.75f);

		// Switch Enemy Types
		List<Enemy> enemies = _combatManager.AliveEnemies;
		for (int i = 0; i < enemies.Count; i++)
		{
			Enemy enemy = enemies[i];
			enemy.SetRandomType();
		}
		
		yield return Yielders.Wait(.75f);
		if(_onTypeChanged != null)
		{
			_onTypeChanged();
		}
		
		// Engagement is not restored while an item use is primed.
		if(!_combatManager.ItemUsePrimed)
		{
			_combatManager.IsEngaged = true;
		}
		_background.Hide();
		_canvas.gameObject.SetActive(false);
	}

	void SetRandomTime()
	{
		_currentTime = UnityEngine.Random.Range(MinTime, MaxTime);
		// The foreshadow leads the change by a random margin: a 20 s timer with a 3 s margin
		// foreshadows at 17 s.
		_foreshadowTime = _currentTime -UnityEngine.Random.Range(MinForeshadowTime, MaxForeshadowTime);
		_foreshadowed = false;
	}

	public void AddAbilityTime()
	{
		// Delays only the change; the foreshadow timer is left as it is.
		_currentTime += 4;
	}
}
