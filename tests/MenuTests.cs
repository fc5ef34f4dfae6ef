/*
 * Drives the menu scene through clicks, field edits and a scripted game server, then checks what
 * the menu shows, what it emits on the socket and what it keeps in PlayerPrefs. Most tests call
 * Boot, act through Click or by setting InputField text, then advance frames with Host.Step or
 * Host.RunUntil so that server replies can arrive. LastEmit reads back the payloads. Within a
 * test, state carries over through the live scene, the GameManager and NetworkService singletons,
 * PlayerPrefs and GameServer.Emitted. A screen must be opened by its button before its fields can
 * be found by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using ImageAndVideoPicker;
using Kakera;
using NorviRen.FollowDORLATRA.Networking;
using SocketIO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The start, boot and account screens, and the rules they rest on.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Menu searches for the MenuUI on every access, so after a scene reload it returns the new
    /// instance rather than one from the unloaded scene.
    /// </summary>
    MenuUI Menu => Object.FindObjectOfType<MenuUI>();
    /// <summary>
    /// GameObject.Find only returns active objects, so a button on a hidden screen cannot be
    /// clicked until its screen is opened.
    /// </summary>
    static void Click(string name) => EventSystem.Click(GameObject.Find(name));
    /// <summary>
    /// Validation state is read from the sprite name on the field's first child Image, which the
    /// tests expect to be "ok" or "error".
    /// </summary>
    static string Indicator(InputField f) => f.transform.GetChild(0).GetComponent<Image>().sprite.name;
    static string Label(string button) => GameObject.Find(button).GetComponentInChildren<Text>().text;
    static string PopupText(GameObject popup) => popup.GetComponentInChildren<Text>().text;
    /// <summary>
    /// Last throws when no emit with that event name exists, so a missing emit fails the test with
    /// an exception rather than with a failed assertion.
    /// </summary>
    static JSONObject LastEmit(string ev) => GameServer.Emitted.Last(e => e.ev == ev).data;
    /// <summary>
    /// Inactive objects also count as not shown, because Find skips them.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// Collects the message text of every log entry raised while act runs, and discards stack
    /// traces and log types.
    /// </summary>
    static List<string> Logs(Action act)
    {
        var logs = new List<string>();
        Application.LogCallback h = (m, s, t) => logs.Add(m);
        Application.logMessageReceived += h;
        // The handler is detached in finally, so an action that throws does not leave it
        // collecting logs for later code.
        try { act(); } finally { Application.logMessageReceived -= h; }
        return logs;
    }

    /// <summary>
    /// Writes a solid red w by h PNG under a fresh GUID name in the temp folder, so repeated calls
    /// never overwrite each other. For example, PngFile(8, 6) yields an 8 by 6 image, which J11
    /// compares with the profile sprite.
    /// </summary>
    static string PngFile(int w, int h)
    {
        var t = new Texture2D(w, h);
        for (int x = 0; x < w; x++) for (int y = 0; y < h; y++) t.SetPixel(x, y, Color.red);
        string path = Path.Combine(Path.GetTempPath(), "menu-test-" + Guid.NewGuid() + ".png");
        File.WriteAllBytes(path, t.EncodeToPNG());
        return path;
    }

    /// <summary>
    /// Opens the sign-up screen, fills all five fields with a fixed password, accepts the terms and
    /// submits, then steps three frames so the registerValidation reply has arrived before the
    /// caller continues.
    /// </summary>
    void SignUp(string user, string email, string first = "Juan", string last = "Pérez")
    {
        Click("BtnCreateAccount");
        var m = Menu;
        m.inputUserSignup.text = user; m.inputEmailSignup.text = email; m.inputPassSignup.text = "clave123";
        m.inputFirstName.text = first; m.inputLastName.text = last;
        // CheckTerms is a toggle, so clicking it unconditionally would untick terms that were
        // already accepted.
        if (!m.checkTerms.isOn) Click("CheckTerms");
        Click("BtnSignUp");
        Host.Step(3);
    }

    [Fact]
    public void J1_BootKeepsTheObjectsAndOpensTheSocket()
    {
        SceneManager.LoadScene(0);
        int first = 0; var opens = new List<bool>();
        NetworkService.Instance.OnFirstServerConnected += () => first++;
        NetworkService.Instance.OnServerConnected += b => opens.Add(b);
        // The test waits for the Menu scene and for the first socket open together, so the checks
        // below do not run before the connection exists.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Menu" && opens.Count == 1));
        // Kept is a function rather than a list so that the objects can be looked up again after
        // the reload and compared by reference.
        Func<Object[]> Kept = () => new Object[] { GameManager.Instance, NetworkService.Instance, LoadingScreen.Instance, SoundManager.Instance, Object.FindObjectOfType<ErrorHandler>() };
        var kept = Kept();
        Assert.All(kept, o => Assert.True(o != null));
        Assert.True(Object.FindObjectOfType<DontDestroyCleaner>() == null);

        SceneManager.LoadScene("Menu");
        GameServer.Close(); Host.Step(2);
        GameServer.Open(); Host.Step(2);
        // The same references after reloading Menu mean the boot objects survived the scene change
        // and were not recreated.
        Assert.Equal(kept, Kept());
        Assert.Equal(1, first);
        // OnFirstServerConnected fires once in total, while OnServerConnected reports every
        // change: open, the closed server, then the reopen give true, false, true.
        Assert.Equal(new[] { true, false, true }, opens);
    }

    [Fact]
    public void J2_LanguageLoadsSwitchesAndTranslatesDropdownOptions()
    {
        Boot();
        Assert.Equal("Iniciar sesión", Label("BtnLoginSession"));
        Click("BtnCreateAccount");
        var languages = GameObject.Find("LanguageDropdown").GetComponent<Dropdown>();
        Assert.Equal(new[] { "Español", "Portugués", "Inglés", "Italiano", "Francés" }, languages.options.Select(o => o.text));

        // Index 2 is the third option, so the folder becomes en-us and the index is stored under
        // LangIndex.
        languages.value = 2;
        Assert.Equal("en-us", LanguageController.GetLangFolder());
        Assert.Equal(2, PlayerPrefs.GetInt("LangIndex"));
        Assert.Equal("Log in", Label("BtnLoginSession"));
        // Turning the screen off and on re-runs its OnEnable logic, which retranslates the option
        // texts into the new language.
        Menu.signUpScreen.SetActive(false); Menu.signUpScreen.SetActive(true);
        Assert.Equal("Spanish", languages.options[0].text);

        var controller = Object.FindObjectOfType<LanguageController>();
        var unknown = new GameObject("lblNoSuchKey").AddComponent<Text>();
        // The controller's texts are replaced with one Text whose object name has no key, to
        // exercise the missing-key path.
        Host.Set(controller, "texts", new[] { unknown });
        var logs = Logs(() => controller.ChangeLanguage(4));
        Assert.Contains(logs, l => l.Contains("lblNoSuchKey doesn't exist") && l.Contains("fr-fr"));
        // A missing key logs the object name and the folder and leaves the text empty.
        Assert.Equal("", unknown.text);

        SceneManager.LoadScene("Menu");
        Host.Step(2);
        // The French choice survives a reload of Menu, because the stored index is applied again
        // when the scene loads.
        Assert.Equal(("fr-fr", "Se connecter"), (LanguageController.GetLangFolder(), Label("BtnLoginSession")));
    }

    [Fact]
    public void J3_LoginFormValidation()
    {
        Boot();
        Click("BtnLoginSession");
        var m = Menu;
        // The button starts disabled because the empty fields fail validation.
        Assert.False(m.btnLogin.interactable);
        m.inputUserLogin.text = "maria";
        m.inputPassLogin.text = "fe2024";
        // A five-character user name is rejected while a six-character password passes, and the
        // indicators show each field separately.
        Assert.False(m.btnLogin.interactable);
        Assert.Equal(("error", "ok"), (Indicator(m.inputUserLogin), Indicator(m.inputPassLogin)));
        m.inputUserLogin.text = "mariap";
        Assert.True(m.btnLogin.interactable);
        Assert.Equal("ok", Indicator(m.inputUserLogin));
    }

    [Fact]
    public void J4_LoginFailsWithTheServersMessageThenSucceeds()
    {
        Boot();
        Click("BtnLoginSession");
        var m = Menu;
        m.inputUserLogin.text = DemoServer.Email;
        m.inputPassLogin.text = "wrong-pass";
        // The button is disabled as soon as the request goes out and is only enabled again once
        // the reply arrives.
        Click("BtnLogin");
        Assert.False(m.btnLogin.interactable);
        Host.Step(3);
        // loggedInFacebook is sent as the string "False", not as a JSON boolean.
        Assert.Equal("{\"email\":\"maria@mailbox.example\",\"password\":\"wrong-pass\",\"loggedInFacebook\":\"False\"}", LastEmit("login").ToString());
        Assert.True(m.popUpLogin.activeSelf);
        // The popup shows the server message in its JSON form, quotes included.
        Assert.Equal("\"Usuario o contraseña incorrectos\"", PopupText(m.popUpLogin));
        Assert.True(m.btnLogin.interactable);

        var loading = new List<bool>();
        // Listens for loading-screen changes, so the test can check that the screen was shown
        // first on the way into the game.
        LoadingScreen.Instance.ScreenStatusChanged += loading.Add;
        m.inputPassLogin.text = DemoServer.Password;
        Click("BtnLogin");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "InGame", 20));
        Assert.Equal("mariapilar", GameManager.Instance.User.nickname);
        // The user and the coin count come from the server's login reply, and SessionActive is
        // stored as 1.
        Assert.Equal(120, GameManager.Instance.User.monedas);
        Assert.Equal(1, PlayerPrefs.GetInt("SessionActive"));
        Assert.True(loading.FirstOrDefault());
    }

    [Fact]
    public void J5_SignUpValidationAndRegisterValidation()
    {
        Boot();
        Click("BtnCreateAccount");
        var m = Menu;
        Assert.False(m.btnSignUp.interactable);
        m.inputUserSignup.text = "juancito"; m.inputEmailSignup.text = "juan@correo.com"; m.inputPassSignup.text = "clave123";
        // Valid fields are not enough, because the terms must also be accepted.
        Assert.False(m.btnSignUp.interactable);
        Click("CheckTerms");
        Assert.True(m.btnSignUp.interactable);

        // Missing first and last names are caught locally: a popup appears and registerValidation
        // is never emitted.
        Click("BtnSignUp");
        Assert.Equal("Completá tu nombre y apellido", PopupText(m.popUpSignup));
        Assert.DoesNotContain(GameServer.Emitted, e => e.ev == "registerValidation");

        m.popUpSignup.SetActive(false);
        // An e-mail that already has an account gets the server's refusal text in the sign-up
        // popup.
        m.inputFirstName.text = "Juan"; m.inputLastName.text = "Pérez"; m.inputEmailSignup.text = DemoServer.Email;
        Click("BtnSignUp");
        Host.Step(3);
        Assert.Equal("\"El e-mail ya está registrado\"", PopupText(m.popUpSignup));

        m.inputEmailSignup.text = "juan@correo.com";
        Click("BtnSignUp");
        Host.Step(3);
        // registerValidation carries only nickname, e-mail and password. The first and last names
        // are held back for the later register call.
        Assert.Equal("{\"nickname\":\"juancito\",\"email\":\"juan@correo.com\",\"password\":\"clave123\"}", LastEmit("registerValidation").ToString());
        // On success the menu leaves sign-up for the profile screen and enables the sign-up button
        // again.
        Assert.True(m.profileScreen.activeSelf);
        Assert.False(m.signUpScreen.activeSelf);
        Assert.True(m.btnSignUp.interactable);
    }

    [Fact]
    public void J6_CreateProfileRegistersAndEntersTheGame()
    {
        Boot();
        SignUp("juancito", "juan@correo.com");
        var m = Menu;
        // The list begins with a "-" placeholder, so index 2 is the country with code BR.
        Assert.Equal(new[] { "-", "Argentina", "Brasil", "Chile" }, m.countryList.options.Take(4).Select(o => o.text));
        m.countryList.value = 2;
        Assert.Equal("BR", m.selectedCountry);
        m.city.text = "Recife";
        Click("BtnProfile");
        Click("BtnNext");
        // One step forward and two back leave the character one step behind its start, which the
        // expected tipo of cz_m_52 shows has wrapped around.
        Click("BtnPrevious"); Click("BtnPrevious");
        m._inputPromotionCode.text = "takeme";
        Assert.Equal("Código válido", m._inputResultText.text);

        Click("BtnConfirmCharacter");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "InGame", 20));
        var sent = LastEmit("register");
        foreach (var f in new[] { "guest", "imagenPerfil", "dispositivoId", "lenguaje", "firstName", "lastName", "nickname", "email", "password",
                 "pais", "region", "ciudad", "diocesis", "parroquia", "numeroTelefono", "acercaDeMi", "tipo" })
            Assert.NotNull(sent[f]);
        // lenguaje holds the displayed option text rather than the folder code, and guest is
        // serialized as the JSON literal false.
        Assert.Equal(("BR", "Recife", "cz_m_52", "Español", "false"), (sent["pais"].str, sent["ciudad"].str, sent["tipo"].str, sent["lenguaje"].str, sent["guest"].ToString()));
        var picture = new Texture2D(2, 2);
        // imagenPerfil is base64 PNG data, scaled to 60 by 60 pixels before it is sent.
        Assert.True(picture.LoadImage(Convert.FromBase64String(sent["imagenPerfil"].str)));
        Assert.Equal((60, 60), (picture.width, picture.height));
        var user = GameManager.Instance.User;
        // A new account gets 60 coins, where the login account in J4 has 120 from its server
        // reply.
        Assert.Equal((60, "BR", "juancito"), (user.monedas, user.extraData1.pais, user.nickname));
        Assert.Equal(1, PlayerPrefs.GetInt("SessionActive"));
    }

    [Fact]
    public void J7_GuestPlayOpensTheProfileAndRegistersAGuest()
    {
        Boot();
        // Guest play sets guessPlayer and goes straight to the profile screen, skipping sign-up.
        Click("BtnUnregisteredPlayer");
        Assert.True(GameManager.Instance.guessPlayer);
        Assert.True(Menu.profileScreen.activeSelf);
        Click("BtnProfile");
        Click("BtnConfirmCharacter");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "InGame", 20));
        Assert.Equal("true", LastEmit("register")["guest"].ToString());
        Assert.True(GameManager.Instance.User.guest);
        // Guests register with guest set to true, and SessionActive is never written, so no
        // session is restored on the next start.
        Assert.False(PlayerPrefs.HasKey("SessionActive"));
    }

    [Fact]
    public void J8_FacebookLoginCancelledFailedAndSucceeded()
    {
        Boot();
        // With no profile set, the Facebook login ends as cancelled: the result is logged and
        // nothing is sent to the server.
        var logs = Logs(() => { Click("BtnFacebook"); Host.Step(3); });
        Assert.Contains(logs, l => l.Contains("El usuario canceló:True"));
        Assert.DoesNotContain(GameServer.Emitted, e => e.ev == "login");

        var picture = new Texture2D(16, 16);
        FB.SetProfile("Juan Pérez", "juan@correo.com", picture);
        Click("BtnFacebook");
        var m = Menu;
        Assert.True(Host.RunUntil(() => m.signUpScreen.activeSelf, 20));
        // A Facebook login sends the e-mail and loggedInFacebook "True" without a password.
        Assert.Equal("{\"email\":\"juan@correo.com\",\"loggedInFacebook\":\"True\"}", LastEmit("login").ToString());
        // The server does not know this e-mail, so the menu opens sign-up prefilled with it. The
        // profile name becomes the nickname, and the Facebook picture becomes the profile sprite
        // itself, not a copy.
        Assert.Equal(("juan@correo.com", "Juan Pérez"), (m.inputEmailSignup.text, m.inputUserSignup.text));
        Assert.Same(picture, m.profileImg.sprite.texture);

        FB.SetProfile("María Pilar", DemoServer.Email, picture);
        // A profile whose e-mail the server knows logs straight into the game and keeps the
        // picture in FacebookController.texture.
        Click("BtnFacebook");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "InGame", 20));
        Assert.Equal("mariapilar", GameManager.Instance.User.nickname);
        Assert.Same(picture, FacebookController.texture);
    }

    [Fact]
    public void J9_PasswordRecovery()
    {
        Boot();
        Click("BtnLoginSession");
        Click("BtnForgotPassword");
        var m = Menu;
        var input = GameObject.Find("InputEmailRecover").GetComponent<InputField>();
        var button = GameObject.Find("BtnRecoverPass").GetComponent<Button>();
        Assert.False(button.interactable);
        input.text = "maria@";
        Assert.False(button.interactable);
        // Button.onClick.Invoke ignores interactable, so this reaches the handler's own validation
        // despite the disabled button.
        button.onClick.Invoke();
        Assert.Equal("Ingresá un e-mail válido", PopupText(m.popUpRecoverPassword));

        input.text = DemoServer.Email;
        Assert.True(button.interactable);
        Click("BtnRecoverPass");
        Host.Step(3);
        // rememberPassword carries only the e-mail.
        Assert.Equal("{\"email\":\"maria@mailbox.example\"}", LastEmit("rememberPassword").ToString());
        Assert.Equal("Te enviamos un e-mail para recuperar tu contraseña", PopupText(m.popUpRecoverPassword));
    }

    [Fact]
    public void J10_SessionButtonsLogOutAndPasswordVisibility()
    {
        Boot();
        Assert.Equal((true, true, true, true, false, false), (Shown("BtnLoginSession"), Shown("BtnCreateAccount"),
            Shown("BtnUnregisteredPlayer"), Shown("BtnFacebook"), Shown("BtnPlay"), Shown("BtnLogOut")));

        // Setting SessionActive before the reload makes the menu show the play and log-out buttons
        // in place of the four entry buttons.
        PlayerPrefs.SetInt("SessionActive", 1);
        var stored = new[] { "email", "password", "masterVolumeKey", "SFXVolumeKey", "musicVolumeKey", "MusicTurnOffOn" };
        foreach (var k in stored) PlayerPrefs.SetString(k, "x");
        SceneManager.LoadScene("Menu");
        Host.Step(2);
        Assert.Equal((false, false, false, false, true, true), (Shown("BtnLoginSession"), Shown("BtnCreateAccount"),
            Shown("BtnUnregisteredPlayer"), Shown("BtnFacebook"), Shown("BtnPlay"), Shown("BtnLogOut")));

        Click("BtnLogOut");
        Assert.Equal(0, PlayerPrefs.GetInt("SessionActive"));
        // Logging out sets SessionActive to 0 and deletes the stored credentials along with the
        // volume and music settings.
        Assert.DoesNotContain(stored, PlayerPrefs.HasKey);
        Assert.True(Shown("BtnLoginSession") && !Shown("BtnLogOut"));

        Click("BtnLoginSession");
        // Transform.Find also reaches inactive children, so the show-password button is found
        // through its screen rather than by a global name lookup.
        var show = Menu.logInScreen.transform.Find("BtnShowPassword").gameObject;
        EventSystem.Click(show);
        Assert.Equal(InputField.InputType.Standard, Menu.inputPassLogin.inputType);
        EventSystem.Click(show);
        Assert.Equal(InputField.InputType.Password, Menu.inputPassLogin.inputType);
    }

    [Fact]
    public void J11_ProfilePictureFromTheGalleryAndKakerasPicker()
    {
        Boot();
        string file = PngFile(8, 6);
        Click("BtnUnregisteredPlayer");
        // The gallery picker is set to return the generated file, and its 8 by 6 size is then
        // expected on the profile sprite.
        AndroidPicker.ChosenImage = file;
        Click("BtnPickImage");
        Host.Step(2);
        Assert.True(Menu.picker.isImagePick);
        Assert.Equal((8, 6), (Menu.profileImg.sprite.texture.width, Menu.profileImg.sprite.texture.height));
        // Picking an image on the profile screen only changes the local sprite and sends no
        // updateProfileImage event.
        Assert.DoesNotContain(GameServer.Emitted, e => e.ev == "updateProfileImage");

        var kakera = GameObject.Find("Unimgpicker").GetComponent<Unimgpicker>();
        string done = null, failed = null;
        kakera.Completed += p => done = p;
        kakera.Failed += msg => failed = msg;
        AndroidJavaClass.ChosenImage = file;
        kakera.Show("Foto", "kakera.png", 512);
        Host.Step(2);
        // Unimgpicker reports the image copied under persistentDataPath with the requested file
        // name.
        Assert.Equal(Path.Combine(Application.persistentDataPath, "kakera.png"), done);
        Assert.True(File.Exists(done));
        // With no image chosen, Show reports failure through Failed instead of Completed.
        AndroidJavaClass.ChosenImage = null;
        kakera.Show("Foto", "kakera.png", 512);
        Host.Step(2);
        Assert.Equal("Failed to pick the image", failed);
    }

    [Theory]
    [InlineData("ana@mail.com", true)]
    [InlineData("ana@mail", false)]
    [InlineData("ana mail@x.com", false)]
    [InlineData("@mail.com", false)]
    [InlineData("", false)]
    [InlineData(null, false)]
    public void InputValidator_EmailPattern(string email, bool valid) => Assert.Equal(valid, InputValidator.ValidateEmailRegex(email));

    [Theory]
    [InlineData("abcde", "clave1", false, true)]
    [InlineData("abcdef", "clave1", true, true)]
    [InlineData("abcdef", "clav1", true, false)]
    [InlineData("abcdef", "cla ve1", true, false)]
    public void LoginValidator_Limits(string user, string pass, bool userOk, bool passOk)
    {
        Boot();
        Click("BtnLoginSession");
        Menu.inputUserLogin.text = user;
        Menu.inputPassLogin.text = pass;
        Assert.Equal((userOk ? "ok" : "error", passOk ? "ok" : "error"), (Indicator(Menu.inputUserLogin), Indicator(Menu.inputPassLogin)));
        Assert.Equal(userOk && passOk, Menu.btnLogin.interactable);
    }

    [Theory]
    [InlineData("juanci", "j@c.com", "clave1", true, true)]
    [InlineData("juanc", "j@c.com", "clave1", true, false)]
    [InlineData("juanci", "j@c", "clave1", true, false)]
    [InlineData("juanci", "j@c.com", "clave", true, false)]
    [InlineData("juanci", "j@c.com", "clave1", false, false)]
    public void SignupValidator_Limits(string user, string email, string pass, bool terms, bool enabled)
    {
        Boot();
        Click("BtnCreateAccount");
        var m = Menu;
        if (terms) Click("CheckTerms");
        m.inputUserSignup.text = user; m.inputEmailSignup.text = email; m.inputPassSignup.text = pass;
        Assert.Equal(enabled, m.btnSignUp.interactable);
    }

    [Theory]
    [InlineData("CIEC01", true)]
    [InlineData("takeme", true)]
    [InlineData("Promo3", true)]
    [InlineData("LARED1", true)]
    [InlineData("PROMO4", false)]
    public void PromotionCodes(string code, bool valid)
    {
        Boot();
        Click("BtnUnregisteredPlayer");
        Click("BtnProfile");
        Menu._inputPromotionCode.text = code;
        Assert.Equal(valid, GameManager.Instance.correctPromotionCode);
        Assert.Equal(valid ? "Código válido" : "Código inválido", Menu._inputResultText.text);
        Assert.True(Menu._inputResultText.gameObject.activeSelf);
        Menu._inputPromotionCode.text = "";
        Assert.False(Menu._inputResultText.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(true, -1, "cz_m_52")]
    [InlineData(true, 3, "cz_m_50")]
    [InlineData(false, -1, "cz_f_55")]
    [InlineData(false, 3, "cz_f_53")]
    public void CharacterTexturesCycleAtBothEnds(bool male, int steps, string texture)
    {
        Boot();
        Click("BtnUnregisteredPlayer");
        Click("BtnProfile");
        Click(male ? "BtnMale" : "BtnFemale");
        for (int i = 0; i < Math.Abs(steps); i++) Click(steps < 0 ? "BtnPrevious" : "BtnNext");
        var model = male ? Menu.male : Menu.female;
        Assert.Equal(texture, model.GetComponent<SkinnedMeshRenderer>().material.mainTexture.name);
    }

    [Theory]
    [InlineData(SystemLanguage.Spanish, "Brasil")]
    [InlineData(SystemLanguage.English, "Brazil")]
    [InlineData(SystemLanguage.Italian, "Brasile")]
    [InlineData(SystemLanguage.French, "Brésil")]
    [InlineData(SystemLanguage.German, "Brasil")]
    public void CountryNamesFollowTheSystemLanguage(SystemLanguage language, string brazil)
    {
        var before = Application.systemLanguage;
        // The system language is restored in finally, so a failing assertion does not leak the
        // language into later tests.
        Application.systemLanguage = language;
        try
        {
            Boot();
            Assert.Equal(brazil, GameManager.GetCountryName("BR"));
            Assert.Equal(brazil, Menu.countryList.options[2].text);
            // Unknown and null codes both yield an empty name rather than throwing.
            Assert.Equal("", GameManager.GetCountryName("ZZ"));
            Assert.Equal("", GameManager.GetCountryName(null));
            Assert.Equal("BR", GameManager.GetCountryFlag("BR").name);
        }
        finally { Application.systemLanguage = before; }
    }

    [Theory]
    [InlineData("", "Ingresá un e-mail válido", false)]
    [InlineData("nadie", "Ingresá un e-mail válido", false)]
    [InlineData("nadie@correo.com", "No pudimos recuperar tu contraseña", true)]
    public void PasswordRecoveryErrorPaths(string email, string text, bool emitted)
    {
        Boot();
        Click("BtnLoginSession");
        Click("BtnForgotPassword");
        GameObject.Find("InputEmailRecover").GetComponent<InputField>().text = email;
        GameObject.Find("BtnRecoverPass").GetComponent<Button>().onClick.Invoke();
        Host.Step(3);
        Assert.Equal(text, PopupText(Menu.popUpRecoverPassword));
        Assert.Equal(emitted, GameServer.Emitted.Any(e => e.ev == "rememberPassword"));
    }

    [Fact]
    public void LoginUsesStoredCredentialsFirst()
    {
        Boot();
        PlayerPrefs.SetString("email", DemoServer.Email);
        PlayerPrefs.SetString("password", DemoServer.Password);
        Click("BtnLoginSession");
        // Stored e-mail and password take precedence over the typed user name, so the login emit
        // carries the stored e-mail.
        Menu.inputUserLogin.text = "otro-usuario";
        Menu.btnLogin.onClick.Invoke();
        Host.Step(2);
        Assert.Equal(DemoServer.Email, LastEmit("login")["email"].str);
    }

    [Fact]
    public void CreateProfileFailureShowsTheServersMessage()
    {
        Boot();
        // Replaces the register reply with a failure before the flow starts, so the profile step
        // gets the error.
        GameServer.Answer("register", d => new JSONObject("{\"success\":false,\"message\":\"Servidor ocupado\"}"));
        SignUp("juancito", "juan@correo.com");
        Click("BtnProfile");
        Click("BtnConfirmCharacter");
        Host.Step(3);
        // A failed register keeps the player in Menu, shows the server message in the profile
        // popup and re-enables both buttons so the player can retry.
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(Menu.popUpProfile.activeSelf);
        Assert.Equal("\"Servidor ocupado\"", PopupText(Menu.popUpProfile));
        Assert.True(Menu.btnConfirmCharacter.interactable);
        Assert.True(Menu.btnProfile.interactable);
    }
}
