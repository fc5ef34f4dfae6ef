/*
 * Binds the settings screen's toggle and volume sliders to SoundManager and adds a button that
 * shows the in-game console. Awake copies the current sound values into the controls. Start then
 * wires each control so that later changes write straight back to SoundManager.
 */
using Consolation;
using UnityEngine;
using UnityEngine.UI;

public class SettingsControllerUI : MonoBehaviour {

    [SerializeField] private Toggle music = null;
    [SerializeField] private Slider sliderMasterVolume = null;
    [SerializeField] private Slider sliderMusicVolume = null;
    [SerializeField] private Slider sliderSfxVolume = null;
    [SerializeField] private Button _openConsole = null;

    void Awake()
    {
        // This runs before Start adds the listeners, so setting the initial values does not fire
        // the handlers and write the same values back.
        music.isOn = SoundManager.Instance.SoundOffOn;
        sliderMasterVolume.value = SoundManager.Instance.MasterVolume;
        sliderSfxVolume.value = SoundManager.Instance.SfxVolume;
        sliderMusicVolume.value = SoundManager.Instance.MusicVolume;

    }

	void Start () {
	    music.onValueChanged.AddListener(SetOnOff);
        sliderMasterVolume.onValueChanged.AddListener(SetMasterVolume);
        sliderMusicVolume.onValueChanged.AddListener(SetMusicVolume);
	    sliderSfxVolume.onValueChanged.AddListener(SetSfxVolume);
	    _openConsole.onClick.AddListener(OpenConsole);
	}

	private void OpenConsole()
	{
		Console c = FindObjectOfType<Console>();
		// Shows the first Console object found in the scene.
		c.visible = true;

	}

	private void SetOnOff(bool arg0)
    {
        SoundManager.Instance.SoundOffOn = arg0;
    }

    private void SetMasterVolume(float arg0)
    {
        SoundManager.Instance.MasterVolume = arg0;
    }
    private void SetMusicVolume(float arg0)
    {
        SoundManager.Instance.MusicVolume = arg0;
    }
    private void SetSfxVolume(float arg0)
    {
        SoundManager.Instance.SfxVolume = arg0;
    }


}
