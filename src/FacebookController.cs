/*
 * Signs a user in through the Facebook Unity SDK and passes the profile to AuthManager. Awake
 * initializes the SDK, or activates the app when it is already initialized, and pauses time while
 * the SDK hides the game. FacebookLogin requests the public_profile and email permissions. A
 * successful login fetches a 100x100 profile picture, and that callback then requests name and
 * email, so the two Graph calls run in sequence. The final callback writes the email into MenuUI's
 * login field and calls AuthManager.FacebookLogin with nickname, email and picture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class FacebookController : MonoBehaviour
{

    static List<string> perms = new List<string>() { "public_profile", "email" };

   /// <summary>
   /// Static, so the last fetched picture is shared across instances and outlives this component.
   /// </summary>
   public static Texture2D texture;

    private string profileImgFromFacebook;
    private string nickname;
    private string email;

    private MenuUI _menuUI;
    private AuthManager _am;
    // Start is called before the first frame update
    void Start()
    {
        // Start runs after Awake, so these lookups happen after FB.Init was requested; the login
        // callbacks below depend on both references.
        _menuUI = FindObjectOfType<MenuUI>();
        _am = FindObjectOfType<AuthManager>();
    }
    void Awake()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    //Login Facebook
    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }


    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    // Botton Login Facebook
    public void FacebookLogin()
    {
        FB.LogInWithReadPermissions(perms, AuthCallback);
    }

    private void AuthCallback(ILoginResult result)
    {
        Debug.Log(result);
        // Both a logged-in state and a non-cancelled result are required; otherwise the cancel
        // flag and error are logged and the chain stops here.
        if (FB.IsLoggedIn && !result.Cancelled)
        {
            AccessToken accessToken = AccessToken.CurrentAccessToken;
            print(accessToken.UserId);
            foreach (string perm in accessToken.Permissions)
            {
                Debug.Log("Permisos de facebook: " + perm);
            }

            FB.API("/me/picture?&height=100&width=100", HttpMethod.GET, CallbackGetProfilePic);
        }
        else
        {
            Debug.Log("El usuario canceló:" + result.Cancelled + "\n o ocurrió un error: " + result.Error);
        }
    }


    private void CallbackGetProfilePic(IGraphResult result)
    {
        // If no texture came back, the static texture keeps whatever it held before, and the
        // profile request still runs.
        if (result.Texture)
        {
            texture = result.Texture;
        }
        FB.API("/me?fields=name,email", HttpMethod.GET, CallbackGetProfileInfo, new Dictionary<string, string>());
    }

    private void CallbackGetProfileInfo(IGraphResult result)
    {
        if (result.Error == null)
        {
     
            IDictionary<string, object> profile = result.ResultDictionary;

            // Indexing throws KeyNotFoundException when a key is missing from the result, so both
            // "name" and "email" must be present.
            nickname = profile["name"].ToString();
            email = profile["email"].ToString();

            if (email != null || nickname != null)
            {
                _menuUI.inputUserLogin.text = email;
                _am.FacebookLogin(nickname, email, texture);
            }
        }
        else
        {
            Debug.LogError("Error  -->" + result.Error);
        }
    }

    /// <summary>
    /// Only ends the SDK session; the cached static texture is not cleared.
    /// </summary>
    public static void Logout()
    {
        FB.LogOut();
    }
}
