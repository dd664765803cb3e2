// Stand-in for UnityEngine.Input: touches, mouse and keys are what the host's part sets on Host.Input for the
// frames it runs.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27, Space = 32, Minus = 45, A = 97, R = 114 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		public static int touchCount => Host.Input.Touches.Count;
		public static Touch GetTouch(int index) { return Host.Input.Touches[index]; }
		public static Vector3 mousePosition => Host.Input.MousePosition;
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetMouseButton(int button) { return Host.Input.MouseButtons.Contains(button); }
		public static bool GetKey(KeyCode key) { return Host.Input.Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Host.Input.KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Host.Input.KeysUp.Contains(key); }
		/// <summary>
		/// An axis that is not set gives 0; Unity throws for an axis name not set up in its input
		/// settings.
		/// </summary>
		public static float GetAxis(string axisName) { return Host.Input.Axes.TryGetValue(axisName, out var v) ? v : 0f; }
	}

	/// <summary>The device's input as the host's part sets it.</summary>
	public sealed class InputState
	{
		public readonly List<Touch> Touches = new List<Touch>();
		public readonly HashSet<int> MouseButtons = new HashSet<int>();
		public readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
		public readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
		public readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public Vector3 MousePosition;
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			worldPoint.z = rect.position.z;
			// Always true, and only the rect's z is used; Unity intersects the screen ray with the
			// rect's plane and returns false when it misses.
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world);
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
		{
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local);
			return rect.rect.Contains(local);
		}
	}
}
