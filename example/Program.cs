/// <summary>
/// The start: plays the engine's part. Registers the scenes, tells the server stand-in how to answer,
/// boots from the bootstrap scene and steps the frame loop, showing the game through its console log.
/// </summary>
public static partial class Program
{
    public static void Main()
    {
        StartReportsMail();
        GameScenes.Register();
        DemoServer.Setup();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        UnityEngine.Host.Step(5);
        RunMenu();
        RunInGame();
    }

    /// <summary>
    /// Starts the reports mail stand-in, which the boot scene's ErrorHandler mails to, and trusts its
    /// certificate on this device.
    /// </summary>
    public static void StartReportsMail()
    {
        ReportsMailServer.Start();
#pragma warning disable SYSLIB0014
        System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors)
            => certificate?.GetCertHashString() == ReportsMailServer.Certificate.GetCertHashString();
#pragma warning restore SYSLIB0014
    }

    static partial void RunMenu();
    static partial void RunInGame();
}
