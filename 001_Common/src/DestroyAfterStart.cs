/*
 * Destroys its own GameObject one frame after Start, by yielding once first.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterStart : MonoBehaviour 
{
	IEnumerator Start ()
	{
		yield return null;
		Destroy (gameObject);
	}
}
