// Stand-in for JsonFx.Json.JsonReader, reading with System.Text.Json.
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        readonly string text;

        public JsonReader(string text)
        {
            this.text = text;
        }

        public T Deserialize<T>()
        {
            return JsonSerializer.Deserialize<T>(text, options);
        }
    }
}
