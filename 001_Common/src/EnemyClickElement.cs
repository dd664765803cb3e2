using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// Forwards the click's screen-pixel position; z becomes 0 after the cast.
/// </summary>
public class EnemyClickElement : MonoBehaviour, IPointerClickHandler // required interface when using the OnPointerClick method.
{
	[SerializeField]
	private Enemy _enemy;

	//Do this when the mouse is clicked over the selectable object this script is attached to.
	public void OnPointerClick(PointerEventData eventData)
	{
		if(_enemy)
		{
			_enemy.EnemyClicked((Vector3)eventData.position);
		}
	}
}
