// Replacement for the JsonFx library: JsonFx.Json.JsonReader and JsonWriter, handing on to LitJson.
using LitJson;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value) { return JsonMapper.ToObject<T>(value); }
    }

    public class JsonWriter
    {
        public static string Serialize(object value) { return JsonMapper.ToJson(value); }
    }
}
