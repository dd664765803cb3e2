/*
 * Provides an animation callback, MouthOpen, whose body is empty.
 */
using UnityEngine;

public class HandbreAnimationCallback : MonoBehaviour {

    public void MouthOpen()
    {
    }
}
