/*
 * Base for combatants in an encounter: it keeps anchor transforms for UI, runs one timed status
 * effect (Duff) at a time, turns incoming damage into either a death or a hit, and tints its SVG
 * renderers. Engage must run before combat, because it records each child renderer's color and
 * positions the DuffIndicator that Die, ApplyDuff and the blink effect rely on. ApplyDamage calls
 * the overridable IsFatalHit and the abstract TakeDamage, then fires OnGetHit or OnDie. Update
 * counts the duff timer down each frame and removes the duff when it runs out.
 */
using SVGImporter;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class EncounterPawn : MonoBehaviour
{
	[SerializeField]
	private Transform _centerPoint;
	[SerializeField]
	private Transform _floaterPoint;
	[SerializeField]
	private Transform _duffIndicatorPoint;
	[SerializeField]
	private GameObject _targetIndicator;
	[SerializeField]
	private bool _isAttackable = true;
	[SerializeField]
	private bool _DisplayHitBlinkEffect;
	/// <summary>
	/// Renderer colors that the blink effect restores after flashing red. Engage fills it, and
	/// SetColor and ColorFadeOut keep it current. A renderer missing from it is never blinked.
	/// </summary>
	private Dictionary<SVGRenderer, Color> _originalColors = new Dictionary<SVGRenderer, Color>();

	[Serializable]
	public class EncounterPawnEvent : UnityEngine.Events.UnityEvent<EncounterPawn> { }

	private EncounterPawnEvent _onGetHit = new EncounterPawnEvent();
	private EncounterPawnEvent _onDie = new EncounterPawnEvent();

	protected float Cooldown;

	public virtual bool IsEngaged { get; set; }

	protected DuffIndicator DuffIndicator;

	public virtual bool IsAlive
	{
		get { return false; }
	}
	public virtual float Health
	{
		get { return 0f;  }
	}
	public virtual Duff Duff { get; protected set; }
	public Transform CenterPoint
	{
		get { return _centerPoint; }
	}

	public Transform FloaterPoint
	{
		get { return _floaterPoint; }
	}

	public Transform DuffIndicatorPoint
	{
		get { return _duffIndicatorPoint; }
	}

	public Transform TauntBalloonPoint {
		get { return _duffIndicatorPoint; }
	}

	public GameObject TargetIndicator
	{
		get { return _targetIndicator;  }
	}
	public bool HasIndicator
	{
		get { return _targetIndicator.activeInHierarchy; }
	}

	public bool IsAttackable
	{
		get { return _isAttackable; }
	}

	public EncounterPawnEvent OnGetHit
	{
		get { return _onGetHit; }
	}
	public EncounterPawnEvent OnDie
	{
		get { return _onDie; }
	}

	protected float _duffTimer;
	bool _isDead = false;
	private void Start()
	{
		ShowIndicator(false);
	}

	private void Update()
	{
		if(Duff != null)
		{
			// Engaged without indicator OR not engaged and the duff ignores engaged mode
			bool shouldCountDown = IsEngaged && !HasIndicator || !IsEngaged && Duff.IgnoreEngagedMode;

			if(shouldCountDown) 
			{
				_duffTimer -= Time.deltaTime;
				if (DuffIndicator)
				{
					DuffIndicator.UpdateTimer(_duffTimer);
				}

				// The timer can overshoot below zero by up to one frame's deltaTime. RemoveDuff
				// runs once, because it clears Duff, which stops further ticks.
				if(_duffTimer <= 0)
				{
					RemoveDuff();
				}
			}
		}
	}

	public void Set(DuffIndicator duffIndicator)
	{
		DuffIndicator = duffIndicator;
	}

	public virtual void Engage()
	{
		// The true argument includes inactive children, so renderers that are hidden now still get
		// their color recorded.
		SVGRenderer[] renderers = GetComponentsInChildren<SVGRenderer>(true);

		foreach (SVGRenderer renderer in renderers)
		{
			// Only the first Engage records a renderer, so later Engage calls keep the first
			// recorded color.
			if(!_originalColors.ContainsKey(renderer))
			{
				_originalColors.Add(renderer, renderer.color);
			}
		}

		DuffIndicator.SetPosition(DuffIndicatorPoint.position);
		IsEngaged = true;
	}
	public virtual void Act(CombatManager combatManager)
	{
		if(Cooldown > 0)
		{
			Cooldown -= Time.deltaTime;
		}
	}

	protected virtual void Die()
	{
		_isDead = true;
		DuffIndicator.SetVisible(false);
		IsEngaged = false;
		_onDie.Invoke(this);
	}

	public virtual bool IsFatalHit(float damage) { return false;}
	public virtual void ApplyDamage(Element.Type attackType, float damage, Damage result)
	{
		var armorDuff = Duff as ArmorDuff; 
		if(armorDuff != null)
		{
			// DamageChange is a fraction: 10 damage with DamageChange -0.5 becomes 5, and with 0.5
			// it becomes 15.
			damage = damage + damage * armorDuff.DamageChange;
		}

		result.Value = damage;

		// A pawn already at zero health runs Die again on any hit. Otherwise IsFatalHit decides,
		// and a fatal hit skips TakeDamage and OnGetHit.
		if(!IsAlive || IsFatalHit(damage))
		{
			Die();
			result.Result = Result.TargetDied;
		}
		else
		{
			result.Result = Result.None;
			TakeDamage(result);
			if(_DisplayHitBlinkEffect)
			{
				StartCoroutine(DisplayBlinkEffect());
			}
			_onGetHit.Invoke(this);
		}
	}
	protected abstract void TakeDamage(Damage result);

	public abstract void Heal(float factor);

	public virtual void ApplyDuff(Duff duff)
	{
		// Reapplying the same duff only refreshes its timer below. A different duff first removes
		// the old one, so the old duff's Removing runs before the new Applying.
		if(Duff != duff)
		{
			if(Duff != null)
			{
				RemoveDuff();
			}

			Duff = duff;
			Duff.Applying(this); // Forced only Once before it is applied
		}

		// A dead pawn still stores the duff but gets no timer or indicator update.
		if(_isDead)
		{
			return;
		}

		_duffTimer = Duff.Duration;
		DuffIndicator.SetDuff(duff);
	}

	public virtual void RemoveDuff()
	{
		// Callers must ensure Duff is non-null; Update and ApplyDuff both check before calling.
		if(DuffIndicator) DuffIndicator.SetVisible(false);
		Duff.Removing(this); // Forced to remove it once, while targets still has duff
		Duff = null;
	}

	public virtual void ShowIndicator(bool value)
	{
		if(_targetIndicator != null)
		{
			_targetIndicator.SetActive(value);
		}
	}

	IEnumerator DisplayBlinkEffect()
	{
		SVGRenderer[] renderers = GetComponentsInChildren<SVGRenderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			SVGRenderer renderer = renderers[i];
			if(_originalColors.ContainsKey(renderer))
			{
				renderer.color = Color.red;
			}
		}

		// The red tint lasts 0.1 s. The renderer list is captured before the wait and reused to
		// restore the colors.
		yield return Yielders.Wait(.1f);

		for (int i = 0; i < renderers.Length; i++)
		{
			SVGRenderer renderer = renderers[i];
			if(_originalColors.ContainsKey(renderer))
			{
				renderer.color = _originalColors[renderer];
			}
		}
	}

	protected void SetColor(SVGRenderer targetRenderer, Color target)
	{
		targetRenderer.color = target;
		// Updating the map means a later blink restores this color instead of the one recorded at
		// Engage.
		_originalColors[targetRenderer] = target;
	}
	/// <summary>
	/// Each channel rises by fadeSpeed per second and is capped at the target. With fadeSpeed 7.5,
	/// going from 0 to 1 takes about 0.13 s.
	/// </summary>
	protected IEnumerator ColorFadeIn(SVGRenderer targetRenderer, Color target, float fadeSpeed)
	{
		Color currentColor = targetRenderer.color;
		// Loops until every channel equals the target exactly. Min caps each step at the target,
		// so a channel that starts above the target drops to it on the first frame.
		while (currentColor != target)
		{
			currentColor.r = Mathf.Min(currentColor.r + Time.deltaTime * fadeSpeed, target.r);
			currentColor.g = Mathf.Min(currentColor.g + Time.deltaTime * fadeSpeed, target.g);
			currentColor.b = Mathf.Min(currentColor.b + Time.deltaTime * fadeSpeed, target.b);
			currentColor.a = Mathf.Min(currentColor.a + Time.deltaTime * fadeSpeed, target.a);
			targetRenderer.color = currentColor;
			yield return null;
		}
	}

	protected IEnumerator ColorFadeOut(SVGRenderer targetRenderer, Color target, float fadeSpeed)
	{
		Color currentColor = targetRenderer.color;
		while (currentColor != target)
		{
			currentColor.r = Mathf.Max(currentColor.r - Time.deltaTime * fadeSpeed, target.r);
			currentColor.g = Mathf.Max(currentColor.g - Time.deltaTime * fadeSpeed, target.g);
			currentColor.b = Mathf.Max(currentColor.b - Time.deltaTime * fadeSpeed, target.b);
			currentColor.a = Mathf.Max(currentColor.a - Time.deltaTime * fadeSpeed, target.a);
			targetRenderer.color = currentColor;
			yield return null;
		}

		// Unlike ColorFadeIn, this makes the final color the blink restore color.
		_originalColors[targetRenderer] = target;
	}
}
