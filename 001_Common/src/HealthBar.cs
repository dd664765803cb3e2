/*
 * Shows a pawn's Health ratio on a main fill image and an optional delayed image that eases behind
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
	private Transform _transform;
	[SerializeField]
	private EncounterPawn _pawn;
	[SerializeField]
	private Image _image;
	[SerializeField]
	private Image _imageDelayed;

	[SerializeField]
	private float _delay = .15f;

	private void Start()
	{
		_transform = GetComponent<Transform>();
	}

	void Update()
	{
		if(_pawn != null)
		{
			// On a heal, the delayed image jumps to the new value and the main image climbs at
			// _delay per second. On damage, the main image snaps down and the delayed image drains
			// at the same rate.
			if(_pawn.Health > _image.fillAmount)
			{
				// heal
				if(_imageDelayed)
				{
					_imageDelayed.fillAmount = _pawn.Health;

					if(_image.fillAmount < _imageDelayed.fillAmount)
					{
						// At the default 0.15 per second, closing a 0.3 gap takes 2 s.
						_image.fillAmount += _delay * Time.deltaTime;
					}	
					else
					{
						_image.fillAmount = _imageDelayed.fillAmount;
					}
				}
				else
				{
					_image.fillAmount = _pawn.Health;
				}
			}
			else
			{
				// take damage
				_image.fillAmount = _pawn.Health;

				if(_imageDelayed)
				{
					if(_image.fillAmount < _imageDelayed.fillAmount)
					{
						_imageDelayed.fillAmount -= _delay * Time.deltaTime;
					}

					else
					{
						_imageDelayed.fillAmount = _image.fillAmount;
					}
				}
			}
		}
	}

	public void SetPawn(EncounterPawn pawn)
	{
		_pawn = pawn;
		_image.fillAmount = _pawn.Health;
		if(_imageDelayed)
		{
			_imageDelayed.fillAmount = _pawn.Health;
		}
	}

	public void SetHealth(float value)
	{
		_image.fillAmount = _pawn.Health;
		_imageDelayed.fillAmount = _image.fillAmount;
	}

	public void SetCombatManager(CombatManager combatManager)
	{
	}

	public void SetVisible(bool value)
	{
		gameObject.SetActive(value);
	}

	public void SetPosition(Vector3 position)
	{
		// _transform is cached in Start, so this must not run before Start.
		_transform.position = position;
	}
}
