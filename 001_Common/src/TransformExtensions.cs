using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// Sets the y of the local scale; x and z stay.
    /// </summary>
    public static void SetLocalScaleY(this Transform transform, float y)
    {
        Vector3 scale = transform.localScale;
        scale.y = y;
        transform.localScale = scale;
    }

    /// <summary>
    /// Sets the x of the local position; y and z stay.
    /// </summary>
    public static void SetLocalPositionX(this Transform transform, float x)
    {
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }
}
