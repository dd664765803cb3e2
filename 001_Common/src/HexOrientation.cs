/*
 * Names the two hex grid layouts, pointy-topped and flat-topped.
 */
using UnityEngine;
[System.Serializable]
public enum HexOrientation
{
    Pointy,
    Flat
}
