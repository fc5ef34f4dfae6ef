/*
 * Maps avatar movement states onto the Animator's isMoving and isRunning bools; Start caches the
 * Animator on the same GameObject, and each state notification sets those bools.
 */
using UnityEngine;

public class AnimatedCharacter : MonoBehaviour {

	public Animator animator;

	void Start()
	{
		animator = GetComponent<Animator>();
	}

	public void OnAnimationStateChange( MoveAvatar.AvatarAnimationState animationState )
	{
		switch( animationState )
		{
		case MoveAvatar.AvatarAnimationState.Walk:
			animator.SetBool( "isMoving", true );
			animator.SetBool("isRunning", false);
			break;

		// Run sets only isRunning, so isMoving keeps whatever the previous state left it at.
		case MoveAvatar.AvatarAnimationState.Run:
			animator.SetBool("isRunning", true);
			break;

		case MoveAvatar.AvatarAnimationState.Idle:
			animator.SetBool("isMoving", false);
			animator.SetBool("isRunning", false);
			break;
		}
	}
}
