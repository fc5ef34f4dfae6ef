/*
 * Integration tests that play the game against the in-process GameServer. Each test enters the
 * game with EnterGame or Login, then pushes server events or moves the simulated GPS, advances
 * frames with Host.Step or Host.StepSeconds, and checks both the scene and the events the client
 * emitted. GameServer.Emitted is the shared record of those emissions, and Sent reads it in order.
 * Avatar, Avatars and MapItem search the live scene on every call, so they only see spawns and
 * removals after frames have run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GoShared;
using ImageAndVideoPicker;
using NorviRen.FollowDORLATRA.Networking;
using SocketIO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class InGameTests : GameTest
{
    /// <summary>
    /// 6371008.8 × π / 180 ≈ 111195 metres per degree of latitude; Move divides by it, so Move(300)
    /// adds about 0.002698 degrees.
    /// </summary>
    const double MetresPerDegree = 6371008.8 * Math.PI / 180;
    static double Lat => GameScenes.DeviceLatitude;
    static double Lng => GameScenes.DeviceLongitude;

    /// <summary>
    /// Keeps emission order and filters by event name; the list is a snapshot, so a count taken
    /// before a step must be read again after it.
    /// </summary>
    static List<JSONObject> Sent(string ev) => GameServer.Emitted.Where(e => e.ev == ev).Select(e => e.data).ToList();

    /// <summary>
    /// The local player's own HumanPlayer is skipped, so the signed-in user's id gives null; an
    /// avatar whose humanPlayerData is still null never matches.
    /// </summary>
    static HumanPlayer Avatar(string id) =>
        Object.FindObjectsOfType<HumanPlayer>().FirstOrDefault(h => !(h is LocalPlayer) && h.humanPlayerData?.ID == id);

    static int Avatars => Object.FindObjectsOfType<HumanPlayer>().Count(h => !(h is LocalPlayer));

    /// <summary>
    /// Matches temporalData.id, the map instance id such as 104, not the catalogue itemId that
    /// ItemsTests' Near filters on.
    /// </summary>
    static Item MapItem(int id) => Object.FindObjectsOfType<Item>().FirstOrDefault(i => i.temporalData?.id == id);

    static bool LoadingShown => Host.Get<GameObject>(LoadingScreen.Instance, "loadingPanel").activeSelf;

    /// <summary>
    /// The handler is removed in finally, so a throwing action does not leave it attached for later
    /// tests; only the message and log type are kept.
    /// </summary>
    static List<(string text, LogType type)> Logs(Action act)
    {
        var logs = new List<(string, LogType)>();
        Application.LogCallback add = (c, s, t) => logs.Add((c, t));
        Application.logMessageReceived += add;
        try { act(); } finally { Application.logMessageReceived -= add; }
        return logs;
    }

    /// <summary>
    /// The offset is added to GameScenes.DeviceLatitude, not to Game.Location's current latitude,
    /// so successive calls place the player at absolute distances from that point instead of adding
    /// up.
    /// </summary>
    static void Move(double metresNorth) => Game.Location.SetLocation(Lat + metresNorth / MetresPerDegree, Lng);

    [Theory, InlineData(true), InlineData(false)]
    public void J12_EnterGame_PlayerFromUser_ItemsLoaded_ThenInGame(bool serverItems)
    {
        // The Images cache is deleted first, so in the server-items case the File.Exists check
        // below can only pass if this run downloaded the art.
        var images = Path.Combine(Application.persistentDataPath, "Images");
        if (Directory.Exists(images)) Directory.Delete(images, true);
        EnterGame(serverItems);

        var user = GameManager.Instance.User;
        var me = Game.LocalPlayer;
        Assert.Same(NetworkService.Instance, Host.Get<NetworkService>(typeof(NetworkItemsManager), "_ns"));
        Assert.Equal((user.id.ToString(), user.nickname, (uint)user.score), (me.humanPlayerData.ID, me.humanPlayerData.Name, me.humanPlayerData.Score));
        Assert.Equal((uint)user.monedas, me.localPlayerData.Coins);
        // Stats are the user's fields divided by 100, compared to two decimals: energia 75 would
        // give hunger 0.75.
        Assert.Equal(user.energia / 100f, me.localPlayerData.hunger, 2);
        Assert.Equal(user.hidratacion / 100f, me.localPlayerData.thirst, 2);
        Assert.Equal(user.salud / 100f, me.localPlayerData.spirituality, 2);
        Assert.Same(me.GetComponent<CardAlbum>(), me.localPlayerData.album);

        var events = GameServer.Emitted.Select(e => e.ev).ToList();
        int inGame = events.IndexOf("inGame");
        if (serverItems)
        {
            // IndexOf gives -1 when getItems is missing, so the lower bound 0 also proves it was
            // sent, and the upper bound proves it came before inGame.
            Assert.InRange(events.IndexOf("getItems"), 0, inGame);
            Assert.True(File.Exists(Path.Combine(images, "Items", "10")));
            Assert.Equal(8, Game.CardDB.SearchByID<Biblical>(10).art.texture.width);
        }
        else
        {
            Assert.DoesNotContain("getItems", events);
            // Without server items, card 10 is the very object held in Game.LocalCards.
            Assert.Same(Game.LocalCards[0], Game.CardDB.SearchByID(10));
        }
        var sent = GameServer.Emitted[inGame].data;
        Assert.Equal(user.id.ToString(), sent["id"].str);
        Assert.Equal(Lat.ToString(), sent["latitud"].str);
        Assert.Equal(Lng.ToString(), sent["longitud"].str);
        Assert.NotNull(sent["compass"]);
        Assert.Equal(user.tipo, sent["tipo"].str);
    }

    [Fact]
    public void J13_Connection_PopupFollowsSocket_OutGameOnMenuAndQuit()
    {
        EnterGame();
        var ns = NetworkService.Instance;
        var popup = Host.Get<GameObject>(ns, "_popUpNoConnection");
        var states = new List<bool>();
        // OnServerConnected reports each state change, so one socket close must give exactly one
        // false and reopening must add one true.
        ns.OnServerConnected += states.Add;

        GameServer.Close();
        Host.Step(2);
        Assert.Equal(new[] { false }, states);
        // The popup follows a periodic check rather than the event, so the test waits up to 400
        // frames for it to show and later to hide.
        Assert.True(Host.RunUntil(() => popup.activeSelf, 400), "periodic check did not show the popup");
        GameServer.Open();
        Host.Step(2);
        Assert.Equal(new[] { false, true }, states);
        Assert.True(Host.RunUntil(() => !popup.activeSelf, 400), "periodic check did not hide the popup");

        GameServer.Close();
        Host.Step(2);
        // With the socket closed, an emit shows the popup at once without waiting for the periodic
        // check; an emit after reopening hides it.
        ns.EmitToServer(new JSONObject(), "refreshMessagesAndInvitations");
        Assert.True(popup.activeSelf);
        GameServer.Open();
        Host.Step(2);
        ns.EmitToServer(new JSONObject(), "refreshMessagesAndInvitations");
        Assert.False(popup.activeSelf);

        string id = GameManager.Instance.User.id.ToString();
        // Leaving for the Menu scene sends one outGame with the user id; quitting sends a second
        // one.
        SceneManager.LoadScene("Menu");
        Host.Step(2);
        Assert.Equal(new[] { id }, Sent("outGame").Select(d => d["id"].ToString()));
        Host.Quit();
        Host.Step(2);
        Assert.Equal(2, Sent("outGame").Count);
    }

    [Fact]
    public void J14_OtherPlayers_SpawnMoveLeave_PositionAndStatusSent()
    {
        EnterGame();
        var user = GameManager.Instance.User;
        Assert.Equal(2, Avatars);
        Assert.Null(Avatar(user.id.ToString()));
        var juan = DemoServer.OnlinePlayers[0];
        // The first online demo player stands at the device position plus its dLat/dLng offset,
        // converted to scene space.
        Assert.True(Vector3.Distance(new Coordinates(Lat + juan.dLat, Lng + juan.dLng).convertCoordinateToVector(),
            Avatar(juan.id).transform.position) < 0.01f);
        Assert.Equal(juan.nickname, Avatar(juan.id).humanPlayerData.Name);

        JSONObject Player(string id, double lat) { var j = new JSONObject(); j.AddField("player", DemoServer.MapPlayerJson(id, "p" + id, "cz_m_12", lat, Lng)); return j; }
        // One known player moves 0.001° north (about 111 m), player 43 appears and player 42
        // disconnects, so the remote count stays at 2.
        GameServer.Push("updatePlayerPosition", Player(juan.id, Lat + 0.001));
        GameServer.Push("updatePlayerPosition", Player("43", Lat - 0.001));
        GameServer.Push("disconnectPlayer", new JSONObject("{\"data\":{\"id\":\"42\"}}"));
        Host.Step(2);
        Assert.True(Vector3.Distance(new Coordinates(Lat + 0.001, Lng).convertCoordinateToVector(), Avatar(juan.id).transform.position) < 0.01f);
        Assert.NotNull(Avatar("43"));
        Assert.Null(Avatar("42"));
        Assert.Equal(2, Avatars);

        Move(50);
        var pos = Sent("updatePlayerPosition").Last();
        Assert.Equal((user.id.ToString(), Game.Location.currentLocation.latitude.ToString()), (pos["id"].str, pos["latitud"].str));
        // Inside UnderCommaCulture the sent coordinates must still equal the invariant-culture
        // text of the location.
        UnderCommaCulture(() => Move(60));
        pos = Sent("updatePlayerPosition").Last();
        var c = Game.Location.currentLocation;
        Assert.Equal((c.latitude.ToString(CultureInfo.InvariantCulture), c.longitude.ToString(CultureInfo.InvariantCulture)), (pos["latitud"].str, pos["longitud"].str));

        // Fifteen seconds add exactly one status emit; the pause and focus-loss messages together
        // add two more, for +3 in all.
        int status = Sent("updatePlayerStatus").Count;
        Assert.True(status >= 1);
        Host.StepSeconds(15);
        Assert.Equal(status + 1, Sent("updatePlayerStatus").Count);
        Host.SendToAll("OnApplicationPause", true);
        Host.SendToAll("OnApplicationFocus", false);
        Host.Step();
        var last = Sent("updatePlayerStatus");
        Assert.Equal(status + 3, last.Count);
        float F(JSONObject j) => float.Parse(j.ToString(), CultureInfo.InvariantCulture);
        var data = Game.LocalPlayer.localPlayerData;
        // The payload turns stats back into 0–100 numbers: spirituality 0.57 goes out as salud 57
        // and hunger as energia, while coins go out unchanged as monedas.
        Assert.Equal(data.spirituality * 100, F(last.Last()["salud"]), 1);
        Assert.Equal(data.hunger * 100, F(last.Last()["energia"]), 1);
        Assert.Equal(data.Coins, F(last.Last()["monedas"]));
    }

    [Fact]
    public void J15_MapCentre_MovesAndReEntersAfter300m()
    {
        EnterGame();
        // 200 m keeps the map centre, so no new inGame is sent; 350 m crosses the re-entry
        // distance and sends one with the new latitude and the compass heading.
        Move(200);
        Host.Step(2);
        Assert.Single(Sent("inGame"));
        Input.compass.magneticHeading = 12.5f;
        // Even under UnderCommaCulture the heading 12.5 must be sent as "12.5".
        UnderCommaCulture(() => { Move(350); Host.Step(2); });
        Input.compass.magneticHeading = 0;
        Assert.Equal(2, Sent("inGame").Count);
        Assert.Equal(Game.Location.currentLocation.latitude.ToString(), Sent("inGame").Last()["latitud"].str);
        Assert.Equal("12.5", Sent("inGame").Last()["compass"].str);
        Assert.Equal(Game.Location.currentLocation.latitude, Game.MapManager.CentralCoords.latitude);
        // 550 m from the device position is only 200 m from the new centre at 350 m, below the
        // threshold, so the count stays at 2.
        Move(550);
        Host.Step(2);
        Assert.Equal(2, Sent("inGame").Count);
    }

    [Theory, InlineData(290, 1), InlineData(310, 2)]
    public void MapCentre_Threshold_Is300m(double metres, int inGameEmits)
    {
        EnterGame();
        // 290 m keeps the single inGame from entering, while 310 m adds a second, so the re-entry
        // distance lies between the two.
        Move(metres);
        Host.Step(2);
        Assert.Equal(inGameEmits, Sent("inGame").Count);
    }

    [Fact]
    public void J16_MapItems_SpawnedAtCoordinates_RemoveDestroysCard()
    {
        EnterGame();
        Assert.False(LoadingShown);
        foreach (var i in DemoServer.CellItems)
        {
            // Each demo cell item n spawns as map id 100 + n at the device position plus its
            // offset; n = 4 gives item 104.
            var item = MapItem(100 + i.n);
            Assert.True(Vector3.Distance(new Coordinates(Lat + i.dLat, Lng + i.dLng).convertCoordinateToVector(), item.transform.position) < 0.01f);
        }
        // The map id decides the component: 101 Coin, 102 Food, 103 Spirituality and 106 Video,
        // while 104 is a Card whose data is CardDB's entry for id 10.
        Assert.IsType<Coin>(MapItem(101));
        Assert.IsType<Food>(MapItem(102));
        Assert.IsType<Spirituality>(MapItem(103));
        Assert.IsType<Video>(MapItem(106));
        var card = Assert.IsType<Card>(MapItem(104));
        Assert.Same(Game.CardDB.SearchByID(10), card.data);

        // A remove for 104 sets itemPicked only on that card's animator, not on 105's; after 4.5
        // seconds the card is inactive and MapItem no longer finds it.
        GameServer.Push("updateItem", new JSONObject("{\"action\":\"remove\",\"item\":{\"id\":104}}"));
        Host.Step(2);
        Assert.True(card.GetComponentInChildren<Animator>().GetBool("itemPicked"));
        Assert.False(MapItem(105).GetComponentInChildren<Animator>().GetBool("itemPicked"));
        Host.StepSeconds(4.5f);
        Assert.False(card.gameObject.activeSelf);
        Assert.Null(MapItem(104));

        var bread = MapItem(102);
        var unknown = new JSONObject();
        // Map item 107 names catalogue id 999, which the catalogue lacks, so it is never spawned.
        unknown.AddField("items", new JSONObject("[" + DemoServer.MapItemJson(107, 999, Lat, Lng, BoxedType.unboxed) + "]"));
        GameServer.Push("instantiateMapItems", unknown);
        Host.Step(2);
        Assert.Null(MapItem(107));
        // HideItemsByItemId filters by catalogue id, so id 1 hides the food at 102;
        // ExtractFromIdToFilter(1) takes id 1 out of the filter and the food shows again.
        NetworkItemsManager.HideItemsByItemId(1);
        Assert.False(bread.gameObject.activeSelf);
        NetworkItemsManager.ExtractFromIdToFilter(1);
        Assert.True(bread.gameObject.activeSelf);
    }

    [Fact]
    public void RepeatedIds_ItemsAndPlayersNotSpawnedTwice()
    {
        EnterGame();
        int items = Object.FindObjectsOfType<Item>().Length, avatars = Avatars;
        // Calling InitOnlinePlayer again sends a second inGame, and player 41 is pushed once more;
        // neither may add items or avatars.
        NetworkService.Instance.InitOnlinePlayer();
        GameServer.Push("updatePlayerPosition", new JSONObject("{\"player\":" + DemoServer.MapPlayerJson("41", "juanpablo", "cz_m_12", Lat, Lng) + "}"));
        Host.Step(3);
        Assert.Equal(2, Sent("inGame").Count);
        Assert.Equal(items, Object.FindObjectsOfType<Item>().Length);
        Assert.Equal(avatars, Avatars);
    }

    [Fact]
    public void UnknownIds_AndOtherActions_ChangeNothing()
    {
        EnterGame();
        int items = Object.FindObjectsOfType<Item>().Length;
        // Unknown player and item ids, and an updateItem action other than remove, must log no
        // exception and leave the counts and card 104's animation unchanged.
        var logs = Logs(() =>
        {
            GameServer.Push("disconnectPlayer", new JSONObject("{\"data\":{\"id\":\"99\"}}"));
            GameServer.Push("updateItem", new JSONObject("{\"action\":\"remove\",\"item\":{\"id\":999}}"));
            GameServer.Push("updateItem", new JSONObject("{\"action\":\"update\",\"item\":{\"id\":104}}"));
            Host.StepSeconds(5);
        });
        Assert.DoesNotContain(logs, l => l.type == LogType.Exception);
        Assert.Equal((items, 2), (Object.FindObjectsOfType<Item>().Length, Avatars));
        Assert.False(MapItem(104).GetComponentInChildren<Animator>().GetBool("itemPicked"));
    }

    [Fact]
    public void ConsumableIds_KeptOutOfCardDatabase()
    {
        var logs = Logs(() => EnterGame());
        var db = Game.CardDB;
        // Ids 0, 1 and 3 are items but not cards: SearchByID gives null, while GetItem still
        // returns their names.
        foreach (var (id, name) in new[] { (0, "Oración"), (1, "Pan"), (3, "Talento") })
        {
            Assert.Null(db.SearchByID(id));
            Assert.Equal(name, db.GetItem(id).ItemName);
        }
        // An unknown id gives the shared ServerItem.noneItem; the item count covers every
        // catalogue entry, consumables included.
        Assert.Same(ServerItem.noneItem, db.GetItem(999));
        Assert.Equal(DemoServer.Catalogue().Count, db.GetItemsCount());
        Assert.DoesNotContain(logs, l => l.type == LogType.Error || l.type == LogType.Exception);
    }

    [Fact]
    public void EmptyServerItemList_PlayerStillAnnounced()
    {
        // The empty answer must be in place before Login, which leads to the getItems request;
        // even with no items, inGame is sent once and the loading screen closes.
        GameServer.Answer("getItems", _ => new JSONObject("[]"));
        Login();
        Host.StepSeconds(5);
        Assert.Single(Sent("getItems"));
        Assert.Single(Sent("inGame"));
        Assert.False(LoadingShown);
    }

    [Theory]
    [InlineData(10, typeof(Biblical), ServerItem.Type.OldTestament)]
    [InlineData(12, typeof(Biblical), ServerItem.Type.NewTestament)]
    [InlineData(20, typeof(MarianAdvocation), ServerItem.Type.MarianAdvocation)]
    [InlineData(21, typeof(MarianAdvocation), ServerItem.Type.Saint)]
    [InlineData(30, typeof(WorkOfMercy), ServerItem.Type.Corporal)]
    public void CardKinds_BuiltFromTipo(int id, Type kind, ServerItem.Type type)
    {
        EnterGame();
        // The tipo picks both the card class and the ItemType: both testaments give Biblical,
        // MarianAdvocation and Saint both give MarianAdvocation, and Corporal gives WorkOfMercy.
        var card = Game.CardDB.SearchByID(id);
        Assert.IsType(kind, card);
        Assert.Equal(type, Game.CardDB.GetItem(id).ItemType);
        Assert.NotNull(card.art);
        if (card is Biblical b)
            Assert.Equal(type == ServerItem.Type.OldTestament ? Biblical.BiblicalType.OldTestament : Biblical.BiblicalType.NewTestament, b.type);
        if (card is MarianAdvocation m) Assert.Equal("Ruega por nosotros", m.prayer);
    }

    [Fact]
    public void J11_InGamePicture_SentAndShownOnSuccess()
    {
        EnterGame();
        var path = Path.Combine(Application.persistentDataPath, "gallery.png");
        // A 100×80 PNG is the gallery pick; the image sent is decoded from base64 and must be
        // 60×60, so the client resizes it before sending.
        File.WriteAllBytes(path, new Texture2D(100, 80).EncodeToPNG());
        AndroidPicker.ChosenImage = path;
        EventSystem.Click(Game.PickImageButton.gameObject);
        Host.Step(4);

        var sent = Sent("updateProfileImage").Single();
        Assert.Equal(GameManager.Instance.User.id.ToString(), sent["playerId"].ToString());
        var png = new Texture2D(2, 2);
        png.LoadImage(Convert.FromBase64String(sent["imagenPerfil"].str));
        Assert.Equal((60, 60), (png.width, png.height));
        Assert.All(Game.ProfilePhotos, i => Assert.Same(Game.Picker.texture, i.sprite.texture));

        var shown = Game.ProfilePhotos[0].sprite;
        // When the server answers success false, the emit still happens but the shown sprite is
        // kept.
        GameServer.Answer("updateProfileImage", _ => new JSONObject("{\"success\":false}"));
        EventSystem.Click(Game.PickImageButton.gameObject);
        Host.Step(4);
        Assert.Equal(2, Sent("updateProfileImage").Count);
        Assert.Same(shown, Game.ProfilePhotos[0].sprite);
    }
}
