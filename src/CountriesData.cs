using System;
using UnityEngine;

/// <summary>
/// One entry of the countries file. The flag is not in the file; GameManager sets it on load.
/// </summary>
[Serializable]
public class CountriesData
{
    public string name;
    public string alpha2Code;
    public Translations translations;
    public Sprite flagSprite;
}
