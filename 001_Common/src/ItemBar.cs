/*
 * Drives the item bar's animator flags and switches its carousel, input blocker, background tint
 * and button to match.
 */
using TelmeRix;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class ItemBar : MonoBehaviour
{
    public bool IsHidden { get; set; }
	private int _animationHidden = Animator.StringToHash("Hidden");
	private int _animationHqMode = Animator.StringToHash("HqMode");
	private int _animationHiddenButton = Animator.StringToHash("HiddenButton");

	[SerializeField]
	private CanvasGroup _healthCarousel;
	[SerializeField]
	private Animator _animator;
	[SerializeField]
	private HealthCarousel _carousel;

	[SerializeField]
	private GameObject _blocker;
	[SerializeField]
	private SpriteRenderer background;
	[SerializeField]
	private GameObject _button;

	void Start()
	{
		// Replaces the serialized animator with this object's own, then starts the bar hidden in
		// HqMode.
		_animator = GetComponent<Animator>();

		IsHidden = true;
		_animator.SetBool(_animationHidden, IsHidden);
		_animator.SetBool(_animationHqMode, true);
	}

	public void SetVisible(bool value)
	{
		// Showing the bar also enables the carousel and blocker and tints the background grey.
		IsHidden = !value;
		_animator.SetBool(_animationHidden, IsHidden);
		_carousel.enabled = value;
		_blocker.SetActive(value);
		background.color = value ? Color.grey : Color.white;
	}

	public void HideButton(bool value)
	{
		_animator.SetBool(_animationHiddenButton, value);
		// The button object stays hidden while the HiddenButton flag is true.
		_button.SetActive(!value);
	}

}
