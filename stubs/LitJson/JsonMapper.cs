// Stands in for LitJson's JsonMapper (only ToObject(string); parsing goes through System.Text.Json).
using System.Text.Json;

namespace LitJson
{
    public class JsonMapper
    {
        // Integral numbers become int when they fit, else long; other numbers double. "" gives an untyped node.
        public static JsonData ToObject(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return new JsonData();
            // JsonDocument.Parse with default options throws on comments and single-quoted
            // strings, which LitJson's own reader accepts by default.
            using (JsonDocument doc = JsonDocument.Parse(json))
                return Convert(doc.RootElement);
        }

        static JsonData Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonData obj = JsonData.NewObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Convert(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    JsonData arr = JsonData.NewArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.Add(Convert(item));
                    return arr;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out int i)) return i;
                    if (e.TryGetInt64(out long l)) return l;
                    return e.GetDouble();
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
