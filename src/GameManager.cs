using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton holding the logged-in user and the country list. It raises the scene events
/// the services subscribe to.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    /// <summary>
    /// Alpha2 code to localized country name; MenuUI fills it.
    /// </summary>
    public static Dictionary<string, string> CountriesDatabase { get; set; }
    public static List<CountriesData> countries = new List<CountriesData>();

    public Player User { get; set; }
    public bool guessPlayer;
    public bool correctPromotionCode;

    [SerializeField] private bool getServerItems = true;
    public bool GetServerItems => getServerItems;

    public Action onInGameLoaded, onMenuLoaded, onInGameUnloaded;

    /// <summary>
    /// JSON list of CountriesData under a Resources folder.
    /// </summary>
    [SerializeField] private string countriesFile = "countries";
    /// <summary>
    /// Flag sprites named after the alpha2 code.
    /// </summary>
    [SerializeField] private Sprite[] flags = null;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogWarning("No se permiten dos instancias del singleton 'GameManager.Instance'");
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        LoadCountries();
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    void OnDestroy()
    {
        if (Instance != this) return;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    private void LoadCountries()
    {
        TextAsset file = Resources.Load<TextAsset>(countriesFile);
        if (file == null)
        {
            Debug.LogError("No se encontro el archivo de paises: " + countriesFile);
            return;
        }
        countries = JsonConvert.DeserializeObject<List<CountriesData>>(file.text);
        foreach (CountriesData country in countries)
        {
            country.flagSprite = flags?.FirstOrDefault(f => f != null && string.Equals(f.name, country.alpha2Code, StringComparison.OrdinalIgnoreCase));
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "InGame") onInGameLoaded?.Invoke();
        else if (scene.name == "Menu") onMenuLoaded?.Invoke();
    }

    private void OnSceneUnloaded(Scene scene)
    {
        if (scene.name == "InGame") onInGameUnloaded?.Invoke();
    }

    private static CountriesData FindCountry(string alpha2Code)
    {
        if (string.IsNullOrEmpty(alpha2Code)) return null;
        return countries.FirstOrDefault(c => string.Equals(c.alpha2Code, alpha2Code, StringComparison.OrdinalIgnoreCase));
    }

    public static Sprite GetCountryFlag(string alpha2Code)
    {
        return FindCountry(alpha2Code)?.flagSprite;
    }

    /// <summary>
    /// The menu's localized name when known, else the country's default name; "" for an unknown code.
    /// </summary>
    public static string GetCountryName(string alpha2Code)
    {
        string countryName;
        if (alpha2Code != null && CountriesDatabase != null && CountriesDatabase.TryGetValue(alpha2Code, out countryName)) return countryName;
        CountriesData country = FindCountry(alpha2Code);
        return country == null ? "" : country.name;
    }
}
