/*
 * An item that, on colliding with the local player, calls its OpenVideo with this item's sprite;
 * any other interactable is ignored.
 */
using UnityEngine;

public class Video : Item
{
    [SerializeField]
    private Sprite _imagenSprite = null;

    public override void OnCollidedWith(Interactable interactable)
    {
        LocalPlayer localPlayer = interactable as LocalPlayer;
        if (localPlayer != null)
        {
            localPlayer.OpenVideo(_imagenSprite);
        }
    }
}
