using SocketIO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public abstract partial class GameTest
{
    /// <summary>Boots from the bootstrap scene into the Menu scene, with the socket open.</summary>
    protected void Boot()
    {
        FacebookController.texture = null;
        SceneManager.LoadScene(0);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Menu"
            && Object.FindObjectOfType<SocketIOComponent>()?.IsConnected == true), "Menu not reached");
        Host.Step(2);
    }

    /// <summary>Boots and logs in with the demo account (DemoServer.Email / DemoServer.Password); the InGame scene is loaded.</summary>
    protected void Login()
    {
        Boot();
        var menu = Object.FindObjectOfType<MenuUI>();
        EventSystem.Click(GameObject.Find("BtnLoginSession"));
        menu.inputUserLogin.text = DemoServer.Email;
        menu.inputPassLogin.text = DemoServer.Password;
        EventSystem.Click(menu.btnLogin.gameObject);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "InGame"), "InGame not reached");
        Host.Step();
    }
}
