/*
 * Keeps the device-check flag in PlayerPrefs. UpdateDeviceSettings logs the chosen quality and
 * stores deviceTested = 1, and IsDeviceSystemChecked compares that key to 1, with a default of 0,
 * so it reads false on a first run.
 */
using UnityEngine;

internal static class SettingsManager
{
    /// <summary>
    /// Save analytics data (new user id, etc)
    /// </summary>
    public static void UpdateDeviceData()
    {
        Debug.Log("TODO: Device data UPDATED");
    }

    public static void UpdateDeviceSettings(GraphicsQuality quality)
    {
        Debug.Log("TODO: Device Settings UPDATED to: " + quality);
        PlayerPrefs.SetInt("deviceTested", 1);
    }

    public static bool IsDeviceSystemChecked
    {
        get
        {
            return PlayerPrefs.GetInt("deviceTested", 0) == 1;
        }
    }
}
