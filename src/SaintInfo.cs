/*
 * A serializable record whose properties are all strings, holding a saint's biographical text,
 * phrase and prayer.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class SaintInfo
{
    public string id { get; set; }
    public string who { get; set; }
    public string place { get; set; }
    public string phrase { get; set; }
    public string prayer { get; set; }
    public string country { get; set; }
    
    /// <summary>
    /// The JSON key is abstract, which is a C# keyword, so the property has another name and maps
    /// to that key through JsonProperty.
    /// </summary>
    [JsonProperty(PropertyName = "abstract")]
    public string abstractinfo { get; set; }
    public string birthdate { get; set; }
    public string deathdate { get; set; }
    public string deathplace { get; set; }
    public string nationality { get; set; }
    public string canonization { get; set; }
    public string completeName { get; set; }
    public string deathcountry { get; set; }
    public string beatification { get; set; }
    public string commemoration { get; set; }
}
