using UnityEngine;
using static SceneKit;

public static partial class GameScenes
{
    /// <summary>The "Menu" scene: the account screens.</summary>
    static void BuildMenu()
    {
        BuildMenuRest();
    }

    /// <summary>What the menu holds for the [rest] screens (settings, device check, ...), in MenuScene.Rest.cs.</summary>
    static partial void BuildMenuRest();
}
