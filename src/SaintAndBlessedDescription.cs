using Newtonsoft.Json;

/// <summary>
/// Fields read from the JSON description of a saint or blessed card.
/// </summary>
public class SaintAndBlessedDescription
{
    public string country;
    public string place;
    [JsonProperty(PropertyName = "abstract")]
    public string abstractText;
}
