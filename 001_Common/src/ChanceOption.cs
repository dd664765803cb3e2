/*
 * A serializable pair of an Effect and its chance, which the inspector limits to the range 0
 * through 1.
 */
using UnityEngine;

[System.Serializable]
public struct ChanceOption
{
    [Range(0f,1f)]
    public float Chance;
    public Effect Option;
}
