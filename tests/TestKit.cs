using SocketIO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts every test from a fresh engine and server with the example's scenes and answers.</summary>
public abstract partial class GameTest
{
    protected GameTest()
    {
        Program.StartReportsMail();
        Host.Reset();
        GameServer.Reset();
        GameScenes.Register();
        DemoServer.Setup();
    }

    /// <summary>Runs the steps under a culture that writes decimals with a comma, then restores the culture.</summary>
    protected static void UnderCommaCulture(System.Action steps)
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
        try { steps(); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }
}
