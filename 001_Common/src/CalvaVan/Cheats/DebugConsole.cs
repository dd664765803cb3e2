using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace CalvaVan.Cheats
{
	/// <summary>
	/// The game's debug console: it keeps every message logged while it exists as its text, and
	/// shows a button named after each command added to it; tapping the button runs the command.
	/// </summary>
	public class DebugConsole : MonoBehaviour
	{
		readonly StringBuilder _text = new StringBuilder();

		/// <summary>
		/// The messages logged so far, one line each, with their log type.
		/// </summary>
		public string Text
		{
			get { return _text.ToString(); }
		}

		void Awake()
		{
			Application.logMessageReceived += HandleLog;
		}

		void OnDestroy()
		{
			Application.logMessageReceived -= HandleLog;
		}

		void HandleLog(string condition, string stackTrace, LogType type)
		{
			_text.AppendFormat("[{0}] {1}\n", type, condition);
		}

		public void AddCommand(string name, Action command)
		{
			var button = new GameObject(name, typeof(RectTransform)).AddComponent<Button>();
			button.transform.SetParent(transform, false);
			button.onClick.AddListener(() => command());
		}
	}
}
