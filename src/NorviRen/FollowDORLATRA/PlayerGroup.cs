/*
 * Models a group that the local player can join and ride along with. JoinGroup counts the local
 * player against the cap of 20, parents it under the group, disables its collider and puts its
 * rigidbody to sleep; LeaveGroup reverses each of these steps. OnCollidedWith sets an item's
 * multiplier to 2 and then forwards the hit to both the interactable and the local player. Human
 * players are taken from a pool, which DisbandGroup refills by deactivating the current members.
 */
using GoShared;
using UnityEngine;
using System.Collections.Generic;
using NorviRen.FollowDORLATRA.GameComponents;
namespace NorviRen.FollowDORLATRA{
	public class PlayerGroup : BaseCharacter {
		readonly float scoreMultiplier = 2.0f;
        [SerializeField]
        GameObject humanPlayerPrefab = null;
        List<HumanPlayer> players = new List<HumanPlayer>();
        LocalPlayer localPlayer = null;
        List<HumanPlayer> playersPool = new List<HumanPlayer>();
		int maxPlayers = 20;
		float distanceCheckEvery = 10f;
		float distanceThreshold = 300f;
        public void CreateGroup( LocalPlayer localPlayer )
        {
            this.localPlayer = localPlayer;
        }

        public void CreateGroup( HumanPlayerData[] playerData )
        {
            for( int i = 0; i < playerData.Length; ++i )
            {
                HumanPlayer humanPlayer = null;
                // The pool is used last-in first-out, and a new prefab instance is created only
                // when the pool is empty.
                if( playersPool.Count > 0 )
                {
                    humanPlayer = playersPool[playersPool.Count - 1];
                    playersPool.RemoveAt( playersPool.Count - 1 );
                }
                else
                {
                    humanPlayer = GameObject.Instantiate( humanPlayerPrefab ).GetComponent<HumanPlayer>();
                }
            }
        }

        public void DisbandGroup()
        {
            // A null or empty pool is replaced with a fresh list before the members are added to
            // it.
            if( null == playersPool || playersPool.Count == 0 ) playersPool = new List<HumanPlayer>();
            for( int i = 0; i < players.Count; ++i ) players[i].gameObject.SetActive( false );
            playersPool.AddRange( players );
            players.Clear();
        }

        private void DisableLocalPlayer()
        {
            // With worldPositionStays false, the local transform values are kept, so the player
            // follows the group's transform.
            localPlayer.transform.SetParent( transform, false );
            localPlayer.Collider.enabled = false;
            localPlayer.Rigidbody.Sleep();
        }

        private void ReEnableLocalPlayer()
        {
            localPlayer.transform.SetParent( null );
            localPlayer.Collider.enabled = true;
            localPlayer.Rigidbody.WakeUp();
        }

		public override void OnCollidedWith( Interactable interactable )
		{
			Item item = interactable as Item;
			// Only Item interactables get the multiplier, and it is set before either side's
			// OnCollidedWith runs.
			if( null != item ) item.Multiplier = scoreMultiplier;

            interactable.OnCollidedWith( localPlayer );
            localPlayer.OnCollidedWith( interactable );
		}

        public bool AddPlayerToGroup( HumanPlayer humanPlayer )
        {
            // Capacity is maxPlayers (20); a full group returns false without adding anyone.
            if( players.Count < maxPlayers )
            {
                players.Add( humanPlayer );
                return true;
            }
            return false;
        }

        public bool JoinGroup( LocalPlayer localPlayer )
        {
            if( null != this.localPlayer )
            {
                // Joining twice throws instead of returning false.
                throw new System.Exception( "Trying to add the player when he's already added." );
            }
            // The LocalPlayer is passed as a HumanPlayer, so it takes one of the 20 slots.
            if( AddPlayerToGroup( localPlayer ) )
            {
                this.localPlayer = localPlayer;
                DisableLocalPlayer();
                return true;
            }
            return false;
        }

        public void LeaveGroup()
        {
            // Reparents to the scene root, turns the collider back on and wakes the rigidbody
            // before the reference is cleared, since these steps need it.
            ReEnableLocalPlayer();
            players.Remove( localPlayer );
            localPlayer = null;
        }
	}
}
