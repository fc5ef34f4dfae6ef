using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Put on the avatars of other players; a tap on one raises OnClicked with its HumanPlayer.
/// </summary>
public class OnlineAvatar : MonoBehaviour
{
    public static event Action<HumanPlayer> OnClicked;

    void OnMouseUpAsButton()
    {
        // A tap that lands on UI is ignored, as for items.
        if (EventSystem.current.IsPointerOverGameObject(0)) return;
        OnClicked?.Invoke(GetComponent<HumanPlayer>());
    }
}
