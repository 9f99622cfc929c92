using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Turns the server's JSON into the game's reply classes and back: public fields and properties,
/// names matched without case, enums by name or number.
/// </summary>
public static class WWWJson
{
    private static readonly JsonSerializerOptions _options = CreateOptions();

    private static JsonSerializerOptions CreateOptions()
    {
        JsonSerializerOptions options = new JsonSerializerOptions();
        options.IncludeFields = true;
        options.PropertyNameCaseInsensitive = true;
        options.PropertyNamingPolicy = JsonNamingPolicy.CamelCase;
        options.NumberHandling = JsonNumberHandling.AllowReadingFromString;
        options.Converters.Add(new JsonStringEnumConverter());
        return options;
    }

    public static string SerializeObject(object value)
    {
        return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), _options);
    }

    /// <summary>
    /// Throws JsonException when the text is not JSON of that shape.
    /// </summary>
    public static T DeserializeObject<T>(string json)
    {
        return JsonSerializer.Deserialize<T>(json, _options);
    }
}
