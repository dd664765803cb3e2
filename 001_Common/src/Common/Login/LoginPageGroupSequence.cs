/*
 * Runs a linear multi-page flow inside one PageGroup. Each enable restarts at page 0, and Next and
 * Back move one step while SetStep jumps straight to a step. StepDidActivate is raised after each
 * in-range page is shown. A step outside the page array leaves the flow by asking the injected
 * LoginMainView to show the welcome pages.
 */
using CalvaVan.UI;
using System;
using UnityEngine;
using Zenject;

namespace Common.Login
{
    public class LoginPageGroupSequence : MonoBehaviour
    {
        /// <summary>
        /// Starts with a no-op handler, so it can be invoked without a null check.
        /// </summary>
        public event Action<int> StepDidActivate = (int step) => { };

        [SerializeField] private PageGroup _pageGroup;

        [SerializeField] private Page[] _pages;

        [SerializeField] private PageTweenSettings _immediateTween;
        [SerializeField] private PageTweenSettings _pageTweenIn;
        [SerializeField] private PageTweenSettings _pageTweenOut;

        private LoginMainView _mainView;
        private int _currentStep;
        private float _lastTimePressed;

        [Inject]
        private void Construct(LoginMainView mainView)
        {
            _mainView = mainView;
        }

        private void OnEnable()
        {
            Restart(false);
        }

        public void Restart(bool instant = false)
        {
            SetStep(0, instant);
        }

        public void SetStep(int step)
        {
            SetStep(step, false);
        }

        public void SetStep(int step, bool instant)
        {
            // Numbers outside of the array indexes will exit the sequence.
            if (step < 0 || step >= _pages.Length)
            {
                // _currentStep keeps its old value here. For example, Back on step 0 or Next on
                // the last step exits the flow while the index stays where it was.
                _mainView.ShowWelcomePages();
            }
            else
            {
                _pageGroup.SetCurrentPage(_pages[step], instant ? _immediateTween : _pageTweenIn, _pageTweenOut);

                _currentStep = step;
                StepDidActivate(step);
            }
        }

        public void Next()
        {
            // Prevent double clicking.
            if (Time.time - _lastTimePressed <= 0.3f)
            {
                return;
            }

            _lastTimePressed = Time.time;

            SetStep(_currentStep + 1);
        }

        public void Back()
        {
            SetStep(_currentStep - 1);
        }
    }
}
