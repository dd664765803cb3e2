/*
 * Concrete enemy pawn. It takes its element from serialized forms, scales health and attack to the
 * combat manager's enemy level when engaged, and attacks on a weight-based cooldown through Act
 * calls from the combat manager. Set must run first, since it supplies the combat manager, health
 * bar and duff indicator that Engage, Die and Heal use. Incoming damage is scaled by the elemental
 * multiplier of the current form before the base class resolves it, and the sub-ring and element
 * icon are recolored whenever the element changes. On death it either destroys the object at once
 * or plays a grayed-out death animation first.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using SVGImporter;
using DG.Tweening;

[Serializable]
public class Form
{
	public Element.Type ElementType;
}

public class Enemy : EncounterPawn {
	
	[SerializeField]
	protected Statistic HitPoints;

	[SerializeField]
	protected float Attack;

	[SerializeField]
	protected float Weight;

	[SerializeField]
	private int _exp;

	[SerializeField]
	[Tooltip("When none, it will choose a random one")]
	protected Element.Type _type;

	[SerializeField]
	[Tooltip("When true, will swap its type after each attack")]
	protected bool ChangesTypePerAttack;

	[SerializeField]
	private Form[] _forms;
    
	[SerializeField]
	protected Animator _animator;
	[SerializeField]
	private Animator _confusor;
	[SerializeField]
	private Collider2D _hitBox;
	[SerializeField]
	private Transform _healthBarPoint;
	[SerializeField]
	private SVGRenderer _subRing;
	[SerializeField]
	private SVGRenderer _elementIcon;

	[Header("Audio")]
	[SerializeField]
	private AudioClip _onDeath;

	[SerializeField]
	protected AudioClip _anounceAttackSFX;

	[SerializeField]
	private SoundGroup _enemyHitEffective;

	[SerializeField]
	private SoundGroup _enemyHitInEffective;

	[Header("FX spawning points")]
	[SerializeField]
	private GameObject _deathPoofPrefab;
	[SerializeField]
	private Transform _deathPoofPoint;

	public Form CurrentForm { get { return _forms[_currentForm]; } }

	private const float HealthBarDuration = .5f;
	private const float HealthBarDurationAfterHeal = 1.5f;
	protected CombatManager _combatManager;
	private int _currentForm = 0;
	private int _order;
	private int _changeIndex;

	protected HealthBar _healthBar;
	private float _healthBarTimer;

	public override bool IsAlive
	{
		get { return HitPoints.Current > 0; }
	}
	public override float Health
	{
		get { return HitPoints.Current / HitPoints.Maximum; }
	}
	private PawnStatus _pawnStatus = PawnStatus.None;

	public EncounterPawn Target { get; private set; }
	public Collider2D HitBox
	{
		get { return _hitBox; }
	}
	public int Exp
	{
		get { return _exp; }
	}
	public int Slot { get; set; }

	protected Animator Animator
	{
		get { return _animator; }
	}

	public virtual void Set(CombatManager combatManager, int order, HealthBar healthBar, DuffIndicator duffIndicator)
	{
		Set(duffIndicator);

		_combatManager = combatManager;
		_order = order;
		_healthBar = healthBar;

		// Random.Range on ints excludes 4, so a None type becomes an element whose numeric value
		// is 1 to 4.
		CurrentForm.ElementType = (_type == Element.Type.None ? (Element.Type)UnityEngine.Random.Range(0, 4) + 1 : _type);
		UpdateRing(false);
	}

	public void NextForm()
	{
		if(_currentForm < _forms.Length-1)
		{
			_currentForm++;
		}
	}

	public virtual void SetRandomType()
	{
		// Fills the array with types other than None and the current type, then picks one of its
		// three slots at random.
		Element.Type[] types = new Element.Type[3];

		int typeIndex = 0;
		for (int i = 0; i < Element.Types.Length; i++)
		{
			Element.Type type = Element.Types[i];
			if(type == CurrentForm.ElementType) continue;
			if(type == Element.Type.None) continue;
			types[typeIndex] = type;
			typeIndex++;
		}
		CurrentForm.ElementType = types[UnityEngine.Random.Range(0, types.Length)];
		UpdateRing(true);
	}

	public void EnemyClicked(Vector3 clickPosition)
	{
		_combatManager.ActiveAttack(this, clickPosition);
	}

	public override void Engage()
	{
		base.Engage();

		// Staggers first attacks by slot order: Weight 2 at order 1 gives 2 * 2 / 4 = 1 s.
		Cooldown = Weight * (_order+1)/4;

		int level = _combatManager.EnemyLevel;

        HitPoints.Maximum = Balancing.GetEnemyHealth(HitPoints.Maximum, level);
		HitPoints.Current = HitPoints.Maximum;

		Attack = Balancing.GetEnemyAttack(Attack, level);

		
		_healthBar.SetPosition(_healthBarPoint.position);
		_healthBar.SetPawn(this);
		_healthBar.SetCombatManager(_combatManager);
		_pawnStatus = PawnStatus.None;
	}

	protected void UpdateRing(bool useAnimation)
	{
		if(_subRing != null)
		{
			Element.Type elemetType = CurrentForm.ElementType;
			Color color = SwordCollection.Instance.GetColorOfType(elemetType);
			if(useAnimation)
			{
				FadeRingTo(color);
			}
			else
			{
				SetColor(_subRing, color);
			}
		}

		if(_elementIcon != null)
		{
			Element.Type elemetType = CurrentForm.ElementType;
			_elementIcon.vectorGraphics = SwordCollection.Instance.GetUIIconOfType(elemetType);
			SetColor(_elementIcon, SwordCollection.Instance.GetColorOfType(elemetType));
		}
	}

	private void FadeRingTo(Color target)
	{
		StartCoroutine(FadeImageColor(_subRing, target));
	}

	IEnumerator FadeImageColor(SVGRenderer targetRenderer, Color targetColor)
	{
		float fadeSpeed = 7.5f;
		// Fades to white, spawns the change effect at the peak, then fades down to the new element
		// color, which also becomes the blink restore color.
		yield return StartCoroutine(ColorFadeIn(targetRenderer, Color.white, fadeSpeed));
		ObjectPool.Spawn("SwordChangeEffect", CenterPoint.position);
		yield return StartCoroutine(ColorFadeOut(targetRenderer, targetColor, fadeSpeed));
	}

	public override void Act(CombatManager combatManager)
	{
		// Health Bar visiblity
		if(_healthBarTimer > 0)
		{
			_healthBarTimer -= Time.deltaTime;
			if(_healthBarTimer < 0)
			{
				_healthBar.SetVisible(false);
			}
		}

		// Engaging
		if(!IsEngaged) return;

		// if stunned don't attack
		if(_pawnStatus == PawnStatus.Stunned) return;

		// Acting
		base.Act(combatManager);

		// Attack
		if(Cooldown <= 0)
		{
			// Can't attack without a target
			if(Target == null || !Target.IsAlive)
			{
				// A confused enemy takes its target from SelectEnemy rather than the active hero.
				Target = _pawnStatus == PawnStatus.Confused ? combatManager.SelectEnemy() : combatManager.ActiveHero;
			}
			
			// A hero target that is no longer the active hero is swapped for the active one, so
			// attacks follow hero switches.
			if(combatManager.ActiveHero != null && Target is EncounterHero && Target != combatManager.ActiveHero)
			{
				Target = combatManager.ActiveHero;
			}

			if(Target != null)
			{
				Action(combatManager);
				if(ChangesTypePerAttack)
				{
					SwapType();
				}

				float weight = Weight;
				var dazedDuff = Duff as SpeedDuff;
				if(dazedDuff != null)
				{
					// WeightChange is a fraction: Weight 2 with 0.5 gives 3 s.
					weight = weight + weight * dazedDuff.WeightChange;
				}
				// Adding keeps any overshoot: a cooldown at -0.02 plus 3 becomes 2.98.
				Cooldown += weight;
			}
		}
	}

	private void SwapType()
	{
		_changeIndex++;
		// Cycles through values 1 to 4 starting from the serialized type. With _type 2, successive
		// swaps give 4, 1, 2, 3.
		CurrentForm.ElementType = (Element.Type)(((int)_type + _changeIndex) % 4 + 1);
		UpdateRing(true);
	}

	void Action(CombatManager combatManager)
	{
		StartCoroutine(DoHandleAttack(combatManager));
	}

	protected virtual IEnumerator DoHandleAttack(CombatManager combatManager)
	{
		// Hold until animation is over
		while(!IsEngaged)
		{
			yield return null;
		}
		_animator.SetTrigger("Attack");

		SoundManager.PlaySfx(_anounceAttackSFX, 1f);

		yield return Yielders.Wait(.3f);
		float waitTime = .3f;
		// This second 0.3 s only advances while engaged, so a disengaged combat pauses the strike
		// before the damage lands.
		while(waitTime > 0)
		{
			if(IsEngaged)
			{
				waitTime -= Time.deltaTime;
			}
			yield return null;
		}
		AttackCaller(combatManager);
	}

	protected virtual void AttackCaller(CombatManager combatManager)
	{
		combatManager.Attack(this, Element.Type.None, Attack, Target);
	}

	protected override void Die()
	{
		base.Die();
		if(_subRing != null)
		{
			var healthBar = _subRing.transform.parent.gameObject; 
			healthBar.SetActive(false);
		}
		_healthBar.SetVisible(false);
		_combatManager.SetTrophyTypeDestroyed(CurrentForm.ElementType);

		// This branch clears Duff without calling RemoveDuff, so the duff's Removing is not
		// called, and the object is destroyed at once instead of animating.
		if(Duff != null && Duff is InvisibleDuff)
		{
			Duff = null;
			ObjectPool.Spawn("SnowballBreaks", CenterPoint.position, Quaternion.identity);
			Destroy(gameObject);
		}
		else
		{
			StartCoroutine(DoHandleEnemyDied());
		}
	}

	public override bool IsFatalHit(float damage)
	{
		float current = HitPoints.Current;
		// A hit that leaves less than 1 point counts as fatal: 5.5 current minus 5 damage leaves
		// 0.5, so HitPoints drop to 0.
		if( current - damage < 1)
		{
			HitPoints.Current = 0;
			return true;
		}
		return false;
	}

	IEnumerator DoHandleEnemyDied()
	{
		_animator.SetTrigger("Die");

		Color newColor = new Color(0.6f, 0.6f, 0.6f);
		SVGRenderer[] renderers = GetComponentsInChildren<SVGRenderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].color = newColor;
		}

		// Wait until the animation starts rolling
		yield return new WaitForEndOfFrame();
		// Wait until it's over
		yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
		
		SoundManager.PlaySfx(_onDeath, 1f);

		Instantiate(_deathPoofPrefab, _deathPoofPoint.position, Quaternion.identity);
		Destroy(gameObject);
	}

	public override void ApplyDamage(Element.Type attackType, float damage, Damage result)
	{
		DisplayHealthBar(HealthBarDuration);

		// Any multiplier above 1 counts as a crit. The crit flag picks the sound here and the Crit
		// trigger in TakeDamage.
		float multiplier = Element.GetMultiplier(attackType, CurrentForm.ElementType);

		result.IsCrit = multiplier > 1f;
		if(result.IsCrit)
		{
			if(_enemyHitEffective)
			{
				_enemyHitEffective.Play();
			}
		}
		else
		{
			if(_enemyHitInEffective)
			{
				_enemyHitInEffective.Play();
			}
		}

		damage *= multiplier;
		// The element is already applied, so None goes to the base class, which then applies the
		// armor duff on top.
		base.ApplyDamage(Element.Type.None, damage, result);
	}

	public override void Heal(float factor)
	{
		if(IsEngaged && IsAlive)
		{
			// Factor is a fraction of Maximum: at 90 of 100 with factor 0.25, the sum 115 is
			// capped to 100.
			HitPoints.Current = Mathf.Min(HitPoints.Current + factor * HitPoints.Maximum, HitPoints.Maximum);
		}

		// The combat manager is notified and the bar is shown even when no healing happened.
		_combatManager.Heal(this);
		DisplayHealthBar(HealthBarDurationAfterHeal);
	}

	public void DisplayHealthBar(float duration = HealthBarDuration)
	{
		_healthBar.SetVisible(true);
		_healthBarTimer = duration;
	}

	public void ToggleStatus(PawnStatus status)
	{
		// Works as a toggle: passing any status while another is set clears it to None instead of
		// switching.
		_pawnStatus = _pawnStatus == PawnStatus.None ? status : PawnStatus.None;
		if(status == PawnStatus.Confused)
		{
			if(!_confusor.enabled)
			{
				Debug.LogErrorFormat("{0} does not have the EnemyRotate animator enabled", name);
			}
			Target = null;
			// Fires on every call that passes Confused, whether that call set the status or
			// cleared it.
			_confusor.SetTrigger("Toggle");
		}
	}

	public void SetVisible(bool value)
	{
		foreach (Transform child in _confusor.transform)
		{
			if(!child.gameObject.name.Equals("Ring"))
			{
				const float offset = 200f;
				// Each call shifts the children by 200 units, so true and false calls must
				// alternate or the offsets pile up.
				child.localPosition += new Vector3(0, value ? -offset : offset);
			}
		}
	}

	public void SetCooldown(float value)
	{
		Cooldown = value;
	}

	protected override void TakeDamage(Damage result) {
		// Reports the post-multiplier damage as a MaxHit trophy value before subtracting it.
		TrophyController.Instance.SetValue("MaxHit", result.Value);
		HitPoints.Current -= result.Value;
		_animator.SetTrigger(result.IsCrit ? "Crit" : "Hurt");
	}
}
