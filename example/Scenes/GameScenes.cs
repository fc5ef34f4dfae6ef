using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's scenes as the engine's build settings list them: the bootstrap scene (0), the menu (1)
/// and the game (2). Each builder creates what that scene holds.
/// </summary>
public static partial class GameScenes
{
    public static void Register()
    {
        SceneManager.Register("DontDestroyOnLoad", 0, BuildBoot);
        SceneManager.Register("Menu", 1, BuildMenu);
        SceneManager.Register("InGame", 2, BuildInGame);
    }

    /// <summary>The objects of the InGame scene that its parts share.</summary>
    public static InGame Game { get; private set; }

    static void BuildInGame()
    {
        Game = new InGame();
        BuildInGameCore(Game);
        BuildItems(Game);
        BuildSocial(Game);
        BuildPlaces(Game);
        BuildRest(Game);
    }

    static partial void BuildItems(InGame g);
    static partial void BuildSocial(InGame g);
    static partial void BuildPlaces(InGame g);
    static partial void BuildRest(InGame g);
}

/// <summary>The InGame scene's shared objects; each part of the scene adds its own in its file.</summary>
public partial class InGame
{
}
