// Stand-in for the ad SDK's PolyXXJSON.MiniJSON codec: Hashtable, ArrayList, string, double, bool and
// null, handing on to System.Text.Json.
using System.Collections;
using System.Linq;
using System.Text.Json;

namespace PolyXXJSON
{
    public static class MiniJSON
    {
        public static string jsonEncode(object json) => JsonSerializer.Serialize(json);

        /// <summary>null when the text is not JSON.</summary>
        public static object jsonDecode(string json)
        {
            try
            {
                using JsonDocument document = JsonDocument.Parse(json);
                return Convert(document.RootElement);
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
                    var table = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject())
                        table[p.Name] = Convert(p.Value);
                    return table;
                case JsonValueKind.Array:
                    return new ArrayList(e.EnumerateArray().Select(Convert).ToArray());
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return e.GetBoolean();
                default:
                    return null;
            }
        }
    }
}
