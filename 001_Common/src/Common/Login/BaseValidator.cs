/*
 * Turns a validity flag into UI state: when a subclass sets IsValid, the value is copied to the
 * interactable flag of each configured Selectable, and any that already match are left alone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common.Login
{
    public class BaseValidator : MonoBehaviour
    {
        [SerializeField] private Selectable[] _selectables;

        private bool _isValid;

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            protected set
            {
                foreach (Selectable selectable in _selectables)
                {
                    if (selectable.interactable == value)
                    {
                        continue;
                    }

                    selectable.interactable = value;
                }

                _isValid = value;
            }
        }
    }
}
