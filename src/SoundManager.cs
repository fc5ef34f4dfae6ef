/*
 * Reads the music switch and three volumes from PlayerPrefs in Awake and applies them to the two
 * AudioSources. Each property setter saves its value and reapplies the volumes at once. Effects
 * are found by clip name in the clips list and played through the effects source.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton for music and sound effects. Settings are kept in PlayerPrefs; effects are
/// played by clip name.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; private set; }

    [SerializeField] private AudioSource musicSource = null;
    [SerializeField] private AudioSource sfxSource = null;
    [SerializeField] private List<AudioClip> clips = new List<AudioClip>();

    private const string MasterVolumeKey = "masterVolumeKey";
    private const string SfxVolumeKey = "SFXVolumeKey";
    private const string MusicVolumeKey = "musicVolumeKey";
    private const string MusicOnKey = "MusicTurnOffOn";

    private bool soundOffOn;
    private float masterVolume, sfxVolume, musicVolume;

    /// <summary>
    /// Music on (true) or off.
    /// </summary>
    public bool SoundOffOn
    {
        get => soundOffOn;
        // Music is started only in Awake; this setter just mutes or unmutes musicSource.
        set { soundOffOn = value; PlayerPrefs.SetInt(MusicOnKey, value ? 1 : 0); ApplyVolumes(); }
    }
    public float MasterVolume
    {
        get => masterVolume;
        set { masterVolume = value; PlayerPrefs.SetFloat(MasterVolumeKey, value); ApplyVolumes(); }
    }
    public float SfxVolume
    {
        get => sfxVolume;
        set { sfxVolume = value; PlayerPrefs.SetFloat(SfxVolumeKey, value); ApplyVolumes(); }
    }
    public float MusicVolume
    {
        get => musicVolume;
        set { musicVolume = value; PlayerPrefs.SetFloat(MusicVolumeKey, value); ApplyVolumes(); }
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogWarning("No se permiten dos instancias del singleton 'SoundManager.Instance'");
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // On first run the defaults are music on and every volume at 1.
        soundOffOn = PlayerPrefs.GetInt(MusicOnKey, 1) == 1;
        masterVolume = PlayerPrefs.GetFloat(MasterVolumeKey, 1f);
        sfxVolume = PlayerPrefs.GetFloat(SfxVolumeKey, 1f);
        musicVolume = PlayerPrefs.GetFloat(MusicVolumeKey, 1f);
        ApplyVolumes();
        if (musicSource != null && soundOffOn) musicSource.Play();
    }

    private void ApplyVolumes()
    {
        if (musicSource != null)
        {
            // Each channel's volume is the master times its own, for example 0.5 × 0.8 = 0.4.
            musicSource.volume = masterVolume * musicVolume;
            // Muting keeps the music playing silently, so unmuting resumes from the current point.
            musicSource.mute = !soundOffOn;
        }
        if (sfxSource != null) sfxSource.volume = masterVolume * sfxVolume;
    }

    public void PlayOneShot(string clipName)
    {
        // The first clip with exactly that name is played; null entries in clips are skipped.
        AudioClip clip = clips.Find(c => c != null && c.name == clipName);
        if (clip == null)
        {
            Debug.LogWarning("No existe el sonido: " + clipName);
            return;
        }
        sfxSource.PlayOneShot(clip);
    }
}
