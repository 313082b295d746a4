// Stand-in for the MiniJSON library: JSON text to and from plain dictionaries and lists, over System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return Convert(doc.RootElement);
                }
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
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(Convert(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l))
                        return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Serialize(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms))
                {
                    Write(w, obj);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static void Write(Utf8JsonWriter w, object obj)
        {
            // MiniJSON writes a char as a one-letter string and any other unknown object as its
            // ToString text. Here a char falls through to Convert.ToInt64 and is written as its
            // code number, and any other non-numeric object throws there.
            if (obj == null)
                w.WriteNullValue();
            else if (obj is string)
                w.WriteStringValue((string)obj);
            else if (obj is bool)
                w.WriteBooleanValue((bool)obj);
            else if (obj is IDictionary)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry kv in (IDictionary)obj)
                {
                    w.WritePropertyName(kv.Key.ToString());
                    Write(w, kv.Value);
                }
                w.WriteEndObject();
            }
            else if (obj is IEnumerable)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)obj)
                    Write(w, item);
                w.WriteEndArray();
            }
            else if (obj is double || obj is float || obj is decimal)
                w.WriteNumberValue(System.Convert.ToDouble(obj));
            else
                w.WriteNumberValue(System.Convert.ToInt64(obj));
        }
    }
}
