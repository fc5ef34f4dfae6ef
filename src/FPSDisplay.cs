/*
 * Draws the smoothed frame time and frame rate in the top-left corner.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	/// <summary>
	/// Moves the average 10% toward each unscaled frame time; for example, an average of 0.02 and a
	/// frame of 0.03 give 0.021.
	/// </summary>
	void Update() { deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f; }
	void OnGUI()
	{
		int w = Screen.width;
		int h = Screen.height;
		GUIStyle style = new GUIStyle();

		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (0f, 0f, 0.5f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
