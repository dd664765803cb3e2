// Stand-in for UnityEngine.UI controls: Selectable, Button, Toggle, ScrollRect, Slider. A click reaches them
// through ExecuteEvents, as a player's tap would.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private Graphic m_TargetGraphic;

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
		public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }

		/// <summary>Interactable, and no parent CanvasGroup forbids it.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (var t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled)
				{
					if (!group.interactable) return false;
					if (group.ignoreParentGroups) break;
				}
			}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Ignores which button eventData reports; Unity's Button answers only the left button.
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private bool m_IsOn;
		[SerializeField] private ToggleGroup m_Group;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group { get => m_Group; set => m_Group = value; }

		public bool isOn
		{
			get => m_IsOn;
			set => Set(value);
		}

		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		private void Set(bool value, bool notify = true)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			// allowSwitchOff is never read, so a click can turn off the last toggle that is on in
			// a group; Unity keeps that toggle on when switching off is not allowed.
			if (value && m_Group != null) m_Group.NotifyToggleOn(this);
			if (notify) onValueChanged.Invoke(value);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }

		internal void NotifyToggleOn(Toggle on)
		{
			foreach (var t in FindObjectsOfType<Toggle>())
				if (t != on && t.group == this) t.isOn = false;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_Value;
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value
		{
			get => m_Value;
			set
			{
				var v = Mathf.Clamp(value, minValue, maxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] private RectTransform m_Content;
		[SerializeField] private RectTransform m_Viewport;
		[SerializeField] private bool m_Horizontal = true;
		[SerializeField] private bool m_Vertical = true;
		[SerializeField] private bool m_Inertia = true;
		private Vector2 _normalizedPosition;

		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		public RectTransform content { get => m_Content; set => m_Content = value; }
		public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
		public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
		public bool vertical { get => m_Vertical; set => m_Vertical = value; }
		public bool inertia { get => m_Inertia; set => m_Inertia = value; }
		public Vector2 velocity { get; set; }

		public Vector2 normalizedPosition
		{
			get => _normalizedPosition;
			set
			{
				// Only stores the value, and raises onValueChanged on every set, even an unchanged
				// one; Unity moves content to match and raises the event only when the position
				// actually changes.
				_normalizedPosition = value;
				onValueChanged.Invoke(value);
			}
		}

		public float horizontalNormalizedPosition
		{
			get => _normalizedPosition.x;
			set => normalizedPosition = new Vector2(value, _normalizedPosition.y);
		}

		public float verticalNormalizedPosition
		{
			get => _normalizedPosition.y;
			set => normalizedPosition = new Vector2(_normalizedPosition.x, value);
		}

		public virtual void OnBeginDrag(PointerEventData eventData) { }
		/// <summary>
		/// The drag handlers are empty, so a drag moves nothing, unlike Unity's ScrollRect.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public void StopMovement() { velocity = Vector2.zero; }
	}
}
