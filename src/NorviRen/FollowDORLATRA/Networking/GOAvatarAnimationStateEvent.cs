/*
 * Serializable UnityEvent carrying a MoveAvatar.AvatarAnimationState, so listeners wired in the
 * inspector receive that state.
 */
namespace NorviRen.FollowDORLATRA.Networking
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using NorviRen.FollowDORLATRA.GameComponents;

    [Serializable]
    public class GOAvatarAnimationStateEvent : UnityEvent<MoveAvatar.AvatarAnimationState>
    { }
}
