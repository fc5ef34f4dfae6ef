/*
 * Exercises the remaining screens: the donations store, profile and account editing, other
 * players' profiles, settings, the tutorial, quick tips, the back-key screen stack, error logging,
 * the device check, the FPS display and several small components. Each test instance collects
 * Unity log messages into logs from construction until Dispose. Dispose also restores
 * Application.version and dataPath, which some tests overwrite. F reads named fields through
 * Host.Get, and Sent filters GameServer.Emitted by event name, so assertions combine UI state,
 * recorded emits and log lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity.Example;
using NorviRen.FollowDORLATRA;
using Networking.Interfaces;
using SocketIO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RestTests : GameTest, IDisposable
{
    /// <summary>
    /// Each entry is "LogType: message" with the stack trace dropped. Assertions match on that
    /// shape, for example "Warning: -&gt;PING: ...".
    /// </summary>
    readonly List<string> logs = new List<string>();
    /// <summary>
    /// Captured at construction so Dispose can put back whatever a test changes.
    /// </summary>
    readonly string version = Application.version, dataPath = Host.Get<string>(typeof(Application), "dataPath");

    /// <summary>
    /// xUnit creates a new class instance per test, so every test starts with an empty log list and
    /// its own subscription.
    /// </summary>
    public RestTests() => Application.logMessageReceived += Keep;

    public void Dispose()
    {
        // The log event is static. Without this unsubscribe, handlers from finished tests would
        // keep collecting messages.
        Application.logMessageReceived -= Keep;
        Application.version = version;
        Host.Set(typeof(Application), "dataPath", dataPath);
    }

    void Keep(string c, string s, LogType t) => logs.Add(t + ": " + c);

    static T F<T>(object o, string field) => Host.Get<T>(o, field);
    /// <summary>
    /// Unlike the helper in the places tests, this click does not step the host. Callers step or
    /// wait themselves.
    /// </summary>
    static void Click(Component c) => EventSystem.Click(c.gameObject);
    static GameObject Child(GameObject go, string path) => go.transform.Find(path).gameObject;
    static List<JSONObject> Sent(string ev) => GameServer.Emitted.Where(e => e.ev == ev).Select(e => e.data).ToList();

    [Fact]
    public void J33_Donations_RowsUnpaidStoreCompletedPurchaseCreditsCoinsAndDenariusPopup()
    {
        // With no store controller, the donate click fails with OnPurchaseFailed and nothing is
        // sent to the server.
        Host.Set(typeof(Purchaser), "m_StoreController", null);
        EnterGame();
        Game.StoreButton.onClick.Invoke();
        Host.Step(2);
        var rows = Child(Game.DonationsPanel, "Rows").transform;
        Assert.Equal(2, rows.childCount);
        var row = rows.GetChild(1).GetComponent<DonationUI>();
        // Fields of the second row are read by name: id, amount, labels and price.
        Assert.Equal(new[] { "denarios_500", "500 denarios", "Obtené", "Diploma de donante", "3.99" },
            new[] { "id", "denariosCant", "lblObtain", "lblDiploma", "price" }.Select(f => F<Text>(row, f).text));

        Click(F<Button>(row, "btnDonate"));
        Host.Step(2);
        Assert.Contains(logs, l => l.Contains("OnPurchaseFailed: FAIL. Product: 'denarios_500'"));
        Assert.Empty(Sent("donateItem"));

        // The coin count is taken before the purchase so the credit can be checked as exactly
        // +100.
        uint coins = Game.LocalPlayer.localPlayerData.Coins;
        // Completing a purchase returns Pending. The coins arrive later, so the test waits up to
        // 50 steps for them.
        Assert.Equal(PurchaseProcessingResult.Pending, StoreStandIn.CompletePurchase("denarios_100"));
        Assert.True(Host.RunUntil(() => Game.LocalPlayer.localPlayerData.Coins == coins + 100, 50));
        var sent = Sent("donateItem").Single();
        Assert.Equal("denarios_100", sent["marketId"].str);
        // The receipt sent with donateItem is the product's transaction id. Once the credit lands,
        // no purchase is left pending.
        Assert.Equal(StoreStandIn.Current.products.WithID("denarios_100").transactionID, sent["receipt"].str);
        Assert.Empty(StoreStandIn.Current.Pending);

        // The first argument picks the panel: false shows the info panel with the count, true
        // shows the alert panel and hides the info panel.
        Game.Donations.OpenDenariusPopUp(false, 7);
        Assert.True(Game.DenariusPopup.gameObject.activeSelf);
        Assert.True(F<GameObject>(Game.DenariusPopup, "_infoPanel").activeSelf);
        Assert.False(F<GameObject>(Game.DenariusPopup, "_alertPanel").activeSelf);
        Assert.Equal("7", F<Text>(Game.DenariusPopup, "_denariusCount").text);
        Game.Donations.OpenDenariusPopUp(true, 3);
        Assert.True(F<GameObject>(Game.DenariusPopup, "_alertPanel").activeSelf);
        Assert.False(F<GameObject>(Game.DenariusPopup, "_infoPanel").activeSelf);
    }

    [Fact]
    public void J34_Profile_EditAccountEmitsUpdateAccountUpdatesUserAndProfileAndClosesAfterPopup()
    {
        EnterGame();
        Game.ProfileButton.onClick.Invoke();
        Host.Step();
        var p = Game.Profile;
        // Shared checks for the profile screen. The test runs them again after the edit, so the
        // nickname is the only expected change.
        void AssertProfile(string nickname)
        {
            Assert.Equal(new[] { nickname, "María", "Pilar", DemoServer.Email, "1500", "0" },
                new[] { "_textName", "_firstName", "_lastName", "_email", "_score", "_coins" }.Select(f => F<Text>(p, f).text));
            Assert.StartsWith("Argentina", F<Text>(p, "_address").text);
            Assert.EndsWith("(Córdoba)", F<Text>(p, "_address").text);
            Assert.True(F<Image>(p, "_countryFlag").gameObject.activeSelf);
            Assert.Equal(90f, F<Slider>(p, "_healthSlider").value);
            Assert.Equal(70f, F<Slider>(p, "_waterSlider").value);
        }
        AssertProfile("mariapilar");
        var edit = Game.EditAccount;
        // The edit panel opens pre-filled from the account, and Save starts enabled.
        Click(Child(Game.ProfilePanel, "BtnEditAccount").GetComponent<Button>());
        var panel = Child(edit.gameObject, "EditPanel");
        Assert.True(panel.activeSelf);
        Assert.Equal("mariapilar", F<InputField>(edit, "nickname").text);
        Assert.Equal("Pilar", F<InputField>(edit, "lastname").text);
        var save = F<Button>(edit, "btnSave");
        Assert.True(save.interactable);

        F<InputField>(edit, "nickname").text = "mariadelpilar";
        Click(save);
        var popup = F<GameObject>(edit, "popUpAlert");
        // The alert popup appears only after the server round trip, so the test waits up to 20
        // steps.
        Assert.True(Host.RunUntil(() => popup.activeSelf, 20));
        var sent = Sent("updateAccount").Single();
        // The fallback to ToString covers fields sent as non-string JSON, such as a numeric
        // playerId.
        Assert.Equal(new[] { "7", "mariadelpilar", "fe2024", "María", "Pilar" },
            new[] { "playerId", "nickname", "password", "firstName", "lastName" }.Select(f => sent[f].str ?? sent[f].ToString()));
        Assert.Equal("Cuenta actualizada con exito!", F<Text>(edit, "messageAlert").text);
        Assert.Equal("mariadelpilar", GameManager.Instance.User.nickname);
        // The demo server's stored account must change as well as the in-memory user.
        Assert.Equal("mariadelpilar", (string)DemoServer.Accounts[DemoServer.Email]["nickname"]);

        AssertProfile("mariadelpilar");

        // OK does not close the edit panel at once. It is still open right after the click and
        // gone three steps later.
        Click(Child(popup, "BtnOk").GetComponent<Button>());
        Assert.True(panel.activeSelf);
        Host.Step(3);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void J35_OnlineProfile_TappedAvatarGetsJugadoresAndShowsPopupAndProfile()
    {
        // Set before entering the game, so the later tap on the avatar is not treated as landing
        // on UI.
        EventSystem.PointerOverUI = false;
        EnterGame();
        var lucia = DemoServer.OnlinePlayers[1];
        HumanPlayer avatar = null;
        // The avatar of the chosen online player is found by data ID, skipping the local player.
        // The null-conditional covers players whose data has not arrived yet.
        Assert.True(Host.RunUntil(() => (avatar = Object.FindObjectsOfType<HumanPlayer>().FirstOrDefault(h => !(h is LocalPlayer) && h.humanPlayerData?.ID == lucia.id)) != null, 50));
        var content = Child(Game.AvatarPopup.gameObject, "Content");
        Assert.False(content.activeSelf);
        Host.Tap(avatar.gameObject);
        Assert.True(Host.RunUntil(() => content.activeSelf, 20));
        Assert.Equal(lucia.nickname, F<Text>(Game.AvatarPopup, "typeName").text);
        // The raw JSON of the other player is logged, and it is expected to start with that
        // player's id.
        Assert.Contains(logs, l => l.Contains("Json other player = {\"id\":" + lucia.id));
        var o = Game.OnlineProfile;
        Assert.Equal(new[] { lucia.nickname, "Uruguay", "Peregrino", "300" },
            new[] { "_textName", "_country", "_about", "_score" }.Select(f => F<Text>(o, f).text));
        Click(F<Button>(Game.AvatarPopup, "exitBtn"));
        Assert.False(content.activeSelf);
    }

    [Fact]
    public void J36_Settings_ShowAndChangeSoundManagerValuesKeptInPrefsAndOpenConsole()
    {
        EnterGame();
        // Set before the settings open, so the music slider must read its value from SoundManager.
        SoundManager.Instance.MusicVolume = 0.4f;
        Game.SettingsButton.onClick.Invoke();
        Host.Step();
        var s = Game.Settings;
        Assert.True(F<Toggle>(s, "music").isOn);
        Assert.Equal(0.4f, F<Slider>(s, "sliderMusicVolume").value);
        Assert.Equal(1f, F<Slider>(s, "sliderMasterVolume").value);

        // SFX volume is checked in both SoundManager and PlayerPrefs. Master volume and the music
        // toggle are checked through their stored keys and SoundOffOn.
        F<Slider>(s, "sliderSfxVolume").value = 0.25f;
        F<Slider>(s, "sliderMasterVolume").value = 0.5f;
        Click(F<Toggle>(s, "music"));
        Assert.Equal(0.25f, SoundManager.Instance.SfxVolume);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("SFXVolumeKey"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("masterVolumeKey"));
        Assert.False(SoundManager.Instance.SoundOffOn);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicTurnOffOn"));

        Assert.False(Game.Console.visible);
        Click(F<Button>(s, "_openConsole"));
        Assert.True(Game.Console.visible);
    }

    /// <summary>
    /// Horizontal offset of the slide container. The assertions expect 1080 units per slide, so
    /// slide n sits at -1080·n.
    /// </summary>
    static float SlideX => Game.Tutorial.transform.Find("TutorialPanel/Container").GetComponent<RectTransform>().anchoredPosition.x;

    /// <summary>
    /// After the click, waits up to 50 steps for the button to become interactable again, plus one
    /// step, so the slide movement has finished before SlideX is read.
    /// </summary>
    static void Press(Button b) { Click(b); Host.RunUntil(() => b.interactable, 50); Host.Step(); }

    [Fact]
    public void J37_TutorialSlides_NextBackSkipAndReopenFromEscapePopup()
    {
        EnterGame();
        var t = Game.Tutorial;
        var panel = F<GameObject>(t, "tutorialPanel");
        Assert.True(panel.activeSelf);
        Press(F<Button>(t, "_nextButton"));
        // The last argument is decimal places, so the position must match to one decimal.
        Assert.Equal(-1080f, SlideX, 1);
        Press(F<Button>(t, "_nextButton"));
        Assert.Equal(-2160f, SlideX, 1);
        Press(F<Button>(t, "_backButton"));
        Assert.Equal(-1080f, SlideX, 1);
        Click(F<Button>(t, "_skipButton"));
        Assert.False(panel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialDone"));

        // Escape opens the escape popup. Its tutorial button reopens the tutorial at the first
        // slide and hides the quit popup.
        Input.SetKeyDown(KeyCode.Escape);
        Host.Step();
        Click(F<Button>(Game.Escape, "_openTutorial"));
        Assert.True(panel.activeSelf);
        Assert.False(Game.QuitPopup.activeSelf);
        Assert.Equal(0f, SlideX, 1);
    }

    [Fact]
    public void Rule_TutorialFirstSlideBackStaysLastSlideNextFinishesAndDoneStaysHidden()
    {
        EnterGame();
        var t = Game.Tutorial;
        var panel = F<GameObject>(t, "tutorialPanel");
        // Back on the first slide leaves the container at 0.
        Press(F<Button>(t, "_backButton"));
        Assert.Equal(0f, SlideX, 1);
        Press(F<Button>(t, "_nextButton"));
        Press(F<Button>(t, "_nextButton"));
        Assert.True(panel.activeSelf);
        // Next on the last slide finishes the tutorial: the panel hides, the container stays at
        // the last slide and tutorialDone is stored as 1.
        Press(F<Button>(t, "_nextButton"));
        Assert.Equal(-2160f, SlideX, 1);
        Assert.False(panel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialDone"));

        // After a scene reload the stored flag keeps the tutorial hidden.
        SceneManager.LoadScene("InGame");
        Host.Step(2);
        Assert.False(F<GameObject>(Game.Tutorial, "tutorialPanel").activeSelf);
    }

    [Fact]
    public void J38_QuickTips_TipZeroPlacedThenNextPreviousWaitForAnimatorAndSkipStores()
    {
        EnterGame();
        var q = Game.QuickTips;
        var view = F<QuickHelpView>(q, "_helpViewAlert");
        var text = F<Text>(view, "messageText");
        var arrow = q._arrow.GetComponent<RectTransform>();
        var anim = view.GetComponent<Animator>();
        Assert.True(F<GameObject>(q, "QuickHelpPanel").activeSelf);
        Assert.Equal("Caminá por el mapa para encontrar objetos", text.text);
        // Tip 0 places the message view and its arrow at fixed positions. The arrow is anchored at
        // the bottom (anchorMin.y 0) and the animator is opened.
        Assert.Equal(new Vector2(0, 300), view.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(new Vector2(45, 250), arrow.anchoredPosition);
        Assert.Equal(0f, arrow.anchorMin.y);
        Assert.True(anim.GetBool("Open"));
        // Previous on the first tip leaves the text unchanged.
        Click(F<Button>(q, "_previousButton"));
        Host.Step();
        Assert.Equal("Caminá por el mapa para encontrar objetos", text.text);

        var next = F<Button>(q, "_nextButton");
        Click(next);
        Host.Step(3);
        // Next disables itself and sets Close. The text changes only after the animator reaches
        // CloseMessagePopUp.
        Assert.False(next.interactable);
        Assert.True(anim.GetBool("Close"));
        Assert.Equal("Caminá por el mapa para encontrar objetos", text.text);
        anim.SetCurrentState("CloseMessagePopUp");
        Host.Step(2);
        Assert.Equal("Tocá una carta para responder su trivia", text.text);
        // The second tip anchors the arrow at the top and turns it 90° about z. Only the z
        // component of the rotation is compared, to 4 places.
        Assert.Equal(1f, arrow.anchorMin.y);
        Assert.Equal(Quaternion.Euler(0, 0, 90).z, arrow.localRotation.z, 4);
        Assert.False(next.interactable);
        // Next becomes interactable again only once the animator reaches showMessagePopUp.
        anim.SetCurrentState("showMessagePopUp");
        Host.Step(2);
        Assert.True(next.interactable);

        Click(F<Button>(q, "_previousButton"));
        anim.SetCurrentState("CloseMessagePopUp");
        Host.Step(2);
        Assert.Equal("Caminá por el mapa para encontrar objetos", text.text);

        // Skip hides the panel and stores helpMessages as 1.
        Click(F<Button>(q, "_skipButton"));
        Assert.False(F<GameObject>(q, "QuickHelpPanel").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("helpMessages"));
    }

    /// <summary>
    /// Counts OnSceneChange calls on a static counter, which the test resets before use.
    /// </summary>
    class CleanSpy : MonoBehaviour, ICleanable
    {
        public static int Calls;
        public void OnSceneChange() => Calls++;
    }

    [Fact]
    public void J39_BackKey_QuitPopupScreenStackQuitEmitsOutGameBackToMenuCleans()
    {
        EnterGame();
        Assert.False(Game.QuitPopup.activeSelf);
        Input.SetKeyDown(KeyCode.Escape);
        Host.Step();
        Assert.True(Game.QuitPopup.activeSelf);

        // Screens opened on top of the quit popup close in reverse order: settings first, leaving
        // profile open.
        Game.ProfileButton.onClick.Invoke();
        Game.SettingsButton.onClick.Invoke();
        Assert.True(Game.ProfilePanel.activeSelf && Game.SettingsPanel.activeSelf);
        Click(Child(Game.SettingsPanel, "BtnClose").GetComponent<Button>());
        Assert.False(Game.SettingsPanel.activeSelf);
        Assert.True(Game.ProfilePanel.activeSelf);
        Click(Child(Game.ProfilePanel, "BtnClose").GetComponent<Button>());
        Assert.False(Game.ProfilePanel.activeSelf);

        Click(Child(Game.QuitPopup, "BtnQuit").GetComponent<Button>());
        Host.Step(2);
        // The id is read with ToString because it may not be a JSON string.
        Assert.Equal("7", Sent("outGame").Last()["id"].ToString());
        Assert.True(Host.QuitRequested);

        CleanSpy.Calls = 0;
        // Attached to the data container, so returning to the menu is expected to call it exactly
        // once.
        Game.DataContainer.AddComponent<CleanSpy>();
        Click(Child(Game.QuitPopup, "BtnMenu").GetComponent<Button>());
        Host.Step(2);
        Assert.Equal(1, CleanSpy.Calls);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Rule_ScreenStackBaseIsNeverClosed()
    {
        EnterGame();
        Input.SetKeyDown(KeyCode.Escape);
        Host.Step();
        // The quit popup is the base of the stack. Closing it is ignored both alone and after
        // another screen was pushed and closed.
        Game.Escape.CloseWindow(Game.QuitPopup);
        Assert.True(Game.QuitPopup.activeSelf);
        Game.Escape.AddCurrentScreen(Game.ProfilePanel);
        Game.Escape.CloseWindow(Game.ProfilePanel);
        Game.Escape.CloseWindow(Game.QuitPopup);
        Assert.True(Game.QuitPopup.activeSelf);
        Assert.False(Game.ProfilePanel.activeSelf);
    }

    [Fact]
    public void J40_ErrorLog_FileHeaderLinesMailedAndReportCanvasOpens()
    {
        // A directory per process keeps concurrent test runs from sharing one log file.
        string dir = Path.Combine(Path.GetTempPath(), "rest-j40-" + Environment.ProcessId);
        Application.persistentDataPath = dir;
        // The data path is set before Boot, so the log file is expected under dir/Logs.
        Boot();
        string file = Path.Combine(dir, "Logs", "error_log.txt");
        Debug.Log("hola desde el test");
        // Counted after the plain log and before the error, so the +1 below is the mail caused by
        // LogError.
        int sent = ReportsMailServer.Received.Count;
        Debug.LogError("algo se rompió");
        string log = File.ReadAllText(file);
        // The first line of the file is a header containing the device model.
        Assert.Contains(SystemInfo.deviceModel, log.Split('\n')[0]);
        Assert.Contains("===================== LOG START =====================", log);
        Assert.Contains(" hola desde el test", log);
        Assert.Contains("Error Message: algo se rompió", log);
        Assert.DoesNotContain(logs, l => l.StartsWith("Warning: Couldn't send log file by mail"));
        Assert.Equal(sent + 1, ReportsMailServer.Received.Count);
        var (from, to, raw) = ReportsMailServer.Received.Last();
        Assert.Equal("reports@norviren.example", from);
        Assert.Equal(new[] { "developer@mailbox.example" }, to);
        // The raw message is parsed with MimeKit to check the subject and decode the attached log
        // file.
        var mail = MimeKit.MimeMessage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(raw)));
        Assert.Equal("ErrorLog from " + SystemInfo.deviceUniqueIdentifier, mail.Subject);
        var attached = new MemoryStream();
        mail.Attachments.OfType<MimeKit.MimePart>().Single(a => a.FileName == "error_log.txt").Content.DecodeTo(attached);
        Assert.Contains("Error Message: algo se rompió", System.Text.Encoding.UTF8.GetString(attached.ToArray()));
        // The mail leaves the log file closed: nothing else holds it open.
        File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();

        var canvas = F<GameObject>(Object.FindObjectOfType<ErrorHandler>(), "reportCanvas");
        // With five touches held, the report canvas is still closed after 5 s and open after 9 s.
        Input.SetTouchCount(5);
        Host.StepSeconds(5);
        Assert.False(canvas.activeSelf);
        Host.StepSeconds(4);
        Assert.True(canvas.activeSelf);
        canvas.SetActive(false);
        Input.SetTouchCount(0);
        Host.Step();
        // Releasing keypad 3 also opens the canvas.
        Input.SetKeyUp(KeyCode.Keypad3);
        Host.Step();
        Assert.True(canvas.activeSelf);
    }

    [Fact]
    public void J41_DeviceCheck_FirstRunMarksSensorsStoresQualityAndShowsPanel()
    {
        // The gyro is disabled before entering, so the check marks it off and the compass on.
        // Neither the deviceTested flag nor the panel exists until the check finishes, which may
        // take up to 500 steps.
        Input.gyro.enabled = false;
        EnterGame();
        var c = Game.SystemCheck;
        var panel = F<GameObject>(c, "panelBackground");
        Assert.Equal("off", F<Image>(c, "gyro").sprite.name);
        Assert.Equal("on", F<Image>(c, "compass").sprite.name);
        Assert.False(Input.compass.enabled);
        Assert.False(PlayerPrefs.HasKey("deviceTested"));
        Assert.True(Host.RunUntil(() => panel.activeSelf, 500));
        Assert.Equal("on", F<Image>(c, "maxQuality").sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("deviceTested"));
        var problems = F<Text>(c, "problemsDescription");
        // The problems text starts with the missing-gyroscope message and is shown.
        Assert.StartsWith("Tu telefono no cuenta con giroscopio", problems.text);
        Assert.True(problems.gameObject.activeSelf);
        Click(Child(panel, "BtnOk").GetComponent<Button>());
        Assert.False(c.gameObject.activeSelf);
    }

    [Fact]
    public void Rule_DeviceCheckAlreadyDoneHidesAndDoesNotRun()
    {
        // With the flag already set, the check stays hidden and no fps measurement is logged even
        // after 7 s.
        PlayerPrefs.SetInt("deviceTested", 1);
        EnterGame();
        Assert.False(Game.SystemCheck.gameObject.activeSelf);
        Host.StepSeconds(7);
        Assert.DoesNotContain(logs, l => l.Contains("fps from systemcheck"));
    }

    [Fact]
    public void J42_Fps_DisplayAndCalculatorDrawMsAndFps()
    {
        EnterGame();
        // Enabled through a named field. After 7 s the label shows 20.0 ms frames as 1000 / 20 =
        // 50 fps.
        Host.Set(Game.Fps, "displayFPS", true);
        Host.StepSeconds(7);
        Assert.Contains("20.0 ms (50 fps)", GUI.Labels);
        Assert.InRange(Game.Fps.FPSavg, 15f, 50f);
        // The average is written with no decimals after the instant values.
        Assert.Contains($"20.0 ms (50 fps) - {Game.Fps.FPSavg:0.} avg", GUI.Labels);
    }

    [Theory]
    [InlineData("nickname", "maria")]
    [InlineData("password", "fe202")]
    [InlineData("password", "fe 2024")]
    [InlineData("firstname", "Ma")]
    [InlineData("lastname", "Pi")]
    public void Rule_AccountValidationRejectsEachShortField(string field, string value)
    {
        EnterGame();
        Game.ProfileButton.onClick.Invoke();
        Host.Step();
        var edit = Game.EditAccount;
        // Valid values are filled first so Save starts enabled. Then one field at a time is made
        // invalid.
        edit.SetAccountValues();
        Assert.True(F<Button>(edit, "btnSave").interactable);
        F<InputField>(edit, field).text = value;
        Assert.False(F<Button>(edit, "btnSave").interactable);
        foreach (var f in new[] { "nickname", "password", "firstname", "lastname" })
            Assert.Equal(f == field ? "error" : "ok", F<InputField>(edit, f).transform.Find("Indicator").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void J43_SmallBehaviours_VersionCreditsFloatingTextHoldButtonCharacterGroup()
    {
        // Set before the game starts and checked at the end, in the Menu scene, as "v. 2.1.0".
        Application.version = "2.1.0";
        EnterGame();
        Host.Step();
        var credits = Game.SettingsPanel.transform.Find("Credits/CreditsText");
        Game.SettingsButton.onClick.Invoke();
        Click(Child(Game.SettingsPanel, "BtnCredits").GetComponent<Button>());
        // Ten steps after opening the credits, the text has moved to y 20.
        Host.Step(10);
        Assert.Equal(20f, credits.localPosition.y, 1);

        var floating = Game.FloatingText;
        floating.ShowFloatingTextAt(new Vector3(1, 0, 0), "25", Color.white, "+");
        var label = floating.GetComponentsInChildren<Text>().Single(t => t.text == "+25");
        // The label hides after 5.1 s, and the next call reuses the same Text object, now "+5" and
        // active again.
        Host.StepSeconds(5.1f);
        Assert.False(label.gameObject.activeSelf);
        floating.ShowFloatingTextAt(Vector3.zero, "5", Color.white, "+");
        Assert.Equal("+5", label.text);
        Assert.True(label.gameObject.activeSelf);

        ButtonHoldClick hold = null;
        PlayerGroup group = null;
        Host.Build(() =>
        {
            // Add takes field name and value pairs. With maxHoldTime 0.5, the button shows the
            // pressed colour at 0.3 s and the ShowButton state at 0.6 s. Releasing restores the
            // normal colour.
            hold = Obj("Hold").Add<ButtonHoldClick>("maxHoldTime", 0.5f, "normalColor", Color.white, "pressedColor", Color.red);
            hold.gameObject.Add<Animator>(); hold.gameObject.Add<Image>();
            group = Obj("Group").Add<PlayerGroup>();
        });
        Host.Step();
        EventSystem.PointerDown(hold.gameObject);
        Host.StepSeconds(0.3f);
        Assert.Equal(Color.red, hold.GetComponent<Image>().color);
        Host.StepSeconds(0.3f);
        Assert.True(hold.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowButton"));
        EventSystem.PointerUp(hold.gameObject);
        Assert.Equal(Color.white, hold.GetComponent<Image>().color);

        // The player's avatar follows the GPS: 3 m in 5 s walks, 3 m at once runs, the same fix stands.
        var a = Child(Game.Player, "Model").GetComponent<Animator>();
        var at = Game.Location.currentLocation;
        // Waiting 5 s first spreads the next move over that time. 0.00003 degrees of latitude is
        // about 3.3 m.
        Host.StepSeconds(5);
        Game.Location.SetLocation(at.latitude + 0.00003, at.longitude);
        Assert.True(a.GetBool("isMoving") && !a.GetBool("isRunning"));
        Game.Location.SetLocation(at.latitude + 0.00006, at.longitude);
        Assert.True(a.GetBool("isMoving") && a.GetBool("isRunning"));
        Assert.Equal(Game.Location.currentLocation.convertCoordinateToVector(), Game.Player.transform.position);
        Game.Location.SetLocation(at.latitude + 0.00006, at.longitude);
        Assert.False(a.GetBool("isMoving") || a.GetBool("isRunning"));

        // Joining turns off the player's collider and parents it to the group. Joining a second
        // time throws.
        Assert.True(group.JoinGroup(Game.LocalPlayer));
        Assert.False(Game.LocalPlayer.Collider.enabled);
        Assert.Equal(group.transform, Game.LocalPlayer.transform.parent);
        Assert.Throws<Exception>(() => group.JoinGroup(Game.LocalPlayer));
        var coin = Object.FindObjectsOfType<Coin>().First();
        // A collision through the group doubles the coin's multiplier and, two steps later, sends
        // pickUpItem.
        group.OnCollidedWith(coin);
        Assert.Equal(2f, coin.Multiplier);
        Host.Step(2);
        Assert.NotEmpty(Sent("pickUpItem"));
        // Leaving restores the collider and removes the parent. Disbanding leaves the player
        // active.
        group.LeaveGroup();
        Assert.True(Game.LocalPlayer.Collider.enabled);
        Assert.Null(Game.LocalPlayer.transform.parent);
        group.DisbandGroup();
        Assert.True(Game.LocalPlayer.gameObject.activeSelf);

        SceneManager.LoadScene("Menu");
        Host.Step(2);
        Assert.Equal("v. 2.1.0", GameObject.Find("Version").GetComponent<Text>().text);
    }

    [Fact]
    public void J43_SmallBehaviours_LookToCameraParticlesUpDownPingAndFacebookMenus()
    {
        LookToCamera look = null;
        ParticleSystem particles = null;
        ECS_UpDown upDown = null;
        Host.Build(() =>
        {
            var cam = Obj("Main Camera").Add<Camera>();
            cam.gameObject.tag = "MainCamera";
            // The camera sits on +x of the label, so only the y and w components of the label's
            // rotation are compared with a 90° turn about y.
            cam.transform.position = new Vector3(10, 5, 0);
            look = Obj("Label").Add<LookToCamera>();
            // The particles head toward this object. With a 0.5 s delay and a 1 s duration, they
            // have reached y 8 by the 2 s checked below.
            Obj("txtTalento").transform.position = new Vector3(0, 8, 0);
            var fx = Obj("Particles", Obj("CoinPickUp"));
            fx.transform.position = new Vector3(0, 2, 0);
            particles = fx.Add<ParticleSystem>();
            var main = particles.main;
            main.maxParticles = 5;
            fx.Add<ParticlesMoveTowards>("delay", 0.5f, "duration", 1f);
            // After 2 s of a 2 s cycle on a linear curve, the local height lies in [0, 1] and is
            // no longer 0.
            upDown = Obj("Item").Add<ECS_UpDown>("singleCycleDuration", new Vector2(2, 2), "verticalMotion", AnimationCurve.Linear(0, 0, 1, 1));
            Obj("Ping").Add<Assets.Scripts.Networking.PingChecker>();
            foreach (var menu in new[] { "AppLinks", "Pay" }) Obj(menu).AddComponent(typeof(MenuBase).Assembly.GetType("Facebook.Unity.Example." + menu));
        });
        particles.Emit(3);
        // Queued button labels are consumed by the menus; the pending list must be empty
        // afterwards.
        MenuBase.Pressed.Add("Get App Link");
        MenuBase.Pressed.Add("Call Pay");
        Host.StepSeconds(2);

        var q = Quaternion.Euler(0, 90, 0);
        Assert.Equal(q.y, look.transform.rotation.y, 4);
        Assert.Equal(q.w, look.transform.rotation.w, 4);

        var ps = new ParticleSystem.Particle[5];
        Assert.Equal(3, particles.GetParticles(ps));
        Assert.Equal(8f, ps[0].position.y, 2);

        Assert.True(upDown.isInitialized);
        Assert.InRange(upDown.transform.localPosition.y, 0f, 1f);
        Assert.NotEqual(0f, upDown.transform.localPosition.y);

        // The ping checker logs the host latency as a warning. The two menus log results, one with
        // an empty error and one cancelled with an error.
        Assert.Contains("Warning: ->PING: " + Ping.HostLatency, logs);
        Assert.Contains(logs, l => l.StartsWith("Log: {Error = , Cancelled = False"));
        Assert.Contains(logs, l => l.Contains("Error = The order was not paid., Cancelled = True"));
        Assert.Empty(MenuBase.Pressed);
    }

    /// <summary>
    /// Creates a named object under the optional parent through SceneKit.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null) => SceneKit.Obj(name, parent);
}
