/*
 * Raises the Inspector-assigned UnityEvent whenever the EventSystem reports a pointer click on
 * this object's Collider2D.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Collider2D))]
public class ClickElement : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	[SerializeField]
	private UnityEvent _onClick;

	public UnityEvent OnClick => _onClick;

	public void OnPointerClick(PointerEventData eventData)
	{
		_onClick.Invoke();
	}
}
