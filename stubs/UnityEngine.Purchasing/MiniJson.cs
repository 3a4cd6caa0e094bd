// Stand-in for Unity IAP's MiniJson decoder (objects -> Dictionary<string, object>, arrays -> List<object>, numbers -> long/double).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing;

public static class MiniJson
{
    public static object JsonDecode(string json)
    {
        try
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            return Convert(doc.RootElement);
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    static object Convert(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                // A repeated key makes ToDictionary throw, so the whole decode gives null;
                // MiniJSON keeps the last value instead.
                return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
            case JsonValueKind.Array:
                return e.EnumerateArray().Select(Convert).ToList();
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
