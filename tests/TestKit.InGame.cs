using System.Linq;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public abstract partial class GameTest
{
    /// <summary>The InGame scene's shared objects.</summary>
    protected static InGame Game => GameScenes.Game;

    /// <summary>
    /// Logged in (Login), the GPS fixed at GameScenes.DeviceLatitude/Longitude, the items loaded from the server
    /// (or from the local CardDB), "inGame" emitted, the map filled and the loading panel hidden.
    /// </summary>
    protected void EnterGame(bool serverItems = true)
    {
        void Catalogue(Scene s, LoadSceneMode m)
        {
            if (s.name != "InGame") return;
            SceneManager.sceneLoaded -= Catalogue;
            Host.Set(GameManager.Instance, "getServerItems", serverItems);
        }
        SceneManager.sceneLoaded += Catalogue;
        Login();
        Assert.True(Host.RunUntil(() => GameServer.Emitted.Any(e => e.ev == "inGame")
            && Object.FindObjectsOfType<Item>().Length > 0), "the map did not fill");
        Host.Step(2);
    }
}
