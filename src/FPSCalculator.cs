/*
 * Tracks a smoothed frame time and can draw it with the current FPS in the top-right corner. Once,
 * it averages FPS over the first seconds of play. Update writes the fields that both the label and
 * the averaging coroutine read.
 */
using System;
using System.Collections;
using UnityEngine;

public class FPSCalculator : MonoBehaviour
{
    [SerializeField]
    private bool displayFPS;
    [SerializeField]
    const int avgTime = 5;

    public Action<float> onResultFPS;

    private float deltaTime = 0.0f;
    private float time = 0.0f;
    private float fps;

    public float FPSavg { get; private set; }

    void Start()
    {
        StartCoroutine(GetAverageFPS());
    }

    void Update()
    {
        // Each frame moves the estimate 10% toward the new frame time, e.g. an estimate of 0.020
        // and a 0.030 frame give 0.021.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        time += Time.deltaTime;

        fps = 1.0f / deltaTime;
    }

    void OnGUI()
    {
        if (!displayFPS) return;

        int w = Screen.width;
        int h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);

        style.alignment = TextAnchor.UpperRight;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 255.0f, 0.5f, 1.0f);

        float msec = deltaTime * 1000.0f;

        string text = string.Format("{0:0.0} ms ({1:0.} fps) - {2:0.} avg", msec, fps, FPSavg);

        GUI.Label(rect, text, style);
    }

    IEnumerator GetAverageFPS()
    {
        int cont = 0;
        float currentFPS = 0;

        // Samples fps once per second until scaled time passes avgTime, then divides the sum by
        // the sample count, e.g. samples of 58 and 62 average to 60.
        while (time <= avgTime)
        {
            currentFPS += fps;
            cont++;
            yield return new WaitForSeconds(1f);
        }

        FPSavg = currentFPS / cont;
        onResultFPS?.Invoke(FPSavg);

        Debug.LogWarning($"PROMEDIO DE FPS en {avgTime}seg: " + FPSavg);
    }
}
