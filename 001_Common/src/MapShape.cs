/*
 * Names the shapes a map can take: rectangle, hexagon, parallelogram, or triangle.
 */
using UnityEngine;

[System.Serializable]
public enum MapShape
{
    Rectangle,
    Hexagon,
    Parrallelogram,
    Triangle
}
