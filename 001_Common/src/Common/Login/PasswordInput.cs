/*
 * Holds the PIN typed on a keypad in a StringBuilder and mirrors it on a row of PasswordDigit
 * views, showing exactly as many views as there are characters. AddDigit, RemoveDigit, Clear and
 * the Password setter each change the text, refresh which views are visible and raise
 * onValueChanged, which the view controllers use to copy the PIN into their requests.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Common.Login
{
	public class PasswordInput : MonoBehaviour
	{
		public UnityEvent onValueChanged;

		[SerializeField] private PasswordDigit[] _digits;
		[SerializeField] private Sprite[]        _keySprites;
	 
		public string Password {
			get => _passwordBuilder.ToString();
			set
			{
				_passwordBuilder.Length = 0;
				_passwordBuilder.Append(value ?? string.Empty);
				UpdateDigits();
				onValueChanged.Invoke();
			}
		}

		/// <summary>
		/// Valid means exactly four characters, regardless of how many digit views exist.
		/// </summary>
		public bool IsValidPassword => _passwordBuilder != null && _passwordBuilder.Length == 4;

		private StringBuilder _passwordBuilder = new StringBuilder();

		private void OnEnable() {
			UpdateDigits();
		}

		public void AddDigit(int number)
		{
			int index = _passwordBuilder.Length;

			// The number of digit views caps the length: with four views a fifth key press is
			// ignored.
			if (index < _digits.Length)
			{
				_passwordBuilder.Append(number);

				_digits[index].SetNumber(number, _keySprites[number - 1]);

				UpdateDigits();
				onValueChanged.Invoke();
			}
		}


		public void RemoveDigit()
		{
			if (_passwordBuilder.Length > 0)
			{
				_passwordBuilder = _passwordBuilder.Remove(_passwordBuilder.Length - 1, 1);
				
				UpdateDigits();

				onValueChanged.Invoke();
			}
		}

		public void Clear() {
			if (_passwordBuilder.Length > 0) {
				_passwordBuilder.Length = 0;
				UpdateDigits();
				onValueChanged.Invoke();
			}
		}

		private void UpdateDigits()
		{
			for (int i = 0; i < _digits.Length; i++)
				_digits[i].gameObject.SetActive(i < _passwordBuilder.Length);
		}
	}
}
