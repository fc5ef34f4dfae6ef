using UnityEngine;
using UnityEngine.UI;
using Torverel;

/// <summary>
/// Holds the current language statically and fills each listed Text from the key equal to its
/// GameObject name.
/// </summary>
public class LanguageController : MonoBehaviour
{
    
    public static Languages Lang;
    
    [Header("All Texts in this Scene")]
    [SerializeField] private Text[] texts;

    private static int langIndex = 0;
    /// <summary>
    /// These two arrays are parallel. Index i is both the dropdown option and the stored
    /// "LangIndex", valid from 0 to 4.
    /// </summary>
    private static readonly string[] LangsCaptions = new[] {"Español", "Português", "English", "Italiano", "Francés"};
    private static readonly string[] Langs = new[] {"es-ar", "pt-br", "en-us", "it-it", "fr-fr"};

    private void Awake()
    {
        InitLanguage();
    }

    private void InitLanguage()
    {
        if (PlayerPrefs.HasKey("LangIndex"))
            LoadLang(PlayerPrefs.GetInt("LangIndex"));
        else
        {
            // Any system language not listed falls back to index 2 ("en-us").
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Spanish:
                    PlayerPrefs.SetInt("LangIndex", 0);
                    break;
                case SystemLanguage.Portuguese:
                    PlayerPrefs.SetInt("LangIndex", 1);
                    break;
                case SystemLanguage.English:
                    PlayerPrefs.SetInt("LangIndex", 2);
                    break;
                case SystemLanguage.Italian:
                    PlayerPrefs.SetInt("LangIndex", 3);
                    break;
                case SystemLanguage.French:
                    PlayerPrefs.SetInt("LangIndex", 4);
                    break;
                default:
                    PlayerPrefs.SetInt("LangIndex", 2);
                    break;
            }

            LoadLang(PlayerPrefs.GetInt("LangIndex"));
        }

        SetLanguage();
    }

    /// <summary>
    /// The index is not range-checked. Outside 0..4, GetLangFolder throws IndexOutOfRangeException.
    /// </summary>
    public static void LoadLang(int index)
    {
        langIndex = index;
        Lang = new Languages();
        SaveSettings();
    }

    public static string GetLangFolder()
    { 
        return Langs[langIndex];
    }

    private static void SaveSettings()
    {
        PlayerPrefs.SetInt("LangIndex", langIndex);
        PlayerPrefs.Save();
    }

    void SetLanguage()
    {
        foreach (var text in texts)
        {
            // A missing key only logs a warning, and the Text keeps its current content.
            if (Lang.Strings.ContainsKey(text?.name))
            {
                text.text = Lang.Strings[text.name];
            }
            else
            {
                Debug.LogWarning(($"{text.name} doesn't exist in xml file for language: {LanguageController.GetLangFolder()}"));
            }
        }
    }

    /// <summary>
    /// Se usa para dropdown en ventana de Settings, en opciones de idioma
    /// </summary>
    /// <param name="indice"> El indice que corresonde al idioma en el dropdown </param>
    public void ChangeLanguage(int indice)
    {
        PlayerPrefs.SetInt("LangIndex", indice);
        LoadLang(PlayerPrefs.GetInt("LangIndex"));
        SetLanguage();
    }

    /// <summary>
    /// Con esto se cambia el texto en el TEXT que le pasemos
    /// </summary>
    /// <param name="lblTag"> La cadena dentro del archivo xml con nuestro idioma </param>
    /// <param name="GOTexto"> El text asignado en el objeto que queremos sus traducción</param>
    public static void SetLanguageText(string lblTag, Text GOTexto)
    {
        // A null Text or an empty tag leaves everything unchanged.
        if (!string.IsNullOrEmpty(lblTag) && GOTexto != null)
            GOTexto.text = LanguageController.Lang.Strings[lblTag];
    }

    /// <summary>
    /// tag del idioma que necesitamos buscar dentro del archivo de idioma
    /// </summary>
    /// <param name="lblTag"></param>
    /// <returns></returns>
    public static string GetTranslatedLabel(string lblTag)
    {
        if (!string.IsNullOrEmpty(lblTag))
            return LanguageController.Lang.Strings[lblTag];
        
        // A null or empty tag yields an empty string rather than a lookup.
        return string.Empty;
    }
}
