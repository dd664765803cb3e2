/*
 * Shows one PIN digit with its key sprite and pops it in with an elastic scale tween.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Common.Login {
	public class PasswordDigit : MonoBehaviour {
		[SerializeField] private Image    _image;
		[SerializeField] private TMP_Text _numberText;

		public void SetNumber(int number, Sprite sprite)
		{
			_image.sprite     = sprite;
			_numberText.text = number.ToString();
			// Tweens are tagged with this object as id, so a digit set again mid-animation
			// restarts from zero instead of stacking tweens.
			DOTween.Kill(this);
			transform.localScale = Vector3.zero;
			transform.DOScale(1f, 0.4f).SetEase(Ease.OutElastic).SetId(this);
		}
	}
}
