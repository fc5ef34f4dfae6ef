/*
 * Adds a DisplayVersion to a Version label on the menu canvas.
 */
using static SceneKit;

public static partial class GameScenes
{
    /// <summary>The menu's version label.</summary>
    static partial void BuildMenuRest()
    {
        Label("Version", MenuCanvas).gameObject.Add<DisplayVersion>();
    }
}
