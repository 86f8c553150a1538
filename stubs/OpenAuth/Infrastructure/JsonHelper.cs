// Stand-in for the permission library's Infrastructure.JsonHelper (no registry serves the library):
// the JSON writer the controllers call as JsonHelper.Instance.Serialize.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Infrastructure
{
    public class JsonHelper
    {
        private static readonly JsonHelper _jsonHelper = new JsonHelper();

        public static JsonHelper Instance { get { return _jsonHelper; } }

        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd HH:mm:ss" });
        }

        public T Deserialize<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
