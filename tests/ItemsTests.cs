/*
 * Drives the running game through taps, clicks, GPS moves and frame steps, then checks
 * LocalPlayerData, HUD texts, sounds and the events left in GameServer.Emitted. Near moves a
 * chosen map item a set number of metres east of the player, so reach can be controlled exactly.
 * Answer plays a card's trivia by looking up the shown question in DemoServer.Questions to pick
 * the right or wrong button. Most checks come only after Host.Step or Host.StepSeconds, because
 * refills, emits and animations land over later frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using SocketIO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Pick-ups, card trivia, stats and HUD, recharge, album, video and ad rewards, and their rules.</summary>
public class ItemsTests : GameTest
{
    LocalPlayerData Data => Game.LocalPlayer.localPlayerData;

    /// <summary>The first map item of type T (with that item id, if given), moved that many metres east of the player.</summary>
    T Near<T>(float metres, int itemId = -1) where T : Item
    {
        // itemId is the catalogue id, so Near<Card>(20, 10) takes the card with id 10 and puts it
        // 20 m east; -1 takes any item, and First throws when nothing matches. Only the transform
        // moves, so temporalData keeps the server's coordinates.
        var item = Object.FindObjectsOfType<T>().First(i => itemId < 0 || i.temporalData.itemId == itemId);
        item.transform.position = Game.Player.transform.position + new Vector3(metres, 0, 0);
        return item;
    }

    static List<JSONObject> Sent(string ev) => GameServer.Emitted.Where(e => e.ev == ev).Select(e => e.data).ToList();

    /// <summary>
    /// Parses the JSON number text with the invariant culture, so a dot decimal parses whatever the
    /// current culture.
    /// </summary>
    static float Num(JSONObject j) => float.Parse(j.ToString(), CultureInfo.InvariantCulture);

    static void Click(Component c) => EventSystem.Click(c.gameObject);

    /// <summary>
    /// Transform.Find gives null for a missing path, so a wrong path ends in a
    /// NullReferenceException here rather than a null result.
    /// </summary>
    static T Find<T>(GameObject root, string path) => root.transform.Find(path).GetComponent<T>();

    /// <summary>Taps the card, waits for its question and answers it right or wrong; returns the question asked.</summary>
    static string Answer(Card card, bool right)
    {
        // Three frames let the getQuestion round trip fill the panel. The truth is then found by
        // matching the shown text against DemoServer.Questions for the card's id, and True is
        // clicked only when truth equals right: a true statement answered wrong clicks False.
        Host.Tap(card.gameObject);
        Host.Step(3);
        string q = Game.Trivia.pregunta.text;
        bool truth = DemoServer.Questions[card.temporalData.itemId].First(x => x.text == q).answer;
        Click(truth == right ? Game.TriviaTrue : Game.TriviaFalse);
        Host.Step(3);
        return q;
    }

    /// <summary>
    /// Name of the last one-shot clip on SoundManager's private sfxSource, or null if none has
    /// played.
    /// </summary>
    static string LastSound() => Host.Get<AudioSource>(SoundManager.Instance, "sfxSource").LastOneShot?.name;

    [Fact]
    public void J17_PickUps_CoinFoodAndPrayerWithinReach()
    {
        EnterGame();
        uint coins = Data.Coins;
        Assert.All(new[] { Game.CoinsText, Game.ProfileCoinsText }, t => Assert.Equal(coins.ToString(), t.text));
        // The player walks to a few metres of the coin: the avatar follows the GPS.
        var coin = Object.FindObjectsOfType<Coin>().First();
        // 0.00003° south of the coin is about 3.3 m at 111195 m per degree, inside the 5 m check.
        Game.Location.SetLocation(coin.temporalData.lat - 0.00003, coin.temporalData.lng);
        Host.Step();
        Assert.True(Vector3.Distance(Game.Player.transform.position, coin.transform.position) < 5);
        // The coin is credited and its sound played on the tap itself; the pickUpItem emit with
        // map id and player id needs the following frames.
        Host.Tap(coin.gameObject);
        Assert.Equal(coins + 1, Data.Coins);
        Assert.Equal("moneda", LastSound());
        Host.Step(3);
        var sent = Sent("pickUpItem").Single();
        Assert.Equal(coin.temporalData.id.ToString(), sent["id"].str);
        Assert.Equal(GameManager.Instance.User.id.ToString(), sent["playerId"].str);
        Assert.True(coin.IsDirty);
        Assert.Equal((coins + 1).ToString(), Game.CoinsText.text);

        // Low stats let the food and Spirituality pick-ups, each 10 m away, visibly refill hunger
        // and spirituality to 1 within 3 seconds; with the coin that makes three pickUpItem emits.
        Data.hunger = 0.2f;
        Data.spirituality = 0.3f;
        Host.Tap(Near<Food>(10).gameObject);
        Assert.Equal("otrositem-ej2", LastSound());
        Host.Tap(Near<Spirituality>(10).gameObject);
        Assert.Equal("otrositem-ej", LastSound());
        Host.StepSeconds(3);
        Assert.Equal(1f, Data.hunger, 3);
        Assert.Equal(1f, Data.spirituality, 3);
        Assert.Equal(3, Sent("pickUpItem").Count);
    }

    [Fact]
    public void J18_CardTrivia_RightAnswerCollectsTheCard_WrongOneAsksAgain()
    {
        EnterGame();
        var sm = Game.Trivia.GetComponent<Animator>();
        var moses = Near<Card>(20, 10);
        uint score = Game.LocalPlayer.humanPlayerData.Score;
        // A right answer asks one question for item 10, shows the card's character name and art,
        // sets OpenTrivia and Correct, and sends setAnswer with "true".
        Answer(moses, true);
        Assert.Equal("10", Sent("getQuestion").Single()["itemId"].str);
        Assert.EndsWith("Soy Moisés", Game.Trivia.nombrePersonaje.text);
        Assert.Same(moses.data.art, Game.Trivia.imagen.sprite);
        Assert.True(sm.GetBool("OpenTrivia") && sm.GetBool("Correct"));
        Assert.Equal("true", Sent("setAnswer").Single()["responseCorrect"].str);
        Assert.Equal("correcta", LastSound());

        // The card is collected only when the panel closes: then it enters the album, pickUpItem
        // is sent and the score grows by DemoServer.CardScore.
        Click(Game.TriviaClose);
        Host.Step(3);
        Assert.Same(moses.data, Data.album.GetAlbumCards<Biblical>().Single());
        Assert.Equal(moses.temporalData.id.ToString(), Sent("pickUpItem").Single()["id"].str);
        Assert.Equal(score + DemoServer.CardScore, Game.LocalPlayer.humanPlayerData.Score);
        Assert.Equal((score + DemoServer.CardScore).ToString(), Game.ScoreText.text);
        Host.StepSeconds(5);
        Assert.Contains(Game.FloatingText.GetComponentsInChildren<Text>(), t => t.text == "+" + DemoServer.CardScore);
        Assert.False(moses.gameObject.activeSelf);

        var virgin = Near<Card>(20, 20);
        // A wrong answer on card 20 sends "false", marks the card dirty and at once requests a
        // second, different question for the same item.
        string first = Answer(virgin, false);
        Assert.Equal("false", Sent("setAnswer").Last()["responseCorrect"].str);
        Assert.Equal("incorrecta", LastSound());
        Assert.Equal(2, Sent("getQuestion").Count(d => d["itemId"].str == "20"));
        Assert.NotEqual(first, Game.Trivia.pregunta.text);
        Assert.True(virgin.IsDirty && sm.GetBool("Incorrect"));
        Host.StepSeconds(1);
        // One second later the trivia's grayscale material has reached Color.gray.
        var grey = Host.Get<Material>(Game.Trivia.GetComponentInChildren<MaterialLerpGrayscaleOvertime>(), "material");
        Assert.Equal(Color.gray, grey.color);
    }

    [Fact]
    public void J19_StatsAndHud_FallShowAndFlagLowStats()
    {
        // The demo account's extraData is rewritten before entering, so the profile image arrives
        // as a 6×6 PNG and every profile photo must be 6 px wide.
        var account = DemoServer.Accounts[DemoServer.Email];
        var extra = JObject.Parse((string)account["extraData"]);
        extra["imagenPerfil"] = Convert.ToBase64String(new Texture2D(6, 6).EncodeToPNG());
        account["extraData"] = extra.ToString();
        EnterGame();
        Assert.All(Game.ProfilePhotos, p => Assert.Equal(6, p.sprite.texture.width));
        Assert.Equal(GameManager.Instance.User.score.ToString(), Game.ScoreText.text);

        float hunger = Data.hunger, thirst = Data.thirst, spirit = Data.spirituality;
        // Ten seconds make all three stats fall. The hunger clock's fill then equals hunger, and
        // its text is hunger × 100 in format ##0, so 0.873 shows "87 / 100".
        Host.StepSeconds(10);
        Assert.True(Data.hunger < hunger && Data.thirst < thirst && Data.spirituality < spirit);
        var clock = Game.Hud.transform.Find("RelojComida");
        Assert.Equal(Data.hunger, Find<Image>(clock.gameObject, "Fill").fillAmount, 3);
        Assert.Equal((Data.hunger * 100).ToString("##0") + " / 100", Find<Text>(clock.gameObject, "Text").text);

        // An empty stat raises the low flag and hides that stat's items (bread) until it refills.
        var coin = Object.FindObjectsOfType<Coin>().First();
        var food = Near<Food>(10);
        // Hunger 0.04 shows "4 / 100", raises onLowResource and hides the food item while the coin
        // stays.
        Data.hunger = 0.04f;
        Host.StepSeconds(0.3f);
        Assert.True(clock.GetComponent<Animator>().GetBool("onLowResource"));
        Assert.Equal("4 / 100", Find<Text>(clock.gameObject, "Text").text);
        Assert.True(coin.gameObject.activeSelf);
        Assert.False(food.gameObject.activeSelf);

        // Refilling pops the clock above scale 1 and back to one within 3 seconds, with the flag
        // cleared and the food shown again.
        Game.LocalPlayer.FillHunger(1f);
        Host.StepSeconds(0.3f);
        Assert.True(clock.localScale.x > 1f);
        Host.StepSeconds(3);
        Assert.Equal(Vector3.one, clock.localScale);
        Assert.False(clock.GetComponent<Animator>().GetBool("onLowResource"));
        Assert.True(food.gameObject.activeSelf);
    }

    [Fact]
    public void J20_Recharge_OpensUnderFivePercent_FillsAndCharges_OrOpensDenarius()
    {
        EnterGame();
        var panel = Game.Recharge.transform.GetChild(0).gameObject;
        Click(Game.RechargeButtons[0]);
        Assert.False(panel.activeSelf);

        // At 3% with 50 coins the panel opens and shows the percentage; recharging costs 10 coins
        // (50 to 40) and refills hunger to 1 within 3 seconds.
        Data.hunger = 0.03f;
        Data.Coins = 50;
        Click(Game.RechargeButtons[0]);
        Assert.True(panel.activeSelf);
        Assert.Equal(LanguageController.GetTranslatedLabel("lblYouHave") + " 3%", Find<Text>(panel, "CurrentPorcent").text);
        Click(Find<Button>(panel, "BtnRecharge"));
        Assert.False(panel.activeSelf);
        Assert.Equal(40u, Data.Coins);
        Host.StepSeconds(3);
        Assert.Equal(1f, Data.hunger, 3);

        // Thirst 0.01 with 9 coins, fewer than the 10 charged for hunger: the denarius popup shows
        // 9, no coins are taken, and thirst drops further.
        Data.thirst = 0.01f;
        Data.Coins = 9;
        Click(Game.RechargeButtons[1]);
        Click(Find<Button>(panel, "BtnRecharge"));
        Host.Step();
        Assert.True(Game.DenariusPopup.gameObject.activeSelf);
        Assert.Equal("9", Host.Get<Text>(Game.DenariusPopup, "_denariusCount").text);
        Assert.Equal(9u, Data.Coins);
        Assert.True(Data.thirst < 0.01f);
    }

    [Fact]
    public void J21_Album_CountsFillsOwnedRowsAndDetailPanels()
    {
        EnterGame();
        // Card 10 is added twice and cards 20 and 21 once. Cant counts distinct cards, so biblical
        // shows 1 with fill 1/3, and saints shows 1 with fill 1.
        foreach (int id in new[] { 10, 10, 20, 21 }) Game.LocalPlayer.AddCard(CardDB.Instance.SearchByID(id));
        Click(Game.AlbumButton);
        Assert.Equal("1", Find<Text>(Game.Album, "biblical/Cant").text);
        Assert.Equal(1f / 3, Find<Image>(Game.Album, "biblical/Fill").fillAmount, 3);
        Assert.Equal("1", Find<Text>(Game.Album, "marianAdvocation/Cant").text);
        Assert.Equal("1", Find<Text>(Game.Album, "saintsAndBlessed/Cant").text);
        Assert.Equal(1f, Find<Image>(Game.Album, "saintsAndBlessed/Fill").fillAmount);
        // Owned rows show the card art, unowned card 11 has no sprite, and card 10's quantity text
        // is 2.
        Assert.Same(CardDB.Instance.SearchByID(10).art, Find<Image>(Game.Album, "biblical/10/Art").sprite);
        Assert.Null(Find<Image>(Game.Album, "biblical/11/Art").sprite);
        Assert.Equal("2", Find<Text>(Game.Album, "biblical/10/Qty/Text").text);

        var details = new[] { ("biblical/10", "BiblicalDetail", "Book", "Éxodo"), ("marianAdvocation/20", "MarianDetail", "Name", "Virgen de Guadalupe"),
            ("saintsAndBlessed/21", "SaintDetail", "Place", "Asís") };
        foreach (var (row, panel, field, text) in details)
        {
            // Each owned row opens its detail panel under the canvas with the card's field filled;
            // the panel is shut before the next row.
            Click(Find<Button>(Game.Album, row));
            var detail = Game.Canvas.transform.Find(panel).gameObject;
            Assert.True(detail.activeSelf);
            Assert.Equal(text, Find<Text>(detail, field).text);
            detail.SetActive(false);
        }
    }

    [Fact]
    public void J22_VideoRewards_PopupPlaysByType_EndRewards_EscapeDoesNot()
    {
        EnterGame();
        var player = Game.Videos.GetComponent<VideoPlayer>();
        uint coins = Data.Coins, score = Game.LocalPlayer.humanPlayerData.Score;
        // Tapping a video item opens the popup titled with the translated JMJ label; accepting
        // streams a jmj_ file from DemoServer.VideoApi in landscape.
        Host.Tap(Near<Video>(10).gameObject);
        Host.Step();
        Assert.True(Game.VideoPopup.activeSelf);
        Assert.Equal(LanguageController.GetTranslatedLabel("JMJ") + "?", Game.PopVideo.name.text);
        Click(Game.VideoAccept);
        Host.Step(2);
        Assert.StartsWith(DemoServer.VideoApi + "jmj_", player.url);
        Assert.True(player.isPlaying);
        Assert.Equal(ScreenOrientation.Landscape, Screen.orientation);
        Host.StepSeconds(6);
        // Watching to the end gives 5 coins and 10 score and returns to portrait.
        Assert.Equal(coins + 5, Data.Coins);
        Assert.Equal(score + 10, Game.LocalPlayer.humanPlayerData.Score);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);

        // A JFP_familia item plays a VideoClip instead of a URL; Escape stops it with no reward
        // but still returns to portrait.
        Game.LocalPlayer.OpenVideo(SceneKit.Blank("JFP_familia"));
        Host.Step();
        Click(Game.VideoAccept);
        Host.Step(2);
        Assert.Equal(VideoSource.VideoClip, player.source);
        Assert.True(player.isPlaying);
        Input.PressKey(KeyCode.Escape);
        Host.StepSeconds(6);
        Assert.Equal(coins + 5, Data.Coins);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);

        // The free video adds 10 coins and 250 score, bringing the totals to +15 and +260; the
        // popup closes but its first child stays active.
        Click(Game.FreeVideoButton);
        Host.StepSeconds(6);
        Assert.Equal(coins + 15, Data.Coins);
        Assert.Equal(score + 260, Game.LocalPlayer.humanPlayerData.Score);
        Assert.False(Game.VideoPopup.activeSelf);
        Assert.True(Game.VideoPopup.transform.GetChild(0).gameObject.activeSelf);

        // The stream fails while preparing: the video and its loading canvas close, with no reward.
        VideoPlayer.Urls.Clear();
        Game.LocalPlayer.OpenVideo(SceneKit.Blank("JMJ_jornada"));
        Host.Step();
        Click(Game.VideoAccept);
        Host.Step(3);
        Assert.False(Game.Videos.transform.Find("VideoCanvas/Loading").gameObject.activeSelf);
        Assert.False(Game.Videos.transform.Find("VideoCanvas").gameObject.activeSelf);
        Assert.Equal(coins + 15, Data.Coins);
    }

    [Fact]
    public void J23_RewardedAds_TwentyCoinsAndStatus_NoAdsText()
    {
        EnterGame();
        Click(Game.AdsButton);
        var coinsText = Find<Text>(Game.AdsPanel, "TxtMonedas");
        Assert.Equal(Data.Coins.ToString(), coinsText.text);
        uint coins = Data.Coins;
        // Two clicks in a row show NoAdsText and give one reward of 20, which reaches
        // updatePlayerStatus and the panel text; a later click hides NoAdsText.
        Click(Game.ShowAdButton);
        Click(Game.ShowAdButton);
        Assert.True(Game.NoAdsText.gameObject.activeSelf);
        Host.Step(4);
        Assert.Equal(coins + 20, Data.Coins);
        Assert.Equal(coins + 20, Num(Sent("updatePlayerStatus").Last()["monedas"]));
        Assert.Equal((coins + 20).ToString(), coinsText.text);
        Click(Game.ShowAdButton);
        Assert.False(Game.NoAdsText.gameObject.activeSelf);

        // The controller destroyed and built again: one reward per ad, not one per controller ever started.
        var ads = Object.Instantiate(Game.Ads.gameObject, Game.Ads.transform.parent);
        Object.Destroy(Game.Ads.gameObject);
        Host.Step(4);
        coins = Data.Coins;
        Click(Find<Button>(ads, "Panel/BtnVerAnuncio"));
        Host.Step(4);
        Assert.Equal(coins + 20, Data.Coins);
    }

    [Theory]
    [InlineData(79f, true)]
    [InlineData(80f, true)]
    [InlineData(81f, false)]
    public void Rule_GrabDistance_OnlyTapsWithinReachPickUp(float metres, bool picked)
    {
        EnterGame();
        uint coins = Data.Coins;
        // Reach ends at 80 m inclusive: the coin is taken at 79 and 80 m and ignored at 81, and
        // pickUpItem is sent only when it is taken.
        Host.Tap(Near<Coin>(metres).gameObject);
        Host.Step(3);
        Assert.Equal(picked ? coins + 1 : coins, Data.Coins);
        Assert.Equal(picked ? 1 : 0, Sent("pickUpItem").Count);
    }

    [Fact]
    public void Rule_DirtyItem_GivesNothingTwice()
    {
        EnterGame();
        var moses = Near<Card>(10, 10);
        Answer(moses, true);
        Click(Game.TriviaClose);
        Host.Step(3);
        Assert.True(moses.IsDirty);
        uint score = Game.LocalPlayer.humanPlayerData.Score;
        // A collected card stays dirty, so tapping it again asks no question, sends no pickUpItem
        // and adds no score.
        Host.Tap(moses.gameObject);
        Host.Step(3);
        Assert.Single(Sent("getQuestion"));
        Assert.Single(Sent("pickUpItem"));
        Assert.Equal(score, Game.LocalPlayer.humanPlayerData.Score);

        var virgin = Near<Card>(10, 20);
        // A card answered wrong and then closed also stays dirty, so tapping asks nothing and the
        // album holds only card 10.
        Answer(virgin, false);
        Click(Game.TriviaClose);
        int asked = Sent("getQuestion").Count;
        Host.Tap(virgin.gameObject);
        Host.Step(3);
        Assert.Equal(asked, Sent("getQuestion").Count);
        Assert.Single(Data.album.GetAlbumCards<CardData>());
    }

    [Theory]
    [InlineData(0.9f, 1f)]
    [InlineData(0.00001f, 0f)]
    public void Rule_Stats_StayWithinZeroAndOne(float start, float expected)
    {
        EnterGame();
        Data.hunger = start;
        // 0.9 plus food must clamp at 1, and 0.00001 after 3 seconds of decay must stop at 0; the
        // clock then reads "100 / 100" or "0 / 100".
        if (expected > start) Host.Tap(Near<Food>(10).gameObject);
        Host.StepSeconds(3);
        Assert.Equal(expected, Data.hunger, 3);
        Assert.InRange(Data.hunger, 0f, 1f);
        Assert.Equal(expected * 100 + " / 100", Find<Text>(Game.Hud, "RelojComida/Text").text);
    }

    [Theory]
    [InlineData(5u, true)]
    [InlineData(4u, false)]
    public void Rule_TriviaRetry_CostsFiveCoins(uint coins, bool retried)
    {
        EnterGame();
        var virgin = Near<Card>(10, 20);
        Answer(virgin, false);
        // Coins are set after the wrong answer, so only the retry's price counts. With 5 the retry
        // takes all 5, clears the dirty mark and sends monedas 0; with 4 the no-coins popup opens
        // and nothing changes.
        Data.Coins = coins;
        Click(Game.TriviaRetry);
        Host.Step(2);
        Assert.Equal(retried ? 0u : coins, Data.Coins);
        Assert.Equal(!retried, Game.NoCoinsPopup.activeSelf);
        Assert.Equal(!retried, virgin.IsDirty);
        if (retried) Assert.Equal(0f, Num(Sent("updatePlayerStatus").Last()["monedas"]));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    public void Rule_Album_QuantityPerCardId(int copies)
    {
        EnterGame();
        // With some copies of card 10 and one of card 11, the Qty text always shows the count, but
        // its badge is active only above one copy.
        for (int i = 0; i < copies; i++) Game.LocalPlayer.AddCard(CardDB.Instance.SearchByID(10));
        Game.LocalPlayer.AddCard(CardDB.Instance.SearchByID(11));
        Click(Game.AlbumButton);
        Assert.Equal(copies.ToString(), Find<Text>(Game.Album, "biblical/10/Qty/Text").text);
        Assert.Equal(copies > 1, Game.Album.transform.Find("biblical/10/Qty").gameObject.activeSelf);
        Assert.Equal("1", Find<Text>(Game.Album, "biblical/11/Qty/Text").text);
        Assert.False(Game.Album.transform.Find("biblical/11/Qty").gameObject.activeSelf);
    }
}
