/*
 * An enemy whose attacks follow a serialized sequence. Engage restarts the sequence at 0, and each
 * DoHandleAttack waits 0.3 s before AttackCaller runs the current entry's action and advances the
 * index, wrapping at the end.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class ScriptedEnemy : Enemy
{
	[SerializeField]
	private ScriptedEvent[] _attackSequence;

	private int _eventIndex;

	public override void Engage()
	{
		base.Engage();
		_eventIndex = 0;
	}

	protected override void AttackCaller(CombatManager combatManager)
	{
		Action<CombatManager>[] actions = new Action<CombatManager>[4] { NoneAction, AttackAction, SpecialAction, ChargeAction };
		// AttackType's integer value indexes this array, so it must be 0 to 3 in this order; the
		// sequence needs at least one entry.
		actions[(int)_attackSequence[_eventIndex].AttackType](combatManager);
		_eventIndex = (_eventIndex + 1) % _attackSequence.Length;
	}

	protected override IEnumerator DoHandleAttack(CombatManager combatManager)
	{
		yield return Yielders.Wait(0.3f);
		AttackCaller(combatManager);
	}

	protected IEnumerator DoAttack(Action action, float delay)
	{
		while (!base.IsEngaged)
		{
			yield return null;
		}
		float waitTime = delay;
		// The delay counts down only while engaged, so time spent disengaged pauses it.
		while (waitTime > 0f)
		{
			if (base.IsEngaged)
			{
				waitTime -= Time.deltaTime;
			}
			yield return null;
		}
		action();
	}

	protected virtual void NoneAction(CombatManager combatManager)
	{
	}

	protected virtual void AttackAction(CombatManager combatManager)
	{
		StartCoroutine(DoAttack(delegate
		{
			combatManager.Attack(this, Element.Type.None, Attack, combatManager.ActiveHero);
		}, 0.3f));
		// The animation triggers immediately, and the damage lands after 0.3 s of engaged time.
		Animator.SetTrigger("Attack");
	}

	protected virtual void SpecialAction(CombatManager combatManager)
	{
	}

	protected virtual void ChargeAction(CombatManager combatManager)
	{
	}
}
