// Replaces LitJson's JsonMapper and JsonData (here over System.Text.Json; a missing key gives null).
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
    public class JsonData
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly JsonNode node;

        internal JsonData(JsonNode node)
        {
            this.node = node;
        }

        internal static JsonData From(JsonNode node)
        {
            return node == null ? null : new JsonData(node);
        }

        public JsonData this[string prop_name]
        {
            // A non-object node also gives null; LitJson throws.
            get { return node is JsonObject obj && obj.TryGetPropertyValue(prop_name, out JsonNode value) ? From(value) : null; }
        }

        public string ToJson()
        {
            return node.ToJsonString(Options);
        }

        public override string ToString()
        {
            // Objects give JSON text; LitJson returns a type label.
            return node is JsonValue value && value.TryGetValue(out string text) ? text : ToJson();
        }
    }

    public class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            return JsonData.From(JsonNode.Parse(json));
        }
    }
}
