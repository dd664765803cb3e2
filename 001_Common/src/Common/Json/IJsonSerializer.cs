/*
 * Contract for turning an object of any type into a JSON string.
 */
namespace Common.Json
{
    public interface IJsonSerializer
    {
        string Serialize<T>(T obj);
    }
}
