// Stand-in for MiniJSON (Json.Serialize / Json.Deserialize), handing the work on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    /// <summary>
    /// Reads and writes JSON with the plain .NET shapes MiniJSON uses: objects as
    /// Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, whole numbers as long, other numbers
    /// as double, strings, bools and null.
    /// </summary>
    public static class Json
    {
        private static readonly JsonWriterOptions _writerOptions = new JsonWriterOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        /// <summary>
        /// Parses a JSON string. Returns null for null or malformed input, as MiniJSON does.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }

            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes dictionaries (keys by ToString), lists, strings, chars, numbers, bools and null as
        /// JSON; any other value is written as the string of its ToString, as MiniJSON does.
        /// </summary>
        public static string Serialize(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, _writerOptions))
                {
                    WriteValue(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> table = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        table[property.Name] = ToObject(property.Value);
                    }
                    return table;
                case JsonValueKind.Array:
                    List<object> array = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array.Add(ToObject(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void WriteValue(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is string || value is char)
            {
                writer.WriteStringValue(value.ToString());
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    WriteValue(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IList)
            {
                writer.WriteStartArray();
                foreach (object item in (IList)value)
                {
                    WriteValue(writer, item);
                }
                writer.WriteEndArray();
            }
            else if (value is float)
            {
                // A NaN or infinite value makes Utf8JsonWriter throw an ArgumentException here, as
                // it does for the doubles below, where MiniJSON writes the number's text instead.
                writer.WriteNumberValue((float)value);
            }
            else if (value is double || value is decimal)
            {
                writer.WriteNumberValue(Convert.ToDouble(value));
            }
            else if (value is ulong)
            {
                writer.WriteNumberValue((ulong)value);
            }
            else if (value is int || value is uint || value is long || value is sbyte || value is byte || value is short || value is ushort)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else
            {
                writer.WriteStringValue(value.ToString());
            }
        }
    }
}
