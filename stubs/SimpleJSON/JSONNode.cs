// Stand-in for SimpleJSON's JSONNode: a read-only JSON tree over System.Text.Json; a missing key or index gives an empty node.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode : IEnumerable<JSONNode>
    {
        internal static readonly JSONNode Empty = new JSONNode(default(JsonElement));

        private readonly JsonElement mElement;

        internal JSONNode(JsonElement element)
        {
            mElement = element;
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement child;
                // A missing key gives the empty node here; SimpleJSON instead returns a
                // lazy-creator node that compares equal to null.
                if (key != null && mElement.ValueKind == JsonValueKind.Object && mElement.TryGetProperty(key, out child))
                {
                    return new JSONNode(child);
                }
                return Empty;
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                if (index >= 0 && index < Count)
                {
                    int i = 0;
                    foreach (JSONNode child in this)
                    {
                        if (i++ == index)
                        {
                            return child;
                        }
                    }
                }
                return Empty;
            }
        }

        public string Value
        {
            get
            {
                switch (mElement.ValueKind)
                {
                    case JsonValueKind.String: return mElement.GetString();
                    case JsonValueKind.Number: return mElement.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    // A JSON null reads as an empty string here; SimpleJSON's null node reports
                    // "null".
                    default: return "";
                }
            }
        }

        public int AsInt
        {
            get
            {
                int i;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    return i;
                }
                return (int)AsFloat;
            }
        }

        public float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                // Unparseable text falls back to a non-zero number test, so "yes" is false here,
                // whereas SimpleJSON counts any non-empty value as true.
                return bool.TryParse(Value, out b) ? b : AsFloat != 0f;
            }
        }

        public int Count
        {
            get
            {
                switch (mElement.ValueKind)
                {
                    case JsonValueKind.Array: return mElement.GetArrayLength();
                    case JsonValueKind.Object:
                        int n = 0;
                        foreach (JsonProperty p in mElement.EnumerateObject())
                        {
                            n++;
                        }
                        return n;
                    default: return 0;
                }
            }
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            if (mElement.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement e in mElement.EnumerateArray())
                {
                    yield return new JSONNode(e);
                }
            }
            else if (mElement.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty p in mElement.EnumerateObject())
                {
                    yield return new JSONNode(p.Value);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
