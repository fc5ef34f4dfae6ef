/// <summary>
/// The start: plays the engine's part. Registers the scenes, tells the server stand-in how to answer,
/// boots from the bootstrap scene and steps the frame loop, showing the game through its console log.
/// </summary>
public static partial class Program
{
    public static void Main()
    {
        GameScenes.Register();
        DemoServer.Setup();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        UnityEngine.Host.Step(5);
        RunMenu();
        RunInGame();
    }

    static partial void RunMenu();
    static partial void RunInGame();
}
