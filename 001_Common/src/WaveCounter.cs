/*
 * Writes two integers, current and total, as plain text into their separate text fields.
 */
using TMPro;
using UnityEngine;

public class WaveCounter : MonoBehaviour
{
	[SerializeField]
	private TMP_Text _currentText;

	[SerializeField]
	private TMP_Text _totalText;

	public void Set(int current, int total)
	{
		_currentText.text = current.ToString();
		_totalText.text = total.ToString();
	}
}
