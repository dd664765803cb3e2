/*
 * Checks a username entry on demand and shows or clears an error state. A failing check shows the
 * error object with a message and tints the outline red, while a passing one raises OnApproved.
 * ValueChange hides the error and restores the outline colour cached in Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Common.Login
{
    public class UsernameInputHandler : MonoBehaviour
    {
        public UnityEvent OnApproved;

        [SerializeField] private TMP_InputField _usernameText;

        [SerializeField] private bool _isLogIn;

        [SerializeField] private GameObject _errorObject;

        [SerializeField] private Image _outlineImage;

        private const int _minLenght = 6;
        private Color _defaultColor;
        private TMP_Text _errorText;

        private string _isTakenErrorMessage = "This username is already taken";
        /// <summary>
        /// With the constant filled in, this reads "Username needs to be at least 6 characters
        /// long".
        /// </summary>
        private string _isShortErrorMessage = $"Username needs to be at least {_minLenght} characters long";

        private void Start()
        {
            _errorText = _errorObject.GetComponentInChildren<TMP_Text>();
            _defaultColor = _outlineImage.color;
        }

        public bool CheckUsername()
        {
            // Counts the characters of the raw text, so a five-character name fails and a
            // six-character name passes.
            bool isShort = _usernameText.text.Length < _minLenght;

            bool isTaken = _isLogIn && (UnityEngine.Random.value > 0.5f);

            Debug.LogWarning("CHECK ME");

            if (isTaken || isShort)
            {
                // When both conditions apply, the length message is shown.
                _errorText.text = isShort ? _isShortErrorMessage : _isTakenErrorMessage;
                SetError(true);

                return false;
            }

            OnApproved.Invoke();

            return true;
        }

        public void ValueChange()
        {
            SetError(false);
        }

        private void SetError(bool error)
        {
            _errorObject.SetActive(error);
            _outlineImage.color = error ? Color.red : _defaultColor;
        }
    }
}
