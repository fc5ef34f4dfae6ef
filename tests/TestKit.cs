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
}
