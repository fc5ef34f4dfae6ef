/*
 * Builds the item screens of the InGame scene into the shared InGame object and stores in its
 * fields whatever later code reads. Components get their fields as name/value pairs. Buttons get
 * lambdas over InGame's fields, so a field is read when the button is clicked, not when it is
 * built. BuildTrivia needs g.LocalPlayer and g.CardDB. BuildRecharge needs the HUD's clocks,
 * BuildVideos needs g.VideoPopup, and BuildAlbum needs the player's CardAlbum, so all of these
 * must already exist when BuildItems runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneKit;

public static partial class GameScenes
{
    /// <summary>
    /// The item screens of the "InGame" scene: the card trivia, the recharge popup on the HUD clocks,
    /// the album with its detail panels, the video popup and player, and the rewarded ads panel.
    /// </summary>
    static partial void BuildItems(InGame g)
    {
        // The HUD clocks grow a little while a stat fills.
        g.PlayerUI.With("clockScaleAmmount", 1.3f);
        // The builders are independent of one another; each only reads InGame fields set before
        // BuildItems.
        BuildTrivia(g);
        BuildRecharge(g);
        BuildAlbum(g);
        BuildVideos(g);
        BuildAds(g);
    }

    static void BuildTrivia(InGame g)
    {
        var w = Obj("TriviaWindow", g.Canvas);
        var sm = w.Add<Animator>();
        var letters = Comp<Animator>("Letters", w);
        var lerp = Comp<MaterialLerpGrayscaleOvertime>("Grayscale", w, "material", new Material { name = "TriviaGrayscale" });
        // The animations controller gets the window's own Animator as its state machine, the
        // letters Animator and the grayscale lerp, all created just above.
        var anims = w.Add<TriviaSM_AnimationsController>("SM_AC", sm, "LettersAC", letters, "lerpEffect", lerp);
        // The no-coins popup is built before the TriviaController so it can be passed in as
        // noCoinsPopup.
        g.NoCoinsPopup = Popup("PopUpNoCoins", g.Canvas);
        g.NoCoinsPopup.transform.Find("Panel/Text").GetComponent<Text>().text = "No tenés monedas suficientes";
        Btn("BtnClose", g.NoCoinsPopup, () => g.NoCoinsPopup.SetActive(false));

        var question = Obj("Question", w);
        var result = Obj("Result", w);
        // The retry button is made without a handler because the controller it calls does not
        // exist yet; its listener is added once g.Trivia is set.
        var retry = Btn("BtnReintentar", result);
        // cantidadDeMonedasAPagar is the unsigned 5u, which matches the "Reintentar por 5" label,
        // so a change to one needs the same change to the other.
        g.Trivia = w.Add<TriviaController>("localPlayer", g.LocalPlayer, "AnimController", anims, "cantidadDeMonedasAPagar", 5u,
            "btnReintentarPorMonedas", retry.gameObject, "txtReintentarPorMonedas", Label("TxtReintentar", retry.gameObject, "Reintentar por 5"),
            "imagen", Comp<Image>("Imagen", question), "pregunta", Label("Pregunta", question), "aclaracion", Label("Aclaracion", question),
            "nombrePersonaje", Label("NombrePersonaje", question), "imagenPersonaje", Comp<Image>("ImagenPersonaje", result),
            "premio", Label("Premio", result), "_cardDb", g.CardDB, "noCoinsPopup", g.NoCoinsPopup);
        g.TriviaTrue = Btn("BtnVerdadero", question, () => g.Trivia.RespuestaUsuario(true));
        g.TriviaFalse = Btn("BtnFalso", question, () => g.Trivia.RespuestaUsuario(false));
        // A method group binds g.Trivia's current instance at this point, so this line must come
        // after the TriviaController is assigned above.
        retry.onClick.AddListener(g.Trivia.OtraOportunidad);
        g.TriviaRetry = retry;
        // Like the retry listener, this binds the existing TriviaController directly instead of
        // reading the field on click.
        g.TriviaClose = Btn("BtnCerrar", w, g.Trivia.OnTriviaWindowClosed);
    }

    /// <summary>The recharge popup (child 0 is its panel) and, on each HUD clock, a button that opens it for that stat.</summary>
    static void BuildRecharge(InGame g)
    {
        var popup = Obj("PopupRecharge", g.Canvas);
        var panel = Obj("Panel", popup, false);
        var recharge = Btn("BtnRecharge", panel);
        g.Recharge = popup.Add<PopupRecharge>("_btnRecharge", recharge, "_imageItem", Comp<Image>("ImageItem", panel),
            "_currentPorcent", Label("CurrentPorcent", panel), "_rechargeCostTxt", Label("RechargeCost", recharge.gameObject),
            "_rechargeCost", 10);
        // Closing hides only the panel; the PopupRecharge object stays active so it can show the
        // panel again.
        Btn("BtnClose", panel, () => panel.SetActive(false));
        // Each tuple pairs a HUD clock's child name with the stat it recharges, for example
        // "RelojAgua" with "thirst".
        var items = new[] { ("RelojComida", "hunger"), ("RelojAgua", "thirst"), ("RelojEspiritualidad", "spirituality") }.Select(c =>
        {
            var item = Asset<RechargeItem>("itemRecharge", c.Item2, "rechargePorcent", 1, "spriteItem", Blank("recharge_" + c.Item2));
            // Each lambda captures its own item, so each clock opens the popup for its own stat.
            // If a clock is missing from the HUD, Find returns null and this line throws.
            return (item, Btn("BtnRecargar", g.Hud.transform.Find(c.Item1).gameObject, () => g.Recharge.SetPopupRecharge(item)));
        }).ToArray();
        g.RechargeItems = items.Select(i => i.Item1).ToArray();
        g.RechargeButtons = items.Select(i => i.Item2).ToArray();
    }

    /// <summary>The album: one row per card, named by its id, in three sections, and the three detail panels.</summary>
    static void BuildAlbum(InGame g)
    {
        g.Album = Obj("Album", g.Canvas, false);
        var biblical = Obj("BiblicalDetail", g.Canvas, false);
        var marian = Obj("MarianDetail", g.Canvas, false);
        var saint = Obj("SaintDetail", g.Canvas, false);
        var b = biblical.Add<BiblicalDetailSetter>("Art", Comp<Image>("Art", biblical), "Book", Label("Book", biblical),
            "title", Label("Title", biblical), "Read", Label("Read", biblical), "Category", Label("Category", biblical));
        var m = marian.Add<MAdvUIsetter>("_Sprite", Comp<Image>("Art", marian), "_Flag", Comp<Image>("Flag", marian),
            "_Name", Label("Name", marian), "_Pray", Label("Pray", marian), "_Country", Label("Country", marian),
            "_CommemorationDate", Label("Date", marian));
        var s = saint.Add<SaintAndBlessedSetterUI>("image", Comp<Image>("Art", saint), "flag", Comp<Image>("Flag", saint));
        // Each name here is both the label's object name and the setter's field name, and Host.Set
        // assigns that field directly.
        foreach (var t in new[] { "name", "DateOfBirth", "Commemoration", "Phrase", "Place", "Abstract", "Country" })
            Host.Set(s, t, Label(t, saint));
        // The foreach variable is fresh in each pass, so each close button hides its own detail
        // panel.
        foreach (var d in new[] { biblical, marian, saint }) Btn("BtnClose", d, () => d.SetActive(false));

        var fields = new System.Collections.Generic.List<object> { "_cardAlbum", g.Player.GetComponent<CardAlbum>(),
            "_biblicalDetail", b, "_mAdvUIsetter", m, "_saintAndBlessedSetterUi", s, "defaultItemSprite", Blank("carta_bloqueada") };
        // workOfMercy has no card ids, so it gets its content object, count label and fill but an
        // empty rows array.
        foreach (var (section, ids) in new[] { ("biblical", AlbumBiblical), ("marianAdvocation", AlbumMarian),
            ("saintsAndBlessed", AlbumSaints), ("workOfMercy", new int[0]) })
        {
            var content = Obj(section, g.Album);
            // For "marianAdvocation" this adds marianAdvocationCant, marianAdvocationFill,
            // marianAdvocationParent and marianAdvocationRows; biblical's parent field alone is
            // named biblicalContentParent.
            fields.AddRange(new object[] { section + "Cant", Label("Cant", content, "0"), section + "Fill", Comp<Image>("Fill", content),
                (section == "biblical" ? "biblicalContent" : section) + "Parent", content.transform,
                section + "Rows", ids.Select(id => AlbumRow(id, content)).ToArray() });
        }
        // Child 0 of the album is the "biblical" section, the first object created under it at
        // this point.
        fields.AddRange(new object[] { "_biblicalContainer", g.Album.transform.GetChild(0).gameObject });
        // The component is added only after every section has put its pairs into the list, since
        // all fields are given in this one call.
        g.AlbumUI = g.Album.Add<CardsDataUI>(fields.ToArray());
        // This close button is created after the sections, so it does not take child 0's place.
        Btn("BtnClose", g.Album, () => g.Album.SetActive(false));
        g.AlbumButton = Btn("BtnAlbum", g.Hud, () => g.Album.SetActive(true));
    }

    /// <summary>The album's card ids per section (the server's catalogue); saints and blessed are stored as Marian cards.</summary>
    public static readonly int[] AlbumBiblical = { 10, 11, 12 }, AlbumMarian = { 20 }, AlbumSaints = { 21 };

    static GameObject AlbumRow(int id, GameObject parent)
    {
        // The row is named by the card id's text, for example card 10 gives a row named "10".
        var row = Obj(id.ToString(), parent);
        var qty = Obj("Qty", row, false);
        row.Add<CardUI>("_cardArt", Comp<Image>("Art", row), "_cardTitleBg", Comp<Image>("TitleBg", row),
            "_cardTitle", Label("Title", row), "_qty", qty.transform, "_txtQty", Label("Text", qty, "0"),
            "_btnCard", row.Add<Button>());
        return row;
    }

    /// <summary>
    /// The video popup of the HUD (PopVideoUI on its panel, child 0) and the full-screen player that plays
    /// the chosen type: the bundled JFP clips, or the other types' videos from the server.
    /// </summary>
    static void BuildVideos(InGame g)
    {
        // This relies on the video popup's child 0 being its panel.
        var panel = g.VideoPopup.transform.GetChild(0).gameObject;
        g.VideoAccept = Btn("BtnAceptar", panel);
        Btn("BtnCancelar", panel, () => g.VideoPopup.SetActive(false));
        g.PopVideo = g.VideoPopup.Add<PopVideoUI>("image", Comp<Image>("Image", panel), "name", panel.transform.Find("Text").GetComponent<Text>(),
            "acceptButon", g.VideoAccept);
        // The HUD's "free coins" video: plays in the popup's own player.
        g.FreeVideoButton = Btn("BtnVideoGratis", g.Hud, () =>
        {
            // The free video shows the popup but hides its accept/cancel panel, so only the
            // player's video is shown.
            g.VideoPopup.SetActive(true);
            panel.SetActive(false);
            g.PlayerUI.PlayVideo();
        });

        var vc = Obj("VideoPlayerController", g.Canvas);
        vc.Add<VideoPlayer>();
        var screen = Obj("VideoCanvas", vc, false);
        // The JFP type gets one bundled clip, while each server type gets a pair of file names;
        // "jmj" gives "jmj_1.mp4" and "jmj_2.mp4".
        g.Videos = vc.Add<VideoPlayerController>("_audioSource", vc.Add<AudioSource>(), "_videoCanvas", screen,
            "_canvasLoading", Obj("Loading", screen, false), "_jfpVideos", new[] { new VideoClip("jfp_familia", 4) },
            "_jmjVideosName", VideoNames("jmj"), "_frpVideosName", VideoNames("frp"), "_opcVideosName", VideoNames("ocp"));
    }

    /// <summary>The names of the videos the server's video API serves for a type.</summary>
    public static string[] VideoNames(string type) => new[] { type + "_1.mp4", type + "_2.mp4" };

    static void BuildAds(InGame g)
    {
        var ads = Obj("AdsVideos", g.Canvas);
        g.AdsPanel = Obj("Panel", ads, false);
        g.ShowAdButton = Btn("BtnVerAnuncio", g.AdsPanel);
        g.NoAdsText = Label("TxtSinAnuncios", g.AdsPanel, "No hay anuncios disponibles");
        // The no-ads text starts hidden and is shown only when the controller has no ad to offer.
        g.NoAdsText.gameObject.SetActive(false);
        g.Ads = ads.Add<AdsVideosController>("_showAdButton", g.ShowAdButton, "_coinsCountText", Label("TxtMonedas", g.AdsPanel),
            "_notAdsLoaded", g.NoAdsText);
        Btn("BtnClose", g.AdsPanel, () => g.AdsPanel.SetActive(false));
        g.AdsButton = Btn("BtnAnuncios", g.Hud, () => g.AdsPanel.SetActive(true));
    }
}

/// <summary>The item screens' objects.</summary>
public partial class InGame
{
    /// <summary>
    /// Set in BuildTrivia; the trivia buttons' lambdas read it when clicked.
    /// </summary>
    public TriviaController Trivia;
    public Button TriviaTrue, TriviaFalse, TriviaRetry, TriviaClose, AlbumButton, VideoAccept, FreeVideoButton, ShowAdButton, AdsButton;
    /// <summary>
    /// Kept parallel to RechargeItems: RechargeButtons[i] opens the popup for RechargeItems[i], in
    /// the order hunger, thirst, spirituality.
    /// </summary>
    public Button[] RechargeButtons;
    public GameObject NoCoinsPopup, Album, AdsPanel;
    public PopupRecharge Recharge;
    public RechargeItem[] RechargeItems;
    public CardsDataUI AlbumUI;
    public PopVideoUI PopVideo;
    public VideoPlayerController Videos;
    public AdsVideosController Ads;
    public Text NoAdsText;
}
