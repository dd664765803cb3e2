/*
 * Rotates its transform every frame at speed degrees per second, by default 40 around the Y axis.
 */
using UnityEngine;

public class CFX2_AutoRotate : MonoBehaviour
{
	public Vector3 speed = new Vector3 (0f, 40f, 0f);

	private void Update ()
	{
		transform.Rotate (speed * Time.deltaTime);
	}
}
