/*
 * Runs the menu part of the demo. It waits for the Menu scene and a connected socket, logs the
 * objects kept from the boot scene and the labels of the main screen's buttons, then opens the
 * log-in screen. It tries once with a wrong password, reads and hides the failure popup, then logs
 * in with the real credentials and waits until the InGame scene is active. LogIn fills both
 * inputs, clicks the button and steps three frames for the reply.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Program
{
    /// <summary>The player at the menu: opens the log-in screen, mistypes the password once, then logs in.</summary>
    static partial void RunMenu()
    {
        Host.RunUntil(() => SceneManager.GetActiveScene().name == "Menu" && NetworkServiceReady());
        Host.Step(2);
        // Each of these objects comes from the bootstrap scene, so finding them here shows they
        // were kept when the Menu scene loaded.
        Debug.Log("[menu] Booted; kept across scenes: " + string.Join(", ", new Object[] { GameManager.Instance,
            NorviRen.FollowDORLATRA.Networking.NetworkService.Instance, LoadingScreen.Instance, SoundManager.Instance,
            Object.FindObjectOfType<ErrorHandler>() }.Select(o => o.name)) + "; socket open");
        var menu = Object.FindObjectOfType<MenuUI>();
        var shown = menu.principalScreen.GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text);
        Debug.Log("[menu] Scene " + SceneManager.GetActiveScene().name + ", buttons: " + string.Join(" | ", shown));

        EventSystem.Click(GameObject.Find("BtnLoginSession"));
        LogIn(menu, DemoServer.Email, "wrong-pass");
        Debug.Log("[menu] Login failed: " + menu.popUpLogin.GetComponentInChildren<Text>().text);
        // Hides the failure popup so it does not stay open over the log-in screen for the second
        // attempt.
        menu.popUpLogin.SetActive(false);

        LogIn(menu, DemoServer.Email, DemoServer.Password);
        Host.RunUntil(() => SceneManager.GetActiveScene().name == "InGame");
        Debug.Log("[menu] Logged in as " + GameManager.Instance.User.nickname + "; scene " + SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// The ?. gives null when no SocketIOComponent exists yet, and null is not equal to true, so a
    /// missing socket counts as not ready.
    /// </summary>
    static bool NetworkServiceReady() => Object.FindObjectOfType<SocketIO.SocketIOComponent>()?.IsConnected == true;

    static void LogIn(MenuUI menu, string user, string password)
    {
        menu.inputUserLogin.text = user;
        menu.inputPassLogin.text = password;
        // Logs whether the button is interactable after the inputs are filled, before the click is
        // sent.
        Debug.Log("[menu] Log in as " + user + " (button " + (menu.btnLogin.interactable ? "enabled" : "disabled") + ")");
        EventSystem.Click(menu.btnLogin.gameObject);
        // Three frames give the server's reply time to arrive and be handled before the caller
        // reads the result.
        Host.Step(3);
    }
}
