using System;

/// <summary>
/// Country name per language; null when the file has none.
/// </summary>
[Serializable]
public class Translations
{
    public string es;
    public string pt;
    public string it;
    public string fr;
}
