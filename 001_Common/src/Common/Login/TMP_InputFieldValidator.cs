/*
 * Base for validators driven by a TMP_InputField. On enable the field is seeded from ValueOnEnable
 * and checked at once, then rechecked on each text change, and every result is written to IsValid.
 * Subclasses supply CheckValidity; this default rejects all input.
 */
using System;
using TMPro;
using UnityEngine;

namespace Common.Login
{
    [RequireComponent(typeof(TMP_InputField))]
    public class TMP_InputFieldValidator : BaseValidator
    {
        public Func<string> ValueOnEnable = () => string.Empty;

        protected TMP_InputField InputField;

        private void Awake()
        {
            InputField = GetComponent<TMP_InputField>();
        }

        private void OnEnable()
        {
            InputField.text = ValueOnEnable();

            // The listener is added only afterwards, so this call is what checks the seeded text.
            HandleOnValueChanged(InputField.text);

            InputField.onValueChanged.AddListener(HandleOnValueChanged);
        }

        private void OnDisable()
        {
            InputField.onValueChanged.RemoveListener(HandleOnValueChanged);
        }

        protected virtual bool CheckValidity(string input)
        {
            return false;
        }

        private void HandleOnValueChanged(string input)
        {
            IsValid = CheckValidity(input);
        }
    }
}
