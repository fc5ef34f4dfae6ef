/*
 * Handles the menu's account flows: password login, Facebook login, a two-step sign-up and
 * password recovery. Each public method reads fields of the MenuUI on the same GameObject,
 * disables the related button where there is one, and hands a request plus a private callback to
 * the AuthService found in Awake. Each callback reads only res[0]. On success it stores the player
 * in GameManager, sets the SessionActive pref and loads the InGame scene; otherwise it shows a
 * pop-up with the server's message. The Facebook details are kept in fields between FacebookLogin
 * and its callback so that a failed login can prefill the sign-up screen.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebSocketSharp;
using Random = UnityEngine.Random;

public class AuthManager : MonoBehaviour
{
	MenuUI menuUI;
    AuthService _as;
    private string fb_nickname;
    private string fb_email;
    private Texture2D fb_profileImg;

    private void Awake()
    {
        // Looked up in Awake so that it is set before any Start runs and before a button can call
        // in.
        _as = FindObjectOfType<AuthService>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // GetComponent only searches this GameObject, so MenuUI must sit on the same object or
        // every method below that touches menuUI fails.
        menuUI = GetComponent<MenuUI>();
    }

    public void UpdateProfileImg(Texture2D texture, Action<JSONObject> action)
    {
        _as.UpdateProfileImg(texture, action);
    }

    public void Login()
    {
        // The button stays disabled until LoginCallback turns it back on, so it cannot send a
        // second request while one is pending.
        menuUI.btnLogin.interactable = false;
        
        // Credentials saved in PlayerPrefs take precedence over whatever is typed into the login
        // fields.
        if (PlayerPrefs.HasKey("email"))
        {
            _as.Login(PlayerPrefs.GetString("email"), PlayerPrefs.GetString("password"), false, LoginCallback);
        }
        else
        {
            _as.Login(menuUI.inputUserLogin.text, menuUI.inputPassLogin.text, false, LoginCallback);
        }
        
    }

    private void LoginCallback(JSONObject res)
    {
        // RootObject supplies success and player, while the failure text is read from the raw JSON
        // instead.
        var rootObject = JsonConvert.DeserializeObject<RootObject>(res[0].ToString());
        
        if (rootObject.success)
        {
            GameManager.Instance.User = rootObject.player;
            PlayerPrefs.SetInt("SessionActive", 1);
            LoadingScreen.Instance.ShowLoadingPanel(true);
            SceneManager.LoadScene("InGame");
        }
        else
        {
            menuUI.popUpLogin.SetActive(true);
            menuUI.popUpLogin.gameObject.GetComponentInChildren<Text>().text = res[0]["message"].ToString();
        }
        
        // Reached on both outcomes, so the button is usable again after a failed attempt.
        menuUI.btnLogin.interactable = true;

    }

    /// <summary>
    /// Cached so that FacebookLoginCallback can prefill sign-up if the login does not succeed.
    /// </summary>
    public void FacebookLogin(string nickname, string email, Texture2D imgProfile)
    {
        fb_email = email;
        fb_nickname = nickname;
        fb_profileImg = imgProfile;
        
        _as.FacebookLogin(email, true, FacebookLoginCallback);
        
    }

    private void FacebookLoginCallback(JSONObject res)
    {
        Debug.LogWarning("res login -> " +res[0]);
        
        var rootObject = JsonConvert.DeserializeObject<RootObject>(res[0].ToString());

        if (rootObject.success)
        {
            GameManager.Instance.User = rootObject.player;
            PlayerPrefs.SetInt("SessionActive", 1);
            LoadingScreen.Instance.ShowLoadingPanel(true);
            SceneManager.LoadScene("InGame");
        }
        else
        {
            // On failure the sign-up screen opens with the Facebook email, nickname and picture
            // filled in, leaving the user to finish registering.
            if(fb_email != null) menuUI.inputEmailSignup.text = fb_email;
            if(fb_email != null) menuUI.inputUserSignup.text = fb_nickname;
            if (fb_profileImg != null)
            {
                menuUI.profileImg.sprite = StringTransformer.TextureToSprite(fb_profileImg);
            }
            menuUI.signUpScreen.SetActive(true);
        }
    }
    
    
     

    /// <summary>
    /// First sign-up step. It checks that the first and last names are filled, then validates
    /// nickname, email and password with the service. The full profile is sent later by
    /// CreateProfile.
    /// </summary>
    public void CreateUser()
    {
        menuUI.btnSignUp.interactable = false;
        // No request is sent here, so the button is re-enabled before returning because no
        // callback will do it.
        if (menuUI.inputFirstName.text.IsNullOrEmpty() || menuUI.inputLastName.text.IsNullOrEmpty())
        {
            menuUI.popUpSignup.SetActive(true);
            string emptyLabels = LanguageController.GetTranslatedLabel("lblEmptyLabelsAlert");
            menuUI.popUpSignup.GetComponentInChildren<Text>().text = emptyLabels;
            menuUI.btnSignUp.interactable = true;
            return;
        }
        
        var jsonObject = new JSONObject();
        jsonObject.AddField("nickname", menuUI.inputUserSignup.text);
        jsonObject.AddField("email", menuUI.inputEmailSignup.text);
        jsonObject.AddField("password", menuUI.inputPassSignup.text);
        
       _as.RegisterValidation(jsonObject, CreateUserCallback);
        
    }

    private void CreateUserCallback(JSONObject res)
    {
 
        Debug.Log("Register Data --> " + res[0]["success"]);

        // On success the user moves from the sign-up screen to the profile screen, which leads to
        // CreateProfile.
        if (bool.Parse(res[0]["success"].ToString()))
        {
            menuUI.profileScreen.SetActive(true);
            menuUI.signUpScreen.SetActive(false);
        }
        else
        {
            menuUI.popUpSignup.SetActive(true);
            menuUI.popUpSignup.GetComponentInChildren<Text>().text = res[0]["message"].ToString();
        }
        menuUI.btnSignUp.interactable = true;
    }

    /// <summary>
    /// Second sign-up step. It collects every profile field from the menu and sends them to
    /// Register.
    /// </summary>
    public void CreateProfile()
    {
        menuUI.btnProfile.interactable = false;
        JSONObject jsonObject = new JSONObject();
        string finalImage;
        
        // The picture is chosen in this order: a picked image, then the Facebook texture, then the
        // generic sprite. Whichever is used is scaled to 60 by 60 and sent as a string.
        if (menuUI.picker.isImagePick)
        {
            Debug.Log("Picker texture");
            finalImage = StringTransformer.ScaleTexture(menuUI.picker.texture, 60, 60); 
            
        }
        else if (FacebookController.texture != null)
        {
            finalImage = StringTransformer.ScaleTexture(FacebookController.texture, 60, 60); 
        }
        else
        {
            Debug.Log("Generic texture");
            finalImage = StringTransformer.ScaleTexture(menuUI.genericImg.sprite.texture, 60, 60); 
        }
        
        jsonObject.AddField("guest", GameManager.Instance.guessPlayer);
        jsonObject.AddField("imagenPerfil", finalImage);
        jsonObject.AddField("dispositivoId", SystemInfo.deviceUniqueIdentifier);
        jsonObject.AddField("lenguaje", menuUI.selectedLanguage.text);
        jsonObject.AddField("firstName", menuUI.inputFirstName.text);
        jsonObject.AddField("lastName", menuUI.inputLastName.text);
        jsonObject.AddField("nickname", menuUI.inputUserSignup.text);
        jsonObject.AddField("email", menuUI.inputEmailSignup.text);
        jsonObject.AddField("password", menuUI.inputPassSignup.text);
        jsonObject.AddField("pais", menuUI.selectedCountry);
        jsonObject.AddField("region", menuUI.region.text);
        jsonObject.AddField("ciudad", menuUI.city.text);
        jsonObject.AddField("diocesis", menuUI.diocese.text);
        jsonObject.AddField("parroquia", menuUI.parish.text);
        jsonObject.AddField("numeroTelefono", menuUI.phoneNumber.text);
        jsonObject.AddField("acercaDeMi", menuUI.aboutMe.text);
        
        // tipo is the name of the main texture on whichever avatar is active. If the male model is
        // inactive, the female one is used without checking it.
        if (menuUI.male.activeInHierarchy)
        {
            var material = menuUI.male.GetComponent<SkinnedMeshRenderer>();
            jsonObject.AddField("tipo", material.material.mainTexture.name);
        }
        else
        {
            var material = menuUI.female.GetComponent<SkinnedMeshRenderer>();
            jsonObject.AddField("tipo", material.material.mainTexture.name);
        }

        _as.Register(jsonObject, CreateProfileCallback);
        
    }

    private void CreateProfileCallback(JSONObject res)
    {
        Debug.LogWarning("Usuario creado correctamente" +res);

        var rootObject = JsonConvert.DeserializeObject<RootObject>(res[0].ToString());
        if (rootObject.success)
        {
            // The player's extraData string is parsed into ExtraData1 and attached only when
            // parsing yields an object.
            var extradata1 = JsonConvert.DeserializeObject<ExtraData1>(rootObject.player.extraData);

            if (extradata1 != null)
            {
                rootObject.player.extraData1 = extradata1;
            }
            
            GameManager.Instance.User = rootObject.player;
            // The bonus is added to the user already stored in GameManager, so 50 coins become 60.
            if (GameManager.Instance.correctPromotionCode)
            {
                GameManager.Instance.User.monedas = GameManager.Instance.User.monedas + 10;
            }
            // Guests get no persistent session flag, unlike the two login paths, which set it
            // unconditionally.
            if(!rootObject.player.guest) PlayerPrefs.SetInt("SessionActive", 1);
            LoadingScreen.Instance.ShowLoadingPanel(true);
            SceneManager.LoadScene("InGame");
        }
        else
        {
            menuUI.popUpProfile.SetActive(true);
            menuUI.popUpProfile.GetComponentInChildren<Text>().text = res[0]["message"].ToString();
        }

        menuUI.btnProfile.interactable = true;
    }
    
    
    
    public void RecoverPassword(InputField input)
    {
        // The pop-up text is looked up through its first child. The same path is used again inside
        // the callback.
        var textPopUp = menuUI.popUpRecoverPassword.transform.GetChild(0).GetComponentInChildren<Text>();
        
        // An invalid or empty address shows the translated no-email label and sends no request.
        if(!InputValidator.ValidateEmailRegex(input.text) || input.text.IsNullOrEmpty()){
            textPopUp.text = LanguageController.GetTranslatedLabel("lblPassRecoverNoEmail");
            menuUI.popUpRecoverPassword.SetActive(true);
        }
        else
        {
            var email = input.text;
            
            var recoverPssJson = new JSONObject();

            recoverPssJson.AddField("email", email);

            _as.RecoverPassword(recoverPssJson, (o) =>
            {
                var success = bool.Parse(o[0]["success"].ToString());

                textPopUp = menuUI.popUpRecoverPassword.transform.GetChild(0).GetComponentInChildren<Text>();
                
                Debug.Log(o.ToString());
                
                if (success)
                {
                    textPopUp.text = LanguageController.GetTranslatedLabel("lblSuccessPassRecover");
                }
                else
                {
                    var codigoError = int.Parse(o[0]["codigo"].ToString());
                    textPopUp.text = LanguageController.GetTranslatedLabel("lblFailPassRecover");
                }

                // The pop-up opens only after its text is set, on both outcomes.
                menuUI.popUpRecoverPassword.SetActive(true);
            });
        }
    }
}
