// Stand-in for the JSONObject asset: parses a JSON text (System.Text.Json) into a tree with IsArray, list,
// this[key], str and ToString.
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// A JSON value. Text that is not valid JSON gives a value that is not an array, with no children.
/// </summary>
public class JSONObject
{
    private readonly string text;
    private JsonElement element;
    private bool valid;

    /// <summary>The elements of an array; empty for any other value.</summary>
    public List<JSONObject> list = new List<JSONObject>();
    /// <summary>The value of a string; null for any other value.</summary>
    public string str;

    public JSONObject(string text)
    {
        this.text = text;
        if (text == null)
            return;
        try
        {
            using (JsonDocument document = JsonDocument.Parse(text))
                Fill(document.RootElement.Clone());
        }
        catch (JsonException)
        {
        }
    }

    private JSONObject(JsonElement element)
    {
        Fill(element);
    }

    private void Fill(JsonElement value)
    {
        element = value;
        valid = true;
        if (value.ValueKind == JsonValueKind.Array)
            foreach (JsonElement item in value.EnumerateArray())
                list.Add(new JSONObject(item));
        else if (value.ValueKind == JsonValueKind.String)
            str = value.GetString();
    }

    public bool IsArray
    {
        get { return valid && element.ValueKind == JsonValueKind.Array; }
    }

    /// <summary>The field of an object; null when missing or when this is not an object.</summary>
    public JSONObject this[string key]
    {
        get
        {
            JsonElement value;
            if (valid && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value))
                return new JSONObject(value);
            return null;
        }
    }

    /// <summary>The JSON text; for invalid JSON the text given, or "null".</summary>
    public override string ToString()
    {
        return valid ? element.GetRawText() : text ?? "null";
    }
}
