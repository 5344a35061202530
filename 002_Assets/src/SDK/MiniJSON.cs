/*
 * Converts between JSON text and loose objects using System.Text.Json. jsonDecode walks the parsed
 * tree recursively into Hashtable, ArrayList, string, double, bool or null, and jsonEncode writes
 * such objects back. Decoding returns null for empty input or a parse error. Encoding checks types
 * in a fixed order: strings and chars are quoted, dictionaries and lists recurse, other
 * convertible values become invariant-culture numbers, and anything else is written as its quoted
 * ToString.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

/// <summary>
/// 小型 JSON 读写: 对象为 Hashtable, 数组为 ArrayList, 数字为 double
/// </summary>
public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                // The returned objects are built fresh, so they outlive the disposed document.
                return ToObject(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            // Malformed text is reported as null, the same result as the literal JSON null.
            return null;
        }
    }

    private static object ToObject(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    // A repeated key keeps its last value, because the indexer overwrites.
                    table[p.Name] = ToObject(p.Value);
                }
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(ToObject(item));
                }
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                // Every number becomes a double, so 3 decodes as 3.0 and very large integers may
                // lose precision.
                return e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    public static string jsonEncode(object json)
    {
        StringBuilder sb = new StringBuilder();
        Write(sb, json);
        return sb.ToString();
    }

    private static void Write(StringBuilder sb, object value)
    {
        if (value == null)
        {
            sb.Append("null");
        }
        else if (value is string || value is char)
        {
            // Serializing the string adds the surrounding quotes and escapes special characters.
            sb.Append(JsonSerializer.Serialize(value.ToString()));
        }
        else if (value is bool)
        {
            // bool is checked before IConvertible. Otherwise it would be written as 1 or 0.
            sb.Append((bool)value ? "true" : "false");
        }
        else if (value is IDictionary)
        {
            // Keys are written through ToString, so an int key 5 becomes "5".
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry kv in (IDictionary)value)
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append(JsonSerializer.Serialize(kv.Key.ToString())).Append(':');
                Write(sb, kv.Value);
            }
            sb.Append('}');
        }
        else if (value is IList)
        {
            sb.Append('[');
            bool first = true;
            foreach (object item in (IList)value)
            {
                if (!first) sb.Append(',');
                first = false;
                Write(sb, item);
            }
            sb.Append(']');
        }
        else if (value is IConvertible)
        {
            // Round-trip formatting keeps full precision. For example, int 42 and decimal 1.5
            // write 42 and 1.5.
            sb.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
        }
        else
        {
            // Other objects fall back to their ToString, written as a quoted string.
            sb.Append(JsonSerializer.Serialize(value.ToString()));
        }
    }
}
