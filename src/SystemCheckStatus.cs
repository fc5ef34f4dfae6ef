/*
 * Runs a one-time device check panel. On Start it hides itself if the check is already recorded;
 * otherwise it marks the gyro and compass icons at once and waits for FPSCalculator's event to
 * judge graphics quality. That FPS result stores the chosen quality, which sets the checked flag,
 * and reveals the background panel with any problem text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(FPSCalculator))]
public class SystemCheckStatus : MonoBehaviour {
	[SerializeField]
	Sprite on, off;

	FPSCalculator fpsCalc;

	[SerializeField]
	Image maxQuality,
		gyro, compass;

	[SerializeField]
	Text problemsDescription;

	[SerializeField] GameObject panelBackground;

	/// <summary>
	/// When the component is reset in the editor, the first child becomes the default background
	/// panel.
	/// </summary>
	private void Reset() {
		panelBackground = transform.GetChild (0).gameObject;
	}

	private void Awake() {
		fpsCalc = GetComponent<FPSCalculator>();
	}

	void Start() {

		if(SettingsManager.IsDeviceSystemChecked) {
			gameObject.SetActive(false);
		} else {
			RunSystemCheck();
		}
	}

	/// <summary>
	/// Runs the device system check.
	/// </summary>
	public void RunSystemCheck() {
		problemsDescription.text = string.Empty;

		// The compass is switched on only long enough to read its state, then restored to the
		// saved value.
		bool compassStatus = Input.compass.enabled;
		Input.compass.enabled = true;

		//Check maximus quality
		if(fpsCalc)
			fpsCalc.onResultFPS += OnGetFSP;

		// The gyro passes only when the device supports it and it is currently enabled.
		SetItemModalStatus(gyro, SystemInfo.supportsGyroscope && Input.gyro.enabled, noGyroDesc);
		SetItemModalStatus(compass, Input.compass.enabled, noCompassDesc);

		Input.compass.enabled = compassStatus;
	}

	/// <summary>
	/// Changes sprite images.
	/// Problem Text
	/// </summary>
	public void SetItemModalStatus(Image image, bool mode, string problemDesc) {
		image.color = Color.white;
		image.sprite  =  mode ? on : off;
		// Each failed item appends its description plus a blank line, and passed items add
		// nothing.
		problemsDescription.text += mode ? "" : problemDesc + "\n\n";
	}

	/// <summary>
	/// Called by the FPSCalculator Event registered
	/// </summary>
	public void OnGetFSP(float fps) {
		Debug.LogWarning("fps from systemcheck " + fps);
		// The threshold is 15 fps: 14.9 gives low quality and a problem line, while 15 gives high.
		bool isMaxQualityEnable = (fps >= 15);

		SetItemModalStatus(maxQuality, isMaxQualityEnable, noMaxFxDesc);

		GraphicsQuality quality = isMaxQualityEnable ? GraphicsQuality.high : GraphicsQuality.low;
		SettingsManager.UpdateDeviceSettings(quality);

		panelBackground.SetActive(true);
		problemsDescription.text = problemsDescription.text.Trim();
		// After trimming, the description object is hidden when no problem was reported.
		problemsDescription.gameObject.SetActive(!string.IsNullOrWhiteSpace(problemsDescription.text));
	}


	private void OnDisable() {
		print("El panel CheckSystem ha sido desactivado");
		SettingsManager.UpdateDeviceData();
	}


	const string noMaxFxDesc =
		"Tu telefono no reune las requisitos necesarios para jugar FollowDorlaTra! con la maxima calidad grafica.\r\n\r\n"
	+ "Hemos desactivado algunas carateristicas y fx para que tu experiencia de juego no se vea afectada. "
	+ "Puedes cambiar esta configuracion en el menu Ajustes.";

	const string noCompassDesc =
		"Tu telefono no cuenta con compass, o esta desactivado. No funcionara el giro automatico de la camara";

	const string noGyroDesc =
		"Tu telefono no cuenta con giroscopio, o esta desactivado. NO TIENE USO DE MOMENTO";
}
