// Stand-in for the fastJSON reader (not served here): the one member 009 calls, handing on to
// Newtonsoft.Json, which keeps JSON strings as strings inside a List<object>.
using Newtonsoft.Json;

namespace fastJSON
{
    public static class JSON
    {
        /// <summary>The object the JSON text describes; malformed JSON throws.</summary>
        public static T ToObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
