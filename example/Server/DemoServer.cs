using System;

/// <summary>
/// The answers the example gives the game server stand-in (SocketIO.GameServer), one part per area of
/// the game. Tests set their own answers on top of these.
/// </summary>
public static partial class DemoServer
{
    /// <summary>What else the server does when a player enters the game ("inGame"), before the map is sent.</summary>
    static Action<JSONObject> PlayerEntered;

    public static void Setup()
    {
        PlayerEntered = null;
        SetupMenu();
        SetupInGame();
        SetupItems();
        SetupSocial();
        SetupPlaces();
        SetupRest();
    }

    static partial void SetupMenu();
    static partial void SetupInGame();
    static partial void SetupItems();
    static partial void SetupSocial();
    static partial void SetupPlaces();
    static partial void SetupRest();
}
