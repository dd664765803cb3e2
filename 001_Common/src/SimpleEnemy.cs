/*
 * Waits until engaged, punches the visual leftwards and plays the announce sound, then attacks
 * after 0.05 s of engaged time. If no visual is assigned, a child named Visual is used.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SimpleEnemy : Enemy
{
	[SerializeField]
	private Transform _visual;

	protected override IEnumerator DoHandleAttack(CombatManager combatManager)
	{
		while (!base.IsEngaged)
		{
			yield return null;
		}
		if (_visual == null)
		{
			_visual = transform.FindChild("Visual");
		}
		_visual.DOPunchPosition(Vector3.left * 1.4f, 0.3f, 10);
		SoundManager.PlaySfx(_anounceAttackSFX);
		float waitTime = 0.05f;
		while (waitTime > 0f)
		{
			if (base.IsEngaged)
			{
				waitTime -= Time.deltaTime;
			}
			yield return null;
		}
		AttackCaller(combatManager);
	}
}
