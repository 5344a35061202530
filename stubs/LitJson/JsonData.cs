// Stand-in for LitJson's JsonData: a JSON value (object, array, string, number, bool or null)
// that the game reads by key and index; a missing key reads as null, as the game's callers expect. Parsing and writing hand on to Newtonsoft.Json (JsonMapper).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LitJson
{
    public class JsonData : IEnumerable
    {
        private JsonType type;
        private object value;
        private List<JsonData> list;
        private List<KeyValuePair<string, JsonData>> entries;
        private Dictionary<string, JsonData> dict;

        public JsonData() { }
        public JsonData(bool v) { type = JsonType.Boolean; value = v; }
        public JsonData(int v) { type = JsonType.Int; value = v; }
        public JsonData(long v) { type = JsonType.Long; value = v; }
        public JsonData(double v) { type = JsonType.Double; value = v; }
        public JsonData(string v) { type = JsonType.String; value = v; }
        public JsonData(JsonType t) { SetJsonType(t); }

        public bool IsArray { get { return type == JsonType.Array; } }
        public bool IsObject { get { return type == JsonType.Object; } }
        public bool IsString { get { return type == JsonType.String; } }
        public bool IsInt { get { return type == JsonType.Int; } }
        public bool IsLong { get { return type == JsonType.Long; } }
        public bool IsDouble { get { return type == JsonType.Double; } }
        public bool IsBoolean { get { return type == JsonType.Boolean; } }

        public JsonType GetJsonType() { return type; }

        public void SetJsonType(JsonType t)
        {
            if (type == t) return;
            type = t;
            value = null;
            list = t == JsonType.Array ? new List<JsonData>() : null;
            if (t == JsonType.Object) { entries = new List<KeyValuePair<string, JsonData>>(); dict = new Dictionary<string, JsonData>(); }
            else { entries = null; dict = null; }
        }

        /// <summary>
        /// For values that are neither array nor object this stub gives 0, while LitJson throws
        /// InvalidOperationException.
        /// </summary>
        public int Count
        {
            get
            {
                if (type == JsonType.Array) return list.Count;
                if (type == JsonType.Object) return entries.Count;
                return 0;
            }
        }

        public ICollection<string> Keys
        {
            get { EnsureObject(); return entries.Select(e => e.Key).ToList(); }
        }

        /// <summary>
        /// For anything but an object this stub returns false, while LitJson first makes an
        /// uninitialized value an object and throws for other kinds.
        /// </summary>
        public bool ContainsKey(string key)
        {
            return type == JsonType.Object && dict.ContainsKey(key);
        }

        public JsonData this[string key]
        {
            get
            {
                EnsureObject();
                JsonData v;
                // A missing key yields null in this stub, while LitJson throws
                // KeyNotFoundException.
                return dict.TryGetValue(key, out v) ? v : null;
            }
            set
            {
                EnsureObject();
                if (dict.ContainsKey(key))
                {
                    int i = entries.FindIndex(e => e.Key == key);
                    entries[i] = new KeyValuePair<string, JsonData>(key, value);
                }
                else
                {
                    entries.Add(new KeyValuePair<string, JsonData>(key, value));
                }
                dict[key] = value;
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (type == JsonType.Object) return entries[index].Value;
                EnsureArray();
                return list[index];
            }
            set
            {
                if (type == JsonType.Object) { this[entries[index].Key] = value; return; }
                EnsureArray();
                list[index] = value;
            }
        }

        public int Add(object v)
        {
            EnsureArray();
            list.Add(ToJsonData(v));
            return list.Count - 1;
        }

        public void Clear()
        {
            if (type == JsonType.Array) list.Clear();
            else if (type == JsonType.Object) { entries.Clear(); dict.Clear(); }
        }

        private void EnsureArray()
        {
            if (type == JsonType.None) SetJsonType(JsonType.Array);
            if (type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
        }

        private void EnsureObject()
        {
            if (type == JsonType.None) SetJsonType(JsonType.Object);
            if (type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
        }

        internal static JsonData ToJsonData(object v)
        {
            if (v == null) return null;
            if (v is JsonData jd) return jd;
            if (v is bool b) return new JsonData(b);
            if (v is int i) return new JsonData(i);
            if (v is long l) return new JsonData(l);
            if (v is float f) return new JsonData((double)f);
            if (v is double d) return new JsonData(d);
            if (v is string s) return new JsonData(s);
            return JsonMapper.ToObject(JsonMapper.ToJson(v));
        }

        internal object RawValue { get { return value; } }

        public IEnumerator GetEnumerator()
        {
            if (type == JsonType.Object) return entries.GetEnumerator();
            // An uninitialized value is turned into an empty array here, while LitJson's
            // enumeration throws InvalidOperationException for it.
            EnsureArray();
            return list.GetEnumerator();
        }

        internal IEnumerable<KeyValuePair<string, JsonData>> Entries { get { EnsureObject(); return entries; } }
        internal IEnumerable<JsonData> Items { get { EnsureArray(); return list; } }

        public static implicit operator JsonData(bool v) { return new JsonData(v); }
        public static implicit operator JsonData(int v) { return new JsonData(v); }
        public static implicit operator JsonData(long v) { return new JsonData(v); }
        public static implicit operator JsonData(double v) { return new JsonData(v); }
        public static implicit operator JsonData(string v) { return new JsonData(v); }

        public static explicit operator bool(JsonData d)
        {
            if (d.type != JsonType.Boolean) throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
            return (bool)d.value;
        }
        public static explicit operator int(JsonData d)
        {
            if (d.type != JsonType.Int) throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            return (int)d.value;
        }
        public static explicit operator long(JsonData d)
        {
            if (d.type != JsonType.Int && d.type != JsonType.Long) throw new InvalidCastException("Instance of JsonData doesn't hold a long");
            return Convert.ToInt64(d.value);
        }
        public static explicit operator double(JsonData d)
        {
            if (d.type != JsonType.Double) throw new InvalidCastException("Instance of JsonData doesn't hold a double");
            return (double)d.value;
        }
        public static explicit operator string(JsonData d)
        {
            if (d == null) return null;
            if (d.type != JsonType.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return (string)d.value;
        }

        public string ToJson()
        {
            return JsonMapper.ToJson(this);
        }

        public string ToJson(bool prettyPrint)
        {
            return prettyPrint ? Newtonsoft.Json.Linq.JToken.Parse(ToJson()).ToString() : ToJson();
        }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.Array: return "JsonData array";
                case JsonType.Object: return "JsonData object";
                case JsonType.None: return "Uninitialized JsonData";
                // Doubles are always written with the invariant culture in this stub, while
                // LitJson uses the current culture's format.
                case JsonType.Double: return ((double)value).ToString(CultureInfo.InvariantCulture);
                case JsonType.Boolean: return (bool)value ? "True" : "False";
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
