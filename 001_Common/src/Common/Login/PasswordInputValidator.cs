/*
 * Keeps the linked controls enabled only while a PasswordInput holds a valid password. On enable
 * it writes the ValueOnEnable result into the input, judges it at once and then follows every
 * change. OnDisable drops the listener.
 */
using System;
using UnityEngine;
using Zenject;

namespace Common.Login
{
    [RequireComponent(typeof(PasswordInput))]
    public class PasswordInputValidator : BaseValidator
    {
        public Func<string> ValueOnEnable = () => string.Empty;

        private PasswordInput _passwordInput;

        private void Awake()
        {
            _passwordInput = GetComponent<PasswordInput>();
        }

        private void OnEnable()
        {
            _passwordInput.Password = ValueOnEnable();

            // The listener is attached only after this call, so this is what judges the seeded
            // value.
            HandlePasswordChanged();

            _passwordInput.onValueChanged.AddListener(HandlePasswordChanged);
        }

        private void OnDisable()
        {
            _passwordInput.onValueChanged.RemoveListener(HandlePasswordChanged);
        }

        private void HandlePasswordChanged()
        {
            IsValid = _passwordInput.IsValidPassword;
        }
    }
}
