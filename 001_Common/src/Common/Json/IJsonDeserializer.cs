/*
 * Contract for turning JSON into a new object of type T, or into fields of an existing target.
 */
namespace Common.Json
{
    public interface IJsonDeserializer
    {
        T Deserialize<T>(string json);
        T DeserializeTo<T>(string json, T target);
    }
}
