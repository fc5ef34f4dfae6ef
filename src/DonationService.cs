/*
 * Reports a completed store purchase to the server's "donateItem" event with the current user's
 * ID, product ID and receipt value.
 */
using System;
using UnityEngine;
using NorviRen.FollowDORLATRA.Networking;

public class DonationService : MonoBehaviour {
	NetworkService _ns;

	void Awake () {
		_ns = FindObjectOfType<NetworkService>();

	}

	public void StoreDontation(string markedId, string receipt, Action<JSONObject> action){
		JSONObject _j = new JSONObject();
		_j.AddField ("playerId", GameManager.Instance.User.id);
		_j.AddField ("marketId", markedId);
		_j.AddField ("receipt", receipt);
		_ns.EmitToServer(_j, "donateItem", action);
	}


}
