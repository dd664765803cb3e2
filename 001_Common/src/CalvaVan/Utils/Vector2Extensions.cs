/*
 * Treats a Vector2 as a (from, to) pair for linear interpolation and as a range for random floats.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace CalvaVan.Utils
{
    public static class Vector2Extensions
    {
        public static float Progress(this Vector2 v, float progress)
        {
            // Interpolates from x to y without clamping, e.g. (2, 6) at 0.25 gives 0.75*2 + 0.25*6
            // = 3.
            return (1 - progress) * v.x + progress * v.y;
        }

        public static Vector2 Progress(this Vector2 v, Vector2 t, float progress)
        {
            return new Vector2(new Vector2(v.x, t.x).Progress(progress), new Vector2(v.y, t.y).Progress(progress));
        }

        public static float RandomRange(this float v)
        {
            // Gives a range symmetric around zero, e.g. 3 yields a value in [-3, 3].
            return Random.Range(-v, v);
        }

        public static float RandomRange(this Vector2 v)
        {
            return Random.Range(v.x, v.y);
        }
    }
}
