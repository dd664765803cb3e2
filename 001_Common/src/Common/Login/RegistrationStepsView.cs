/*
 * Colors the registration progress bar from the page sequence's StepDidActivate index: earlier
 * steps look completed, the active one current, later ones pending, and lines before the active
 * step take the progress color.
 */
using Debug = UnityEngine.Debug;

using UnityEngine;
using UnityEngine.UI;

namespace Common.Login {
	public class RegistrationStepsView : MonoBehaviour {
		[SerializeField] private RegistrationStep[] _steps;
		[SerializeField] private Image[] _progressLines;
		[SerializeField] private LoginPageGroupSequence _pageSequence;

		[SerializeField] private Color _progressColor = Color.white;
		[SerializeField] private Color _pendingColor  = Color.white;
		
		private int _currentStep;

		private void Awake() {
			// Subscribed in Awake and released in OnDestroy, so step changes while disabled are
			// still recorded and OnEnable redraws them.
			_pageSequence.StepDidActivate += HandleStepChange;
		}

		private void OnEnable() {
			UpdateState();
		}

		private void OnDestroy() {
			_pageSequence.StepDidActivate -= HandleStepChange;
		}

		private void HandleStepChange(int step) {
			_currentStep = step;
			UpdateState();
		}

		private void UpdateState() {
			for (int i = 0; i < _steps.Length; ++i) {
				RegistrationStep stepView = _steps[i];
				
				if (i < _currentStep)  stepView.SetCompleted();
				else if (i == _currentStep) stepView.SetCurrent();
				else stepView.SetPending();
			}

			for (int i = 0; i < _progressLines.Length; ++i) {
				Image progressLine = _progressLines[i];
				progressLine.color = (i <= _currentStep - 1) ? _progressColor : _pendingColor;
			}
		}
	}
}
