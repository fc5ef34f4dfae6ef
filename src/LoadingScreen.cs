using System;
using UnityEngine;

/// <summary>
/// Persistent loading panel. It is shown before the game scene loads and hidden once the map items
/// have arrived.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen Instance { get; private set; }

    [SerializeField] private GameObject loadingPanel = null;

    /// <summary>
    /// Raised with the panel's visibility on every ShowLoadingPanel call.
    /// </summary>
    public event Action<bool> ScreenStatusChanged;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogWarning("No se permiten dos instancias del singleton 'LoadingScreen.Instance'");
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowLoadingPanel(bool show)
    {
        loadingPanel.SetActive(show);
        ScreenStatusChanged?.Invoke(show);
    }
}
