// Stand-in for UnityEngine.EventSystems: pointer and drag/drop events, dispatched through ExecuteEvents so that a
// test or the host's part can click, drag and drop as a player. Raycasts find the UI under a screen point by
// the RectTransforms' world rectangles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
		public bool used { get; private set; }
		public void Use() { used = true; }
		/// <summary>
		/// A plain stored value here; in Unity this property reads and sets the event system's
		/// currently selected object.
		/// </summary>
		public GameObject selectedObject { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int clickCount { get; set; } = 1;
		public float clickTime { get; set; }
		public InputButton button { get; set; }
		public bool dragging { get; set; }
		public bool useDragThreshold { get; set; } = true;
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public Camera pressEventCamera { get; set; }
		public Camera enterEventCamera { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		public float distance { get; set; }
		public int depth { get; set; }
		public Vector3 worldPosition { get; set; }
		public bool isValid => gameObject != null;
	}

	public abstract class BaseRaycaster : UIBehaviour { }

	public class EventSystem : UIBehaviour
	{
		private static EventSystem _current;

		public static EventSystem current
		{
			get { return _current != null ? _current : (_current = FindObjectOfType<EventSystem>()); }
			set { _current = value; }
		}

		public GameObject currentSelectedGameObject { get; private set; }
		/// <summary>
		/// Always false; Unity reports true while a selection change is being sent.
		/// </summary>
		public bool alreadySelecting => false;
		public int pixelDragThreshold { get; set; } = 10;

		protected override void OnEnable() { _current = this; }

		/// <summary>
		/// Only stores the object; Unity also sends deselect and select events to the old and new
		/// selections.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		/// <summary>The UI objects under a screen point, topmost first (later in the hierarchy is on top).</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			var hits = FindObjectsOfType<UI.Graphic>()
				.Where(g => g.raycastTarget && g.isActiveAndEnabled && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position))
				.Reverse();
			// Each result carries only its game object, with distance, depth and world position
			// left at their defaults, and hits are ordered by reversed find order rather than
			// sorted by Unity's raycasters.
			raycastResults.AddRange(hits.Select(g => new RaycastResult { gameObject = g.gameObject }));
		}

		public bool IsPointerOverGameObject(int pointerId = -1)
		{
			var results = new List<RaycastResult>();
			// The pointer id is ignored and the current mouse position is always used.
			RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
			return results.Count > 0;
		}
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
		public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, e) => h.OnPointerEnter((PointerEventData)e);
		public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, e) => h.OnPointerExit((PointerEventData)e);
		public static readonly EventFunction<IInitializePotentialDragHandler> initializePotentialDrag = (h, e) => h.OnInitializePotentialDrag((PointerEventData)e);
		public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData)e);
		public static readonly EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData)e);
		public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData)e);
		public static readonly EventFunction<IDropHandler> dropHandler = (h, e) => h.OnDrop((PointerEventData)e);

		/// <summary>Calls the handler on every active, enabled component of the object that implements it.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			var handlers = target.GetComponents<Component>().OfType<T>()
				.Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
			foreach (var h in handlers)
			{
				try
				{
					functor(h, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		/// <summary>Executes on the first object up the hierarchy that can handle the event; returns it.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			var handler = GetEventHandler<T>(root);
			if (handler != null) Execute(handler, eventData, callbackFunction);
			return handler;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (var t = root == null ? null : root.transform; t != null; t = t.parent)
				if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
			return null;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return go.GetComponents<Component>().OfType<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled);
		}
	}
}
