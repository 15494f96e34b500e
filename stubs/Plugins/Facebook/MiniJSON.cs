// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json, parsing with System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Like MiniJSON: objects become Dictionary<string, object>, arrays List<object>, integers
        // long, other numbers double; text that is not JSON gives null.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (var doc = JsonDocument.Parse(json))
                    return Convert(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject())
                        table[p.Name] = Convert(p.Value);
                    return table;
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
