/*
 * Hides its ring renderer in Awake, and toggles it through SetVisible. Pawn is taken from a parent
 * in Start, so it is null before then.
 */
using UnityEngine;

public class SelectionRing : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer _renderer;

	private Transform _transform;

	public Vector3 Position => _transform.position;

	public EncounterPawn Pawn { get; private set; }

	private void Awake()
	{
		_transform = GetComponent<Transform>();
		SetVisible(false);
	}

	private void Start()
	{
		Pawn = GetComponentInParent<EncounterPawn>();
	}

	public void SetVisible(bool value)
	{
		_renderer.enabled = value;
	}
}
