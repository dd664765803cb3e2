public static class ArrayExtensions
{
    /// <summary>
    /// A random element of the array, each with the same chance. The array must not be empty.
    /// </summary>
    public static T PickElement<T>(this T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    /// <summary>
    /// The element at the index wrapped around the array in both directions, e.g. -1 gives the last
    /// and Length the first. The array must not be empty.
    /// </summary>
    public static T ElementAtCycled<T>(this T[] array, int index)
    {
        return array[(index % array.Length + array.Length) % array.Length];
    }
}
