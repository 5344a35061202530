// Stand-in for LitJson's JsonMapper: reads JSON text into JsonData or a typed object and writes it
// back, handing the work on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonMapper
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            Converters = { new JsonDataConverter() },
            NullValueHandling = NullValueHandling.Include,
        };

        public static JsonData ToObject(string json)
        {
            return FromToken(JToken.Parse(json));
        }

        public static T ToObject<T>(string json)
        {
            // Newtonsoft also fills fields whose names differ only in case and throws its own
            // exception types, unlike LitJson, which matches names exactly and throws
            // JsonException.
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static T ToObject<T>(JsonData data)
        {
            return ToObject<T>(ToJson(data));
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.None, settings);
        }

        internal static JsonData FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var o = new JsonData();
                    o.SetJsonType(JsonType.Object);
                    foreach (var p in (JObject)token) o[p.Key] = FromToken(p.Value);
                    return o;
                case JTokenType.Array:
                    var a = new JsonData();
                    a.SetJsonType(JsonType.Array);
                    foreach (var t in (JArray)token) a.Add(FromToken(t));
                    return a;
                case JTokenType.Integer:
                    long l = token.Value<long>();
                    return l >= int.MinValue && l <= int.MaxValue ? new JsonData((int)l) : new JsonData(l);
                case JTokenType.Float: return new JsonData(token.Value<double>());
                case JTokenType.Boolean: return new JsonData(token.Value<bool>());
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                // Newtonsoft parses ISO date text as a Date token by default, so such a string
                // comes back reformatted by ToString, where LitJson keeps the original text.
                default: return new JsonData(token.ToString());
            }
        }

        private class JsonDataConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return objectType == typeof(JsonData); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return FromToken(JToken.Load(reader));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var d = (JsonData)value;
                switch (d.GetJsonType())
                {
                    case JsonType.Object:
                        writer.WriteStartObject();
                        foreach (var e in d.Entries) { writer.WritePropertyName(e.Key); serializer.Serialize(writer, e.Value); }
                        writer.WriteEndObject();
                        break;
                    case JsonType.Array:
                        writer.WriteStartArray();
                        foreach (var e in d.Items) serializer.Serialize(writer, e);
                        writer.WriteEndArray();
                        break;
                    case JsonType.None: writer.WriteNull(); break;
                    default: writer.WriteValue(d.RawValue); break;
                }
            }
        }
    }
}
