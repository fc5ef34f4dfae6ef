/*
 * Builds the core of the InGame scene. In order it creates the language controller, the camera,
 * the map with its location manager, the canvas with floating texts, the local player with its
 * HUD, the auth service and picture picker, the card catalogue and finally the networking
 * managers. The order carries dependencies: BuildHud sets g.Hud and g.ProfilePhotos before the
 * picker uses them, and BuildCardDB sets g.CardDB and g.AvatarPrefab before the networking
 * managers are given them. Every object it makes is stored on the InGame partial class so that the
 * other scene parts can attach to it.
 */
using System.Linq;
using GoShared;
using NorviRen.FollowDORLATRA.Networking;
using NorviRen.FollowDORLATRA.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneKit;
using ItemTypeAsset = ScriptableObjects.ItemType;

public static partial class GameScenes
{
    /// <summary>The phone's GPS fix when the game opens (the host plays the device); later fixes go through Location.SetLocation.</summary>
    public static double DeviceLatitude = -34.6037, DeviceLongitude = -58.3816;

    /// <summary>The core of the "InGame" scene: the player, the networking managers, the map.</summary>
    static void BuildInGameCore(InGame g)
    {
        g.Language = Obj("LanguageController").Add<LanguageController>();
        Obj("Main Camera").Add<Camera>().gameObject.tag = "MainCamera";

        // The map: the GPS (the host sets the fixes), GO Map and the re-centring.
        var map = Obj("Map");
        // The location manager and GOMap share the Map object, and GOMap gets the manager by field
        // name.
        g.Location = map.Add<LocationManager>();
        g.Map = map.Add<GoMap.GOMap>("locationManager", g.Location);
        g.MapManager = Obj("MapManager").Add<MapManager>();
        // Sets the opening fix from the public static coordinates, so assigning them before the
        // scene is built changes where the game opens.
        g.Location.SetLocation(DeviceLatitude, DeviceLongitude);

        g.Canvas = Obj("Canvas");
        g.Canvas.Add<Canvas>();
        g.FloatingText = BuildFloatingTexts(g.Canvas);

        // The local player.
        g.Player = Obj("Player");
        g.Player.Add<CardAlbum>();
        g.Player.Add<Collider>();
        g.Player.Add<Rigidbody>();
        var model = Obj("Model", g.Player);
        model.Add<Animator>();
        var character = model.Add<AnimatedCharacter>();
        // MoveAvatar's animation-state event is forwarded to the AnimatedCharacter on the Model
        // child.
        g.Player.Add<MoveAvatar>("locationManager", g.Location).OnAnimationStateChanged.AddListener(character.OnAnimationStateChange);
        // The HUD is built first because LocalPlayer takes it as playerUI. The reverse link,
        // thePlayer, is filled in after LocalPlayer exists.
        g.PlayerUI = BuildHud(g);
        g.LocalPlayer = g.Player.Add<LocalPlayer>("playerUI", g.PlayerUI, "floatingTextSpawner", g.FloatingText,
            "gradualIncrementMotion", AnimationCurve.Linear(0, 0, 1, 1));
        g.PlayerUI.With("thePlayer", g.LocalPlayer);

        // The picture picker of the profile: in InGame the picture goes to the server.
        g.Auth = Obj("AuthService").Add<AuthService>();
        // Placed on g.Hud, which BuildHud set above.
        g.PickImageButton = Btn("BtnPickImage", g.Hud);
        // imagesRenderer gets both HUD profile images, FotoPerfil and FotoPerfilPanel.
        g.Picker = Obj("PickerControllerV2").Add<PickerControllerV2>("btnPickImage", g.PickImageButton, "imagesRenderer", g.ProfilePhotos);

        BuildCardDB(g);

        // What NetworkService injects itself into, and what "Back to menu" cleans.
        g.Networking = g.DataContainer = Obj("Networking");
        g.Networking.tag = "DataContainer";
        // humanPlayerPrefab comes from BuildCardDB, so that call must stay above this one. The two
        // skins are blank textures.
        g.Players = g.Networking.Add<PlayersManager>("localPlayer", g.LocalPlayer, "locationManager", g.Location,
            "humanPlayerPrefab", g.AvatarPrefab, "skins", new[] { BlankTexture("cz_f_53"), BlankTexture("cz_m_12") });
        g.ItemsNetwork = g.Networking.Add<NetworkItemsManager>("_cardDb", g.CardDB);
        g.PlayersNetwork = g.Networking.Add<NetworkPlayersManager>();
        g.Networking.Add<CardsManager>();
    }

    /// <summary>
    /// The FloatingText prefab carries only a Text. The spawner sits on its own nested Canvas under
    /// the main canvas.
    /// </summary>
    static FloatingTextSpawner BuildFloatingTexts(GameObject canvas)
    {
        var prefab = Host.Prefab("FloatingText");
        prefab.Add<Text>();
        var go = Obj("FloatingTexts", canvas);
        go.Add<Canvas>();
        return go.Add<FloatingTextSpawner>("floatingTextPrefab", prefab);
    }

    /// <summary>The HUD the player's LocalPlayerUI drives: the three clocks, coins, score, photos, badge and video popup.</summary>
    static LocalPlayerUI BuildHud(InGame g)
    {
        // fields gathers name/value pairs in sequence and is passed whole to LocalPlayerUI, so
        // every name needs its value right after it.
        g.Hud = Obj("HUD", g.Canvas);
        var fields = new System.Collections.Generic.List<object>();
        // Each clock adds three pairs named after its stat: "hunger" gives hungerFillImage,
        // hungerSlider and hungerText, with the text starting at "100 / 100".
        foreach (var (clock, stat) in new[] { ("RelojComida", "hunger"), ("RelojAgua", "thirst"), ("RelojEspiritualidad", "spirituality") })
        {
            var c = Obj(clock, g.Hud);
            c.Add<Animator>();
            fields.AddRange(new object[] { stat + "FillImage", Comp<Image>("Fill", c), stat + "Slider", Comp<Slider>("Slider", c),
                stat + "Text", Label("Text", c, "100 / 100") });
        }
        g.CoinsText = Label("txtTalento", g.Hud, "0");
        g.ScoreText = Label("txtPuntaje", g.Hud, "0");
        g.ProfileCoinsText = Label("txtMonedasPerfil", g.Hud, "0");
        g.ProfilePhotos = new[] { Comp<Image>("FotoPerfil", g.Hud), Comp<Image>("FotoPerfilPanel", g.Hud) };

        // The messages badge starts hidden and shows "0".
        g.MessagesBadge = Obj("CantMensajes", g.Hud, false);
        Comp<Image>("Icon", g.MessagesBadge);
        Label("Cant", g.MessagesBadge, "0");

        // The video popup starts hidden. Its VideoPlayer and AudioSource share one child object.
        g.VideoPopup = Obj("PopUpVideo", g.Canvas, false);
        Label("Text", Obj("Panel", g.VideoPopup));
        var player = Obj("VideoPlayer", g.VideoPopup);
        player.Add<VideoPlayer>();
        player.Add<AudioSource>();

        fields.AddRange(new object[] { "monedas", g.CoinsText, "monedasPerfil", g.ProfileCoinsText, "puntaje", g.ScoreText,
            "_profilePhotos", g.ProfilePhotos, "cantMessages", g.MessagesBadge, "popUpVideo", g.VideoPopup,
            "_videos", new[] { new VideoClip("oracion_local", 3) } });
        // The accumulated pairs become the field list for LocalPlayerUI.
        return g.Hud.Add<LocalPlayerUI>(fields.ToArray());
    }

    /// <summary>The item catalogue: the consumables and local cards, their types, the map prefabs.</summary>
    static void BuildCardDB(InGame g)
    {
        // Each enum value becomes an ItemType asset whose Name is the value's ToString and whose
        // sprite is "icon_" plus that name, e.g. NewTestament gives "icon_NewTestament".
        g.ItemTypes = new[] { ServerItem.Type.NewTestament, ServerItem.Type.OldTestament, ServerItem.Type.MarianAdvocation,
            ServerItem.Type.worksOfMercy }.Select(t => Asset<ItemTypeAsset>("Type", t, "Name", t.ToString(), "ItemSprite", Blank("icon_" + t))).ToArray();
        // Tuples are (ID, tipo, nombre), and the art sprite is named after tipo. Select is lazy:
        // the assets are created only when ToArray runs at the CardDB call, and enumerating again
        // would create new instances.
        var consumables = new[] { (0, "prayer", "Oración"), (1, "food", "Pan"), (3, "coin", "Talento") }.Select(c =>
            Asset<ConsumableScriptable>("ID", c.Item1, "tipo", c.Item2, "nombre", c.Item3, "art", Blank(c.Item2)));

        // Coin, food and prayer go into itemPrefabs in that order. Card and video prefabs are
        // passed separately.
        g.CoinPrefab = ItemPrefab<Coin>("coin");
        g.FoodPrefab = ItemPrefab<Food>("food");
        g.PrayerPrefab = ItemPrefab<Spirituality>("prayer");
        g.CardPrefab = ItemPrefab<Card>("card");
        g.VideoPrefab = ItemPrefab<Video>("videoBox", "_imagenSprite", Blank("JMJ_video"));
        // The avatar prefab holds HumanPlayer, OnlineAvatar and a collider, with a
        // SkinnedMeshRenderer on its Model child.
        g.AvatarPrefab = Host.Prefab("Avatar");
        Obj("Model", g.AvatarPrefab).Add<SkinnedMeshRenderer>();
        g.AvatarPrefab.Add<HumanPlayer>();
        g.AvatarPrefab.Add<OnlineAvatar>();
        g.AvatarPrefab.Add<Collider>();

        // The local cards use IDs 10, 20 and 30, one of each card kind.
        var moses = Asset<Biblical>("ID", 10, "name", "Moisés", "art", Blank("moises"), "book", "Éxodo", "read", "Ex 3",
            "category", "Profetas", "type", Biblical.BiblicalType.OldTestament);
        // description is a JSON object held as a string.
        var lujan = Asset<MarianAdvocation>("ID", 20, "name", "Virgen de Luján", "art", Blank("lujan"), "country", "AR",
            "prayer", "Madre de Luján, ruega por nosotros", "festivalDate", "8 de mayo",
            "description", "{\"country\":\"AR\",\"place\":\"Luján\",\"abstract\":\"Patrona de la Argentina\"}");
        var mercy = Asset<WorkOfMercy>("ID", 30, "name", "Dar de comer al hambriento", "art", Blank("comer"));
        g.LocalCards = new CardData[] { moses, lujan, mercy };

        g.CardDB = Obj("CardDB").Add<CardDB>("itemTypes", g.ItemTypes, "consumables", consumables.ToArray(),
            "localCards", g.LocalCards, "itemPrefabs", new[] { g.CoinPrefab, g.FoodPrefab, g.PrayerPrefab },
            "cardPrefab", g.CardPrefab, "videoPrefabs", new[] { g.VideoPrefab });
    }

    /// <summary>A map item prefab: the item, its collider, and the model (with its Animator) the item resets on reuse.</summary>
    static GameObject ItemPrefab<T>(string name, params object[] fields) where T : Item
    {
        var prefab = Host.Prefab(name);
        var model = Obj("Model", prefab);
        model.Add<Animator>();
        Obj("Mesh", model);
        prefab.Add<Collider>();
        prefab.Add<T>(fields);
        return prefab;
    }
}

/// <summary>The core's shared objects; the other parts of the InGame scene hang theirs on these.</summary>
public partial class InGame
{
    /// <summary>
    /// Networking and DataContainer hold the same object, set in BuildInGameCore.
    /// </summary>
    public GameObject Canvas, Hud, Player, Networking, DataContainer, VideoPopup, MessagesBadge;
    public LocalPlayer LocalPlayer;
    public LocalPlayerUI PlayerUI;
    public Text CoinsText, ScoreText, ProfileCoinsText;
    public Image[] ProfilePhotos;
    public FloatingTextSpawner FloatingText;
    public AuthService Auth;
    public PickerControllerV2 Picker;
    public Button PickImageButton;
    public LanguageController Language;
    public LocationManager Location;
    public GoMap.GOMap Map;
    public MapManager MapManager;
    public CardDB CardDB;
    public CardData[] LocalCards;
    public ScriptableObjects.ItemType[] ItemTypes;
    public GameObject CoinPrefab, FoodPrefab, PrayerPrefab, CardPrefab, VideoPrefab, AvatarPrefab;
    public PlayersManager Players;
    public NetworkItemsManager ItemsNetwork;
    public NetworkPlayersManager PlayersNetwork;
}
