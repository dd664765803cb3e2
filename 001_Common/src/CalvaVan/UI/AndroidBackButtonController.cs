/*
 * Collects back-button requests made during a frame and runs the one with the highest priority in
 * Zenject's late tick. Callers register either a GameObject, which then gets a pointer click, or a
 * delegate. After the stored action runs, it is cleared so that the next frame starts empty.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace CalvaVan.UI
{
    public class AndroidBackButtonController : ILateTickable, IAndroidBackButtonController
    {
        private int _currentPriority;
        private Action _currentAction;

        [Inject]
        public AndroidBackButtonController()
        {
            ClearAction();
        }

        public void LateTick()
        {
            if (_currentAction == null)
            {
                return;
            }

            _currentAction();
            ClearAction();
        }

        public void SetBackEventObject(GameObject target, int priority)
        {
            // A request whose priority is equal to or lower than the stored one is dropped, so
            // among equal priorities the first request wins. For example, with 5 stored, a new 5
            // is ignored and a 6 replaces it.
            if (priority <= _currentPriority && _currentAction != null)
            {
                return;
            }

            _currentPriority = priority;
            _currentAction = () =>
            {
                DoPointerClick(target);
            };
        }

        public void SetBackEventObject(Action action, int priority)
        {
            if (priority <= _currentPriority && _currentAction != null)
            {
                return;
            }

            _currentPriority = priority;
            _currentAction = action;
        }

        private void ClearAction()
        {
            // Resetting to int.MinValue together with a null action lets the next request of any
            // priority be accepted.
            _currentPriority = int.MinValue;
            _currentAction = null;
        }

        private void DoPointerClick(GameObject gameObject)
        {
            // The click is sent straight to the target through ExecuteEvents, not through a
            // raycast.
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(gameObject, pointerData, ExecuteEvents.pointerClickHandler);
        }
    }
}
