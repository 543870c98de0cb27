// Stand-in for the SimpleJSON plug-in (not the real library): JSON.Parse and the node members the game
// reads; the parsing itself is done by System.Text.Json.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JsonNode.Parse(aJSON));
        }
    }

    public class JSONNode
    {
        private readonly JsonNode node;

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        // A missing key (or a non-object) gives an empty node: Value "" and AsInt 0.
        public JSONNode this[string aKey]
        {
            get
            {
                JsonObject obj = node as JsonObject;
                return new JSONNode(obj != null && obj.TryGetPropertyValue(aKey, out JsonNode child) ? child : null);
            }
        }

        // Strings as they are, numbers and booleans as their JSON text, anything else "".
        public string Value
        {
            get
            {
                JsonValue value = node as JsonValue;
                if (value == null)
                {
                    return "";
                }
                if (value.GetValueKind() == JsonValueKind.String)
                {
                    return value.GetValue<string>();
                }
                return value.ToJsonString();
            }
        }

        public int AsInt
        {
            get
            {
                string text = Value;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                {
                    return i;
                }
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                {
                    return (int)d;
                }
                return 0;
            }
        }
    }
}
