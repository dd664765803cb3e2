/*
 * Renders one numbered marker of the registration progress bar in one of three looks, each a
 * StepSettings of circle sprite, number visibility and number color chosen in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Temple;

namespace Common.Login {
	public class RegistrationStep : MonoBehaviour {
		[SerializeField] private Image _circleImage;
		[SerializeField] private TMP_Text _numberText;

		[SerializeField] private StepSettings _pendingStep;
		[SerializeField] private StepSettings _currentStep;
		[SerializeField] private StepSettings _completedStep;

		public void SetCompleted() => ApplyStep(_completedStep);
		public void SetPending()   => ApplyStep(_pendingStep);
		public void SetCurrent()   => ApplyStep(_currentStep);

		private void ApplyStep(StepSettings step) {
			_circleImage.SetNativeSprite(step.CircleSprite);
			_numberText.gameObject.SetActive(step.ShowText);
			_numberText.color = step.TextColor;
		}

		[System.Serializable]
		public class StepSettings {
			public Sprite CircleSprite;
			public Color TextColor = Color.white;
			public bool ShowText   = true;
		}
	}
}
