// Replacement for the maker's CF framework: reads a reply's JSON text into the caller's class (public fields included).
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CF.Json
{
    internal static class JsonText
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            AllowTrailingCommas = true,
        };

        // The object, or null when the text is empty or not JSON of that shape.
        internal static T Parse<T>(string text) where T : class
        {
            if (string.IsNullOrEmpty(text)) return null;
            try { return JsonSerializer.Deserialize<T>(text, options); }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("JSON " + typeof(T).Name + ": " + e.Message);
                return null;
            }
        }
    }
}
