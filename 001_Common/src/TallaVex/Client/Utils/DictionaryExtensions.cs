using System.Collections.Generic;

namespace TallaVex.Client.Utils
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Copies every entry of source into target. A key that target already holds takes the
        /// value from source, so {"page": "a"} merged with {"page": "b"} holds "b".
        /// </summary>
        public static void Merge(this Dictionary<string, object> target, Dictionary<string, object> source)
        {
            foreach (var pair in source)
            {
                target[pair.Key] = pair.Value;
            }
        }
    }
}
