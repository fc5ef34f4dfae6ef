/*
 * Builds the rest of the InGame screens: the donation store, the player's profile and its account
 * editor, another player's profile, settings with the credits and the console, the slide tutorial,
 * the quick tips, the back key's quit popup, the device check and the FPS overlay. Several buttons
 * are built before the components they call. For this, escape and edit are declared as null locals
 * and assigned later, and the lambdas read them only when clicked. The bar's buttons push their
 * panels onto EscapeButton's screens, and those panels' close buttons call CloseWindow on it.
 */
using System.Collections.Generic;
using System.Linq;
using Ayudas;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static SceneKit;

public static partial class GameScenes
{
    /// <summary>
    /// The InGame scene's other screens: the store, the profiles, settings, the tutorials, the back key's
    /// quit popup, the device check and the FPS overlay. The bar's buttons open the screens on EscapeButton's stack.
    /// </summary>
    static partial void BuildRest(InGame g)
    {
        var ui = g.Canvas;
        var escapeGo = Obj("EscapeButton", ui);
        // Stays null until the EscapeButton is added near the end; the lambdas capture the
        // variable, so a click uses the assigned component.
        EscapeButton escape = null;
        var bar = Obj("RestBar", ui);

        // Store: the managers beside each other, the rows in the store screen, the denarius popup.
        var store = Obj("Donations", ui);
        g.DonationsPanel = Obj("DonationsPanel", store, false);
        var rows = Obj("Rows", g.DonationsPanel);
        Btn("BtnClose", g.DonationsPanel, () => escape.CloseWindow(g.DonationsPanel));
        var alert = Obj("AlertDonationsPopUp", ui, false);
        g.DenariusPopup = alert.Add<AlertDonationsPopUp>("_infoPanel", Obj("InfoPanel", alert), "_alertPanel", Obj("AlertPanel", alert),
            "_denariusCount", Label("DenariusCount", alert, "0"));
        Btn("BtnClose", alert, () => alert.SetActive(false));
        var row = Host.Prefab("DonationRow");
        var rowFields = new List<object>();
        // Each field name is also its label's object name, for example the "price" field gets the
        // label named "price".
        foreach (var f in new[] { "id", "denariosCant", "lblObtain", "lblDiploma", "price" }) rowFields.AddRange(new object[] { f, Label(f, row) });
        rowFields.AddRange(new object[] { "denarioImg", Comp<Image>("DenarioImg", row), "btnDonate", Btn("BtnDonate", row) });
        row.Add<DonationUI>(rowFields.ToArray());
        // Each tuple holds the market id, the price text and the label key for the amount; both
        // products are consumable.
        g.DonationProducts = new[] { ("denarios_100", "0.99", "lblDenarios100"), ("denarios_500", "3.99", "lblDenarios500") }
            .Select(p => Asset<DonationProduct>("idMarket", p.Item1, "price", p.Item2, "productImg", Blank("denario"),
                "lblObtain", "lblObtainDenarios", "lblDenariosCant", p.Item3, "lblDiploma", "lblDonorDiploma", "type", ProductType.Consumable)).ToArray();
        // The row prefab's DonationUI, added above, is what the manager clones for each product.
        g.Donations = store.Add<DonationManager>("donationProducts", g.DonationProducts, "donationRowPrefab", row.GetComponent<DonationUI>(),
            "donationRowsParent", rows.transform, "alertDonationsPopUp", g.DenariusPopup);
        store.Add<DonationService>();
        store.Add<Purchaser>();

        // The player's profile and the account editor inside it.
        g.ProfilePanel = Obj("ProfilePanel", ui, false);
        var pf = new List<object> { "_profilePhoto", Comp<Image>("Photo", g.ProfilePanel), "_countryFlag", Comp<Image>("Flag", g.ProfilePanel),
            "_address", Label("Address", Obj("AddressRow", g.ProfilePanel)) };
        foreach (var f in new[] { "_textName", "_email", "_firstName", "_lastName", "_about", "_score", "_coins" }) pf.AddRange(new object[] { f, Label(f, g.ProfilePanel) });
        // Each stat slider has a maximum of 100.
        foreach (var f in new[] { "_healthSlider", "_waterSlider", "_foodSlider" }) pf.AddRange(new object[] { f, Comp<Slider>(f, g.ProfilePanel).With("maxValue", 100f) });
        g.Profile = g.ProfilePanel.Add<ProfileController>(pf.ToArray());
        Btn("BtnClose", g.ProfilePanel, () => escape.CloseWindow(g.ProfilePanel));
        var editGo = Obj("EditAccount", g.ProfilePanel);
        // Like escape, this is null until it is assigned below, so the save button and field
        // callbacks can refer to it.
        EditAccountController edit = null;
        var editPanel = Obj("EditPanel", editGo, false);
        var popUpAlert = Popup("PopUpAlert", editGo);
        Btn("BtnOk", popUpAlert, () => popUpAlert.SetActive(false));
        // messageAlert is the first child of the popup's first child, the text inside its panel.
        var ef = new List<object> { "ok", Blank("ok"), "error", Blank("error"), "popUpAlert", popUpAlert,
            "messageAlert", popUpAlert.transform.GetChild(0).GetChild(0).GetComponent<Text>(), "btnSave", Btn("BtnSave", editPanel, () => edit.SendEditedAccount()) };
        // The callback given to Field runs ValidateEditAccount on each of these inputs, so
        // validation follows every field.
        foreach (var f in new[] { "nickname", "password", "firstname", "lastname" }) ef.AddRange(new object[] { f, Field(f, editPanel, () => edit.ValidateEditAccount()) });
        edit = g.EditAccount = editGo.Add<EditAccountController>(ef.ToArray());
        Btn("BtnEditAccount", g.ProfilePanel, () => edit.SetAccountValues());

        // Another player's profile, opened by tapping the avatar.
        var avatar = Obj("AvatarPopup", ui);
        var content = Obj("Content", avatar);
        var online = Obj("OnlineProfile", content);
        var of = new List<object> { "_countryFlag", Comp<Image>("Flag", online) };
        foreach (var f in new[] { "_textName", "_firstName", "_lastName", "_country", "_about", "_score" }) of.AddRange(new object[] { f, Label(f, online) });
        g.OnlineProfile = online.Add<OnlineProfileController>(of.ToArray());
        g.AvatarPopup = avatar.Add<AvatarPopup>("typeImage", Comp<Image>("TypeImage", content), "typeName", Label("TypeName", content),
            "exitBtn", Btn("BtnExit", content), "OnlineProfile", g.OnlineProfile);

        // Settings (with the credits scrolling) and the log console.
        g.Console = Obj("Console").Add<Consolation.Console>();
        g.SettingsPanel = Obj("SettingsPanel", ui, false);
        var credits = Obj("Credits", g.SettingsPanel, false);
        Label("CreditsText", credits, "Follow DORLATRA - NorviRen").gameObject.Add<AutoScroll>();
        // This button toggles the credits, opening them if hidden and hiding them if shown.
        Btn("BtnCredits", g.SettingsPanel, () => credits.SetActive(!credits.activeSelf));
        Btn("BtnClose", g.SettingsPanel, () => escape.CloseWindow(g.SettingsPanel));
        g.Settings = g.SettingsPanel.Add<SettingsControllerUI>("music", Comp<Toggle>("Music", g.SettingsPanel),
            "sliderMasterVolume", Comp<Slider>("MasterVolume", g.SettingsPanel), "sliderMusicVolume", Comp<Slider>("MusicVolume", g.SettingsPanel),
            "sliderSfxVolume", Comp<Slider>("SfxVolume", g.SettingsPanel), "_openConsole", Btn("BtnConsole", g.SettingsPanel));

        // The tutorial slides: three pages side by side in a container that slides.
        var tutorial = Obj("Tutorial", ui);
        var tutorialPanel = Obj("TutorialPanel", tutorial);
        var container = Obj("Container", tutorialPanel).AddComponent<RectTransform>();
        var slides = new List<RectTransform>();
        for (int i = 0; i < 3; i++)
        {
            var s = Obj("Slide" + i, container.gameObject).AddComponent<RectTransform>();
            s.sizeDelta = new Vector2(1080, 1920);
            // Slide i sits at x = 1080 × i (0, 1080, 2160), each one 1080 wide, so the three pages
            // lie edge to edge in the container.
            s.anchoredPosition = new Vector2(1080 * i, 0);
            slides.Add(s);
        }
        // A linear 0-to-1 curve with curveRatio 0.25 sets how the container moves between slides.
        g.Tutorial = tutorial.Add<TutorialSlidesUIController>("tutorialPanel", tutorialPanel, "_nextButton", Btn("BtnNext", tutorialPanel),
            "_backButton", Btn("BtnBack", tutorialPanel), "_skipButton", Btn("BtnSkip", tutorialPanel), "slides", slides, "_container", container,
            "_slideCurve", AnimationCurve.Linear(0, 0, 1, 1), "curveRatio", 0.25f);

        // The quick tips: the message view (its Animator runs the open/close states) and the arrow.
        var tips = Obj("QuickHelp", ui);
        var tipsPanel = Obj("QuickHelpPanel", tips, false);
        var helpView = Obj("HelpView", tipsPanel);
        helpView.Add<Image>();
        helpView.Add<Animator>();
        var arrow = Obj("Arrow", tipsPanel);
        arrow.Add<Image>();
        // Each message sets where its box and arrow go and whether it is at the top; only "stats"
        // sets its type to Alert, and the others leave type at its default.
        var messages = new List<QuickMessage>
        {
            Asset<QuickMessage>("nameMessage", "map", "position", new Vector2(0, 300), "arrowPosition", new Vector2(45, 250), "arrowDirection", new Vector3(0, 0, 0), "isTop", false),
            Asset<QuickMessage>("nameMessage", "cards", "position", new Vector2(0, -300), "arrowPosition", new Vector2(-95, -250), "arrowDirection", new Vector3(0, 0, 90), "isTop", true),
            Asset<QuickMessage>("nameMessage", "stats", "type", QuickHelpType.Alert, "position", new Vector2(0, -200), "arrowPosition", new Vector2(95, -150), "arrowDirection", new Vector3(0, 0, -90), "isTop", true),
        };
        g.QuickTips = tips.Add<TutorialController>("_arrow", arrow.Add<ArrowView>(), "_helpViewAlert", helpView.Add<QuickHelpView>("messageText", Label("MessageText", helpView)),
            "_nextButton", Btn("BtnNext", tipsPanel), "_previousButton", Btn("BtnPrevious", tipsPanel), "_skipButton", Btn("BtnSkip", tipsPanel),
            "QuickHelpPanel", tipsPanel, "_quickMessages", messages);

        // The back key's popup: quit, back to the menu, the tutorial again, or stay.
        var quit = Popup("PopUpCloseGame", ui);
        Btn("BtnQuit", quit, () => escape.QuitGame());
        Btn("BtnMenu", quit, () => escape.BackMenu());
        Btn("BtnCancel", quit, () => quit.SetActive(false));
        // escape is assigned here, so every close and bar button built earlier now works; the
        // tutorial button is the one on the quit popup.
        escape = g.Escape = escapeGo.Add<EscapeButton>("_openTutorial", Btn("BtnTutorial", quit), "popUpForCloseGame", quit);
        g.QuitPopup = quit;
        // Opening a screen through AddCurrentScreen puts it on EscapeButton's stack, which its
        // close button then pops with CloseWindow.
        g.ProfileButton = Btn("BtnProfile", bar, () => escape.AddCurrentScreen(g.ProfilePanel));
        g.SettingsButton = Btn("BtnSettings", bar, () => escape.AddCurrentScreen(g.SettingsPanel));
        g.StoreButton = Btn("BtnStore", bar, () => escape.AddCurrentScreen(g.DonationsPanel));

        // The first-run device check, with its FPS average.
        var check = Obj("SystemCheck", ui);
        var panel = Obj("PanelBackground", check, false);
        // The on and off sprites are given to the device check, together with its background panel
        // and problems text.
        var cf = new List<object> { "on", Blank("on"), "off", Blank("off"), "panelBackground", panel, "problemsDescription", Label("Problems", panel) };
        // Each check's name is also its image's object name and the status component's field name.
        foreach (var f in new[] { "maxQuality", "gyro", "compass" }) cf.AddRange(new object[] { f, Comp<Image>(f, panel) });
        Btn("BtnOk", panel, () => check.SetActive(false));
        // The FPS calculator sits on the same object as the device check, which gives the check
        // its frames-per-second average.
        g.Fps = check.Add<FPSCalculator>();
        g.SystemCheck = check.Add<SystemCheckStatus>(cf.ToArray());

        // The FPS display sits on its own root object, outside the canvas.
        g.FpsDisplay = Obj("FPSDisplay").Add<FPSDisplay>();
    }
}

/// <summary>The other screens of the InGame scene.</summary>
public partial class InGame
{
    public DonationManager Donations;
    public DonationProduct[] DonationProducts;
    public AlertDonationsPopUp DenariusPopup;
    /// <summary>
    /// QuitPopup holds the back key's popup, which EscapeButton also holds as popUpForCloseGame.
    /// </summary>
    public GameObject DonationsPanel, ProfilePanel, SettingsPanel, QuitPopup;
    public ProfileController Profile;
    public EditAccountController EditAccount;
    public AvatarPopup AvatarPopup;
    public OnlineProfileController OnlineProfile;
    public SettingsControllerUI Settings;
    public Consolation.Console Console;
    public TutorialSlidesUIController Tutorial;
    public TutorialController QuickTips;
    /// <summary>
    /// Every screen opened from the bar goes through this component.
    /// </summary>
    public EscapeButton Escape;
    public Button ProfileButton, SettingsButton, StoreButton;
    public SystemCheckStatus SystemCheck;
    public FPSCalculator Fps;
    public FPSDisplay FpsDisplay;
}
