using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// What a player does on the screens: taps what is shown and tappable, types into fields, enters a
	/// PIN on the keypad. Each action lets a few frames pass, as a player's hand takes time.
	/// </summary>
	public static class PlayerHands
	{
		/// <summary>The shown object of that name, or null.</summary>
		public static T Shown<T>(string name) where T : Component
		{
			return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
		}

		/// <summary>Taps a shown button of that name once one can be tapped; false if none ever can.</summary>
		public static bool Tap(string name)
		{
			Button button = null;
			if (!Host.RunUntil(() => (button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.IsInteractable())) != null, 600)) return false;
			SceneKit.Click(button);
			Host.RunFrames(20);
			return true;
		}

		/// <summary>Types into the shown field of that name once it shows; false if it never does.</summary>
		public static bool Type(string field, string text)
		{
			TMP_InputField input = null;
			if (!Host.RunUntil(() => (input = Shown<TMP_InputField>(field)) != null, 600)) return false;
			input.ActivateInputField();
			input.text = text;
			input.DeactivateInputField();
			Host.RunFrames(30);
			return true;
		}

		/// <summary>A finger on the object: pressed at `from`, moved to `to` over a few frames, lifted there.</summary>
		public static void Drag(GameObject item, Vector2 from, Vector2 to, GameObject dropOn = null)
		{
			var finger = new PointerEventData(EventSystem.current) { position = from, pointerDrag = item };
			ExecuteEvents.Execute(item, finger, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(item, finger, ExecuteEvents.beginDragHandler);
			for (int i = 1; i <= 5; i++)
			{
				finger.position = Vector2.Lerp(from, to, i / 5f);
				ExecuteEvents.Execute(item, finger, ExecuteEvents.dragHandler);
				Host.RunFrames(6);
			}
			if (dropOn != null) ExecuteEvents.Execute(dropOn, finger, ExecuteEvents.dropHandler);
			ExecuteEvents.Execute(item, finger, ExecuteEvents.endDragHandler);
			Host.RunFrames(30);
		}

		public static void EnterPin(string pin)
		{
			foreach (var digit in pin) Tap("Key" + digit);
		}

		/// <summary>From the welcome page: the login overlay, the name, Next, the PIN, Log in.</summary>
		public static bool LogIn(string username, string pin)
		{
			if (!Tap("ToLogin") || !Type("Username", username)) return false;
			Tap("Next");
			EnterPin(pin);
			return Tap("LogIn");
		}

		/// <summary>From the welcome page: the name (claimed), the e-mail, the PIN, then Confirm.</summary>
		public static bool Register(string username, string email, string pin)
		{
			if (!Tap("ToRegistration") || !Type("Username", username) || !Tap("Claim") || !Type("Email", email)) return false;
			Tap("Next");
			EnterPin(pin);
			Tap("Next");
			return Tap("Confirm");
		}
	}
}
