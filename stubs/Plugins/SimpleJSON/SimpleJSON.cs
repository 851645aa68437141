// Stand-in for the SimpleJSON plug-in, written from the game's calls (not the maker's code).
// Parsing and writing are done by System.Text.Json; a missing key or index gives a blank node (Value "", Count 0).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string key] { get { return new JSONNode(); } }
        public virtual JSONNode this[int index] { get { return new JSONNode(); } }
        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return ""; } }
        public virtual void Add(string key, JSONNode item) { }

        internal virtual void Write(Utf8JsonWriter w) { w.WriteNullValue(); }

        public override string ToString()
        {
            MemoryStream ms = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static implicit operator JSONNode(string s) { return new JSONData(s, s == null ? JsonValueKind.Null : JsonValueKind.String); }

        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text)) return From(doc.RootElement);
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass c = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) c.Add(p.Name, From(p.Value));
                    return c;
                case JsonValueKind.Array:
                    JSONArray a = new JSONArray();
                    foreach (JsonElement i in e.EnumerateArray()) a.m_kItems.Add(From(i));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString(), JsonValueKind.String);
                case JsonValueKind.Null: return new JSONData(null, JsonValueKind.Null);
                default: return new JSONData(e.GetRawText(), e.ValueKind);
            }
        }
    }

    public class JSONClass : JSONNode
    {
        readonly OrderedDictionary<string, JSONNode> m_kItems = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string key] { get { JSONNode n; return key != null && m_kItems.TryGetValue(key, out n) && n != null ? n : new JSONNode(); } }
        public override int Count { get { return m_kItems.Count; } }
        public override void Add(string key, JSONNode item) { m_kItems[key ?? ""] = item; }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> kv in m_kItems)
            {
                w.WritePropertyName(kv.Key);
                if (kv.Value == null) w.WriteNullValue(); else kv.Value.Write(w);
            }
            w.WriteEndObject();
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> m_kItems = new List<JSONNode>();

        public override JSONNode this[int index] { get { return index >= 0 && index < m_kItems.Count ? m_kItems[index] : new JSONNode(); } }
        public override int Count { get { return m_kItems.Count; } }

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (JSONNode n in m_kItems) n.Write(w);
            w.WriteEndArray();
        }
    }

    public class JSONData : JSONNode
    {
        readonly string m_strValue;
        readonly JsonValueKind m_eKind;

        internal JSONData(string value, JsonValueKind kind) { m_strValue = value; m_eKind = kind; }

        public override string Value { get { return m_strValue ?? ""; } }

        internal override void Write(Utf8JsonWriter w)
        {
            switch (m_eKind)
            {
                case JsonValueKind.String: w.WriteStringValue(m_strValue); break;
                case JsonValueKind.Null: w.WriteNullValue(); break;
                default: w.WriteRawValue(m_strValue); break;
            }
        }
    }
}
