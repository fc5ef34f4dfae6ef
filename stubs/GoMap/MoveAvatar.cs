// Stand-in for the GO Map plugin's MoveAvatar (global namespace): only its animation-state enum is used.
using UnityEngine;

public class MoveAvatar : MonoBehaviour
{
    public enum AvatarAnimationState { Idle, Walk, Run }
}
