using Newtonsoft.Json;

namespace Common.Json
{
    /// <summary>
    /// JSON of the backend and identity service objects: their public fields and properties, by name.
    /// Members the JSON lacks keep their value; JSON members the type lacks are skipped.
    /// </summary>
    public sealed class FullSerializerJsonSerializer : IJsonDeserializer, IJsonSerializer
    {
        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Fills the given object and returns it.
        /// </summary>
        public T DeserializeTo<T>(string json, T target)
        {
            JsonConvert.PopulateObject(json, target);
            return target;
        }

        public string Serialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
