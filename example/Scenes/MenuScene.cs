/*
 * Builds the Menu scene. It creates the root services, a MenuManager that carries MenuUI,
 * AuthManager and three validators, and six screens under one canvas, of which only
 * PrincipalScreen starts active. Buttons and input fields call into MenuUI, AuthManager or a
 * validator. Every label passed through Key is renamed to its strings key and collected in a list,
 * which goes to the LanguageController once all screens exist. MenuCanvas is set before anything
 * else so that BuildMenuRest, called last, can add to it.
 */
using System.Collections.Generic;
using Kakera;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class GameScenes
{
    /// <summary>The menu's canvas, for the screens other parts add.</summary>
    public static GameObject MenuCanvas { get; private set; }

    /// <summary>The "Menu" scene: the account screens.</summary>
    static void BuildMenu()
    {
        // Filled by each Key call and handed to the LanguageController near the end.
        var texts = new List<Text>();
        var canvas = MenuCanvas = Obj("Canvas");
        canvas.Add<Canvas>();
        // A null parent places these services at the scene root.
        Comp<AuthService>("AuthService", null);
        var lang = Comp<LanguageController>("LanguageController", null);
        var fb = Comp<FacebookController>("FacebookController", null);
        Comp<Unimgpicker>("Unimgpicker", null);

        var mgr = Obj("MenuManager");
        var ui = mgr.Add<MenuUI>();
        var auth = mgr.Add<AuthManager>();
        // One ok sprite and one error sprite are shared by all three validators.
        Sprite ok = Blank("ok"), error = Blank("error");
        var loginV = mgr.Add<LoginValidator>("ok", ok, "error", error, "menuUI", ui);
        var signupV = mgr.Add<SignupValidator>("ok", ok, "error", error, "menuUI", ui);
        // The recovery validator gets no menuUI. Its field and button are set further down, once
        // they exist.
        var recoverV = mgr.Add<ValidateInput>("ok", ok, "error", error);

        // Start: the session buttons.
        var principal = Obj("PrincipalScreen", canvas);
        // Every screen except PrincipalScreen starts inactive, and the buttons below only activate
        // them.
        var logIn = Obj("LogInScreen", canvas, false);
        var signUp = Obj("SignUpScreen", canvas, false);
        var profile = Obj("ProfileScreen", canvas, false);
        var character = Obj("CharacterScreen", canvas, false);
        var recover = Obj("RecoverPasswordScreen", canvas, false);
        var btnLoginSession = Key(Btn("BtnLoginSession", principal, () => logIn.SetActive(true)), "lblLogin", texts);
        var btnPlay = Key(Btn("BtnPlay", principal, () => logIn.SetActive(true)), "lblPlay", texts);
        var btnCreate = Key(Btn("BtnCreateAccount", principal, () => signUp.SetActive(true)), "lblCreateAccount", texts);
        var btnLogOut = Key(Btn("BtnLogOut", principal, () => ui.LogOut()), "lblLogOut", texts);
        // The guest button gets no listener here. Its Button is handed to MenuUI as
        // _playsAsUnregistered, and its GameObject as btnUnregistededPlayer.
        var btnGuest = Key(Btn("BtnUnregisteredPlayer", principal), "lblPlayUnregistered", texts);
        var btnFacebook = Key(Btn("BtnFacebook", principal, () => fb.FacebookLogin()), "lblFacebook", texts);

        // Log-in.
        var userLogin = Field("InputUserLogin", logIn, () => loginV.ValidateLogin());
        // inputType is set by field name after the field is built.
        var passLogin = Field("InputPassLogin", logIn, () => loginV.ValidateLogin()).With("inputType", InputField.InputType.Password);
        Btn("BtnShowPassword", logIn, () => ui.ToggleInputType(passLogin));
        var btnLogin = Key(Btn("BtnLogin", logIn, () => auth.Login()), "lblLogin", texts);
        Key(Btn("BtnForgotPassword", logIn, () => recover.SetActive(true)), "lblForgotPassword", texts);
        var popUpLogin = Popup("PopUpLogin", logIn);

        // Password recovery; its popup's text shows the instructions until a reply replaces them.
        var emailRecover = Field("InputEmailRecover", recover, () => recoverV.ValidateInputEmail());
        // RecoverPassword receives the InputField itself, not its text.
        var btnRecover = Key(Btn("BtnRecoverPass", recover, () => auth.RecoverPassword(emailRecover)), "lblRecoverPassword", texts);
        var popUpRecover = Popup("PopUpRecoverPassword", recover);
        // Popup returns it inactive. Turning it back on shows it whenever the inactive recover
        // screen is opened.
        popUpRecover.SetActive(true);
        // The validator existed before this point because the email field's listener refers to it.
        // Its own references can only be filled now.
        recoverV.With("_btnRecoverPass", btnRecover, "_inputEmal", emailRecover);

        // Sign-up.
        var userSignup = Field("InputUserSignup", signUp, () => signupV.ValidateSignup());
        // The first and last names have no validation listener. Only user, email, password and the
        // terms toggle revalidate.
        var firstName = Field("InputFirstName", signUp);
        var lastName = Field("InputLastName", signUp);
        var emailSignup = Field("InputEmailSignup", signUp, () => signupV.ValidateSignup());
        var passSignup = Field("InputPassSignup", signUp, () => signupV.ValidateSignup()).With("inputType", InputField.InputType.Password);
        Btn("BtnShowPassword", signUp, () => ui.ToggleInputType(passSignup));
        var language = Drop("LanguageDropdown", signUp);
        // Five tags for the language options.
        language.gameObject.Add<DroprdownOptionsUI>("dropdown", language, "lblTags", new[] { "lblLangEs", "lblLangPt", "lblLangEn", "lblLangIt", "lblLangFr" });
        // The selected index goes straight to ChangeLanguage, so the option order decides which
        // language each index means.
        language.onValueChanged.AddListener(i => lang.ChangeLanguage(i));
        // Starts unchecked through its serialized field.
        var terms = Comp<Toggle>("CheckTerms", signUp, "m_IsOn", false);
        terms.onValueChanged.AddListener(_ => signupV.ValidateSignup());
        var btnSignUp = Key(Btn("BtnSignUp", signUp, () => auth.CreateUser()), "lblCreateAccount", texts);
        var popUpSignup = Popup("PopUpSignup", signUp);

        // Profile: picture, country (one placeholder option first), where the player lives.
        var profileImg = Comp<Image>("ProfileImg", profile);
        var genericImg = Comp<Image>("GenericImg", profile, "sprite", Blank("generic", 64, 64));
        var btnPick = Btn("BtnPickImage", profile);
        var countries = Drop("CountryList", profile);
        // A placeholder "-" takes index 0, so real countries start at index 1.
        countries.AddOptions(new List<string> { "-" });
        InputField region = Field("Region", profile), city = Field("City", profile), diocese = Field("Diocese", profile),
            parish = Field("Parish", profile), phone = Field("PhoneNumber", profile), about = Field("AboutMe", profile);
        var btnProfile = Btn("BtnProfile", profile, () => character.SetActive(true));

        // Character: the model's texture, the promotion code, the confirmation.
        var maleTex = new[] { BlankTexture("cz_m_50"), BlankTexture("cz_m_51"), BlankTexture("cz_m_52") };
        var femaleTex = new[] { BlankTexture("cz_f_53"), BlankTexture("cz_f_54"), BlankTexture("cz_f_55") };
        // Both models are root objects, outside the canvas. Female starts inactive, and the gender
        // buttons switch which one is active.
        var male = Obj("Male");
        male.Add<SkinnedMeshRenderer>().material.mainTexture = maleTex[0];
        var female = Obj("Female", null, false);
        female.Add<SkinnedMeshRenderer>().material.mainTexture = femaleTex[0];
        Btn("BtnPrevious", character, () => ui.ChangeCharacterTexture(-1));
        Btn("BtnNext", character, () => ui.ChangeCharacterTexture(1));
        Btn("BtnMale", character, () => { male.SetActive(true); female.SetActive(false); });
        Btn("BtnFemale", character, () => { female.SetActive(true); male.SetActive(false); });
        var promo = Field("InputPromotionCode", character);
        var promoResult = Label("PromotionResult", character);
        // The promotion result stays hidden until something activates it.
        promoResult.gameObject.SetActive(false);
        var btnConfirm = Btn("BtnConfirmCharacter", character, () => auth.CreateProfile());
        // PopUpProfile sits directly on the canvas, outside every screen.
        var popUpProfile = Popup("PopUpProfile", canvas);

        // The menu's picker fills only the profile image.
        mgr.Add<PickerControllerV2>("btnPickImage", btnPick, "imagesRenderer", new[] { profileImg });
        // Hands MenuUI every screen, field, button and popup by field name. _inputBackGround is a
        // new Image on the promotion field's own object, not its Indicator child.
        ui.With("principalScreen", principal, "logInScreen", logIn, "signUpScreen", signUp, "profileScreen", profile,
            "characterScreen", character, "inputUserLogin", userLogin, "inputPassLogin", passLogin, "btnLogin", btnLogin,
            "popUpLogin", popUpLogin, "selectedLanguage", language.captionText, "inputUserSignup", userSignup,
            "inputFirstName", firstName, "inputLastName", lastName, "inputEmailSignup", emailSignup,
            "inputPassSignup", passSignup, "btnSignUp", btnSignUp, "checkTerms", terms, "popUpSignup", popUpSignup,
            "profileImg", profileImg, "genericImg", genericImg, "countryList", countries, "region", region, "city", city,
            "diocese", diocese, "parish", parish, "phoneNumber", phone, "aboutMe", about, "btnProfile", btnProfile,
            "btnConfirmCharacter", btnConfirm, "popUpProfile", popUpProfile, "male", male, "female", female,
            "textureMale", maleTex, "textureFemale", femaleTex, "_inputPromotionCode", promo,
            "_inputBackGround", promo.gameObject.Add<Image>(), "_inputResultText", promoResult,
            "btnLoginSession", btnLoginSession.gameObject, "btnPlay", btnPlay.gameObject, "BtnCreateAccount", btnCreate.gameObject,
            "btnLogOut", btnLogOut.gameObject, "btnUnregistededPlayer", btnGuest.gameObject, "btnFacebook", btnFacebook.gameObject,
            "popUpRecoverPassword", popUpRecover, "_playsAsUnregistered", btnGuest);
        // Runs after every Key call, so the array holds all keyed labels.
        lang.With("texts", texts.ToArray());
        // Last, so the version label is added to a finished canvas.
        BuildMenuRest();
    }

    /// <summary>A button whose label is named after its strings key, listed for the LanguageController.</summary>
    static Button Key(Button b, string key, List<Text> texts)
    {
        var label = b.GetComponentInChildren<Text>(true);
        label.gameObject.name = key;
        texts.Add(label);
        return b;
    }

    /// <summary>What the menu holds for the other screens (the version label), in MenuScene.Rest.cs.</summary>
    static partial void BuildMenuRest();
}
