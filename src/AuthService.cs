/*
 * Sends account requests (login, logout, registration, profile and password updates) to the server
 * through the scene's NetworkService. Each method builds or forwards a JSON payload and emits it
 * under a named event, and the server's reply reaches the caller through the supplied callback.
 * The service is looked up in Awake, so these methods work only after this component has awoken.
 */
using System;
using UnityEngine;
using NorviRen.FollowDORLATRA.Networking;


public class AuthService : MonoBehaviour {
	NetworkService _ns;

	void Awake () {
		_ns = FindObjectOfType<NetworkService>();

	}

	public void Login(string email, string pass, bool loggedInFacebook, Action<JSONObject> action){
		JSONObject _j = new JSONObject();
		_j.AddField ("email", email);
		_j.AddField ("password", pass);
		// The flag goes out as the text "True" or "False", not as a JSON boolean.
		_j.AddField ("loggedInFacebook", loggedInFacebook.ToString());
		_ns.EmitToServer(_j, "login", action);
	}

    /// <summary>
    /// Uses the same "login" event as Login but sends no password field.
    /// </summary>
    public void FacebookLogin(string email_nickname, bool loggedInFacebook, Action<JSONObject> action)
    {
        JSONObject _j = new JSONObject();
        _j.AddField("email", email_nickname);
        _j.AddField("loggedInFacebook", loggedInFacebook.ToString());
        _ns.EmitToServer(_j, "login", action);
    }

    public void Logout(string email, Action<JSONObject> action){
		_ns.EmitToServer(new JSONObject(email), "logout", action);
	}


	public void Register(JSONObject data, Action<JSONObject> action){
		_ns.EmitToServer(data, "register", action);
	}

	public void RegisterValidation(JSONObject data, Action<JSONObject> action){
		_ns.EmitToServer(data, "registerValidation", action);
	}

	public void UpdateProfileImg(Texture2D texture, Action<JSONObject> action){


		// A null texture sends nothing, so the callback is never invoked.
		if(texture != null){
			JSONObject _j = new JSONObject();

			// The image is scaled to 60 by 60 before it is turned into a string, which keeps the
			// payload small.
			string _stringTexture = StringTransformer.ScaleTexture(texture, 60, 60);

			_j.AddField("imagenPerfil", _stringTexture);
			_j.AddField("playerId", GameManager.Instance.User.id);

			_ns.EmitToServer(_j, "updateProfileImage", action);
		}

	}
	public void UpdateAccount(JSONObject data, Action<JSONObject> action){
		_ns.EmitToServer(data, "updateAccount", action);
	}



	public void RecoverPassword(JSONObject data, Action<JSONObject> action){
		_ns.EmitToServer(data, "rememberPassword", action);
	}

}
