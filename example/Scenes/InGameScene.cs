using UnityEngine;
using static SceneKit;

public static partial class GameScenes
{
    /// <summary>The core of the "InGame" scene: the player, the networking managers, the map.</summary>
    static void BuildInGameCore(InGame g)
    {
    }
}
