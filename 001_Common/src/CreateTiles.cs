using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class CreateTiles : MonoBehaviour 
{
	[SerializeField] bool _createTiles;
	[SerializeField] bool _updateSprites;
	[SerializeField] Vector2 _gridSize = new Vector2(10, 10);
	[SerializeField, Space(10)] Sprite[] _tiles;
	[SerializeField,HideInInspector] int _lastSpriteIndex;
	
}
