public static class ArrayExtensions
{
    /// <summary>
    /// A random element of the array, each with the same chance. The array must not be empty.
    /// </summary>
    public static T PickElement<T>(this T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }
}
