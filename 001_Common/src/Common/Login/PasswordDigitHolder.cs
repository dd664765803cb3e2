/*
 * Displays a PIN string by setting one PasswordDigit per character.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common.Login {
	public class PasswordDigitHolder : MonoBehaviour {
		[SerializeField] private PasswordDigit[] _digits;
		[SerializeField] private Sprite[]  _keySprites;

		public void SetPassword(string password)
		{
			for (int i = 0; i < password.Length; i++)
				SetDigit(i, password[i] - '0');
		}

		private void SetDigit(int index, int value)
		{
			// Digit value n uses sprite n-1, so '3' becomes value 3 and sprite index 2.
			_digits[index].SetNumber(value, _keySprites[value - 1]);
		}
	}
}
