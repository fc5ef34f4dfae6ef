/*
 * Drives the in-game points-of-interest panel and the ranking panel with simulated clicks and
 * taps, then checks the rows, map markers, server emits and popups that result. The static helpers
 * read panel state: Names and Shown project the row list in order, MapPoints collects markers
 * sorted by id, and OpenPanel enters the game, opens the panel and clicks category buttons in the
 * order given. Requests are checked through what GameServer.Emitted recorded. Two tests install
 * their own answers with GameServer.Answer before entering the game, so the rows come from known
 * data.
 */
using System;
using System.Globalization;
using System.Linq;
using GoDirections;
using Newtonsoft.Json;
using SocketIO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Points of interest (the panel, its filters, details and routes) and the rankings.</summary>
public class PlacesTests : GameTest
{
    /// <summary>
    /// Metres in one degree of latitude: the mean Earth radius in metres times π/180, about 111195
    /// m. Dividing a northward distance by it gives a latitude offset, so 499.6 m becomes roughly
    /// 0.004493 degrees.
    /// </summary>
    const double MetresPerDegree = 6371008.8 * Math.PI / 180;

    /// <summary>
    /// Each click is followed by three host steps so the handlers' effects are in place before the
    /// caller asserts. The path overload relies on Find succeeding under root.
    /// </summary>
    static void Click(GameObject go) { EventSystem.Click(go); Host.Step(3); }
    static void Click(GameObject root, string path) => Click(root.transform.Find(path).gameObject);
    static string Txt(Transform t, string path) => t.Find(path).GetComponent<Text>().text;
    /// <summary>
    /// The name is read by position: child 0 of a row is its icon image and child 1 its name text,
    /// so reordering a row prefab's children breaks this helper.
    /// </summary>
    static string[] Names() => Game.POIs.listaPuntos.Select(r => r.transform.GetChild(1).GetComponent<Text>().text).ToArray();
    /// <summary>
    /// One activeSelf flag per row, in list order, so filter results line up index by index with
    /// Names().
    /// </summary>
    static bool[] Shown() => Game.POIs.listaPuntos.Select(r => r.activeSelf).ToArray();
    /// <summary>
    /// Sorting by id makes the marker order independent of the order the scene enumerates objects.
    /// </summary>
    static POIItem[] MapPoints() => Object.FindObjectsOfType<POIItem>().OrderBy(p => p.id).ToArray();

    /// <summary>In the game with the points panel open and the given categories checked.</summary>
    void OpenPanel(params string[] categories)
    {
        EnterGame();
        Click(Game.POIsButton);
        // Categories are clicked in the order given, so naming one twice checks it and then
        // unchecks it.
        foreach (var c in categories) Click(Game.POIsPanel, "Categorias/Btn_" + c);
    }

    [Fact]
    public void J29_CategoryButtonListsNearbyPointsAndPutsThemOnTheMap()
    {
        // The panel is opened inside UnderCommaCulture. The assertion below still expects
        // invariant-culture coordinate strings, so the emitted lat and lng must not follow the
        // current culture's decimal separator.
        UnderCommaCulture(() => OpenPanel("church"));
        var ask = GameServer.Emitted.Single(e => e.ev == "nearPois").data;
        var here = Game.Location.currentLocation;
        Assert.Equal((here.latitude.ToString(CultureInfo.InvariantCulture), here.longitude.ToString(CultureInfo.InvariantCulture), "church"), (ask["lat"].str, ask["lng"].str, ask["type"].str));
        // Before any sorting, the rows keep the order in which the server returned them.
        Assert.Equal(new[] { "Parroquia San José", "Catedral Metropolitana", "Basílica de Luján" }, Names());
        var row = Game.POIs.listaPuntos[0].transform;
        Assert.Equal("icono_church", row.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal(("Av. Rivadavia 1200", "200 mts"), (Txt(row, "Direccion"), Txt(row, "Distancia")));
        Assert.Equal(new[] { "church-0", "church-1", "church-2" }, MapPoints().Select(p => p.id));
        Assert.All(Shown(), Assert.True);

        // A second click on the checked category hides every row and removes every marker.
        Click(Game.POIsPanel, "Categorias/Btn_church");
        Assert.All(Shown(), Assert.False);
        Assert.Empty(MapPoints());

        // Checking the category again sends a new nearPois request. The list still holds three
        // rows, so the answer does not append duplicates.
        Click(Game.POIsPanel, "Categorias/Btn_church");
        Assert.Equal(2, GameServer.Emitted.Count(e => e.ev == "nearPois"));
        Assert.Equal(3, Game.POIs.listaPuntos.Count);
        Assert.All(Shown(), Assert.True);
        Assert.Equal(3, MapPoints().Length);
    }

    [Fact]
    public void J30_DistanceFilterHideAllSortingMarkingAndTheChurchToggle()
    {
        OpenPanel("church");
        // The 1000 m filter hides only the third row. Clicking the same filter again clears it.
        Click(Game.POIsPanel, "Distancias/1000");
        Assert.Equal(new[] { true, true, false }, Shown());
        Click(Game.POIsPanel, "Distancias/1000");
        Assert.Equal(new[] { true, true, true }, Shown());

        Click(Game.POIsPanel, "BtnOrdenar");
        Assert.Equal(new[] { "Basílica de Luján", "Catedral Metropolitana", "Parroquia San José" }, Names());
        // The filter is applied and the list is sorted again. The hidden row is now first, which
        // is the same place that row took after the first sort, so the hidden flag travels with
        // its row.
        Click(Game.POIsPanel, "Distancias/1000");
        Click(Game.POIsPanel, "BtnOrdenar");
        Assert.Equal(new[] { false, true, true }, Shown());
        Click(Game.POIsPanel, "Distancias/1000");
        var mark = Game.POIs.listaPuntos[0].transform.Find("BtnMarcar");
        // Marking toggles the row's Seleccionado child on the first click and off on the second.
        Click(mark.gameObject);
        Assert.True(mark.Find("Seleccionado").gameObject.activeSelf);
        Click(mark.gameObject);
        Assert.False(mark.Find("Seleccionado").gameObject.activeSelf);

        Click(Game.POIsPanel, "BtnIglesiasMapa");
        Assert.All(Shown(), Assert.False);
        Assert.Empty(MapPoints());
        Click(Game.POIsPanel, "BtnIglesiasMapa");
        Assert.All(Shown(), Assert.True);
        Assert.Equal(3, MapPoints().Length);

        // Hide-all also unchecks the church button, clears its Check mark and sets the search
        // field to a single space.
        Click(Game.POIsPanel, "BtnOcultarTodo");
        Assert.All(Shown(), Assert.False);
        Assert.Empty(MapPoints());
        var church = Game.POIsPanel.transform.Find("Categorias/Btn_church");
        Assert.False(church.GetComponent<POIButton>().isChecked || church.Find("Check").gameObject.activeSelf);
        Assert.Equal(" ", Game.POIsPanel.transform.Find("Buscador").GetChild(0).GetComponent<InputField>().text);
    }

    [Fact]
    public void J31_ContactGoMapTapAndTheItemPopup()
    {
        OpenPanel("church");
        var row = Game.POIs.listaPuntos[0];
        // Contact asks the server for the row's id with poiInfo and opens the details panel filled
        // from the answer.
        Click(row, "BtnContacto");
        Assert.Equal("church-0", GameServer.Emitted.Single(e => e.ev == "poiInfo").data["id"].str);
        var info = Game.POIDetails.transform.Find("Info");
        Assert.True(Game.POIDetails.activeSelf);
        Assert.Equal(new[] { "Parroquia San José", "Teléfono: 4381-2200", "Web: sanjose.org.ar", "Horarios: 8 a 20" },
            new[] { "Nombre", "Telefono", "Web", "Horario" }.Select(n => Txt(info, n)));

        var poi = row.GetComponent<POIController>().data;
        Click(row, "BtnIr");
        // The route starts at the very location object the game holds (Assert.Same) and ends at
        // the row's coordinates in walking mode. Starting it closes the panel.
        var route = GODirections.Requests.Single();
        Assert.Same(Game.Location.currentLocation, route.start);
        Assert.Equal((poi.lat, poi.lng, GODirections.GOTravelModes.walking), (route.end.latitude, route.end.longitude, route.mode));
        Assert.False(Game.POIsPanel.activeSelf);

        // Markers are sorted by id, so index 1 is church-1. Tapping it opens the popup with the
        // name, the type as Detail and the address as SecondDetail.
        Host.Tap(MapPoints()[1].gameObject);
        Host.Step(2);
        var pop = Game.POIPopUp;
        Assert.True(pop.gameObject.activeSelf);
        Assert.Equal(("Catedral Metropolitana", "church", "San Martín 27"), (pop.Name.text, pop.Detail.text, pop.SecondDetail.text));
        // The popup's GO button routes to the popup's own point and then closes the popup.
        Click(pop._goButton.gameObject);
        Assert.Equal(pop.poi.lng, GODirections.Requests.Last().end.longitude);
        Assert.False(pop.gameObject.activeSelf);

        // The item popup is raised directly with row 0's data. The reward section stays hidden for
        // a point of interest.
        Game.POIs.LevantaPopPuntoDeInteres(poi);
        var item = Game.POIItemPopup.transform;
        Assert.True(item.gameObject.activeSelf);
        Assert.Equal(("Parroquia San José", "Av. Rivadavia 1200", "GO"), (Txt(item, "Textos/Nombre"), Txt(item, "Textos/Descripcion"), Txt(item, "Botones/BtnAccion/Text")));
        Assert.NotNull(item.Find("Marco/Imagen").GetComponent<Image>().sprite);
        Assert.False(item.Find("Recompensa").gameObject.activeSelf);
        Click(item.gameObject, "BtnSalir");
        Assert.False(item.gameObject.activeSelf);
    }

    static Transform View(string tab) => Game.RankingPanel.transform.Find("Vista" + tab);
    /// <summary>
    /// Podium reads the name under Podio1, Podio2 and Podio3. List returns every child of Lista,
    /// which are the rows below the podium.
    /// </summary>
    static string[] Podium(string tab) => Enumerable.Range(1, 3).Select(i => Txt(View(tab), "Podio" + i + "/Nombre")).ToArray();
    static Transform[] List(string tab) => View(tab).Find("Lista").Cast<Transform>().ToArray();

    [Fact]
    public void J32_RankingsFillPodiumsListsAndTabs()
    {
        EnterGame();
        Click(Game.RankingButton);
        var asks = GameServer.Emitted.Where(e => e.ev == "getRankedData").Select(e => e.data).ToArray();
        // Opening the rankings sends one getRankedData request per tab type, 0 to 2. Each request
        // carries the user id and a limit of 10.
        Assert.Equal(new[] { "0", "1", "2" }, asks.Select(a => a["tipo"].str));
        Assert.All(asks, a => Assert.Equal((GameManager.Instance.User.id.ToString(), "10"), (a["id"].str, a["limit"].str)));

        Assert.Equal(new[] { "Pedro", "Ana", "Lucía" }, Podium("Jugadores"));
        var players = List("Jugadores");
        // List places continue from 4 after the three podium places. The user's own row is the
        // second list row and is built from a different prefab, RankMiLugar.
        Assert.Equal(new[] { "4 Joaquín", "5 mariapilar", "6 Tomás" }, players.Select(r => Txt(r, "Lugar") + " " + Txt(r, "Nombre")));
        Assert.Equal("RankMiLugar(Clone)", players[1].name);
        Assert.Equal(new[] { "AR", "BR", "IT" }.Select(GameManager.GetCountryName), Podium("Paises"));
        // The second country row is expected to read the literal code XX.
        Assert.Equal(new[] { GameManager.GetCountryName("FR"), "XX" }, List("Paises").Select(r => Txt(r, "Nombre")));
        Assert.Equal(new[] { "Los Apóstoles", "Luz del Mundo", "Sal de la Tierra" }, Podium("ETeams"));
        Assert.Equal("Misioneros", Txt(List("ETeams").Single(), "Nombre"));

        foreach (var tab in new[] { "Paises", "ETeams", "Jugadores" })
        {
            Click(Game.RankingPanel, "Tabs/Btn" + tab);
            // Each tab button leaves only its own view active.
            Assert.Equal(new[] { tab }, new[] { "Jugadores", "Paises", "ETeams" }.Where(t => View(t).gameObject.activeSelf));
        }

        // UnsetRanking empties every list but leaves the podium names as they were.
        Game.RankView.UnsetRanking();
        Host.Step();
        Assert.All(new[] { "Jugadores", "Paises", "ETeams" }, t => Assert.Empty(List(t)));
        Assert.Equal("Pedro", Podium("Jugadores")[0]);
    }

    /// <summary>Points at given metres north: the row's distance text is the rounded metres, and a filter keeps rows up to its metres.</summary>
    [Fact]
    public void DistanceTextIsRoundedMetresAndTheFilterKeepsItsBound()
    {
        var metres = new[] { 0.2, 499.6, 1000.4, 1000.6, 4999.6 };
        // The answer handler places every point at the request's own longitude and shifts only the
        // latitude, so each distance is a pure northward offset of the given metres.
        GameServer.Answer("nearPois", d => new JSONObject(JsonConvert.SerializeObject(metres.Select((m, i) => new
        {
            id = "p" + i, name = "P" + i, address = "", type = "church",
            lat = double.Parse(d["lat"].str, CultureInfo.InvariantCulture) + m / MetresPerDegree, lng = double.Parse(d["lng"].str, CultureInfo.InvariantCulture),
        }))));
        OpenPanel("church");
        // Distances are rounded to whole metres: 499.6 reads 500 mts and 1000.6 reads 1001 mts.
        Assert.Equal(new[] { "0 mts", "500 mts", "1000 mts", "1001 mts", "5000 mts" }, Game.POIs.listaPuntos.Select(r => Txt(r.transform, "Distancia")));
        Click(Game.POIsPanel, "Distancias/500");
        Assert.Equal(new[] { true, true, false, false, false }, Shown());
        Click(Game.POIsPanel, "Distancias/1000");
        // 1000.4 m is above 1000 yet stays visible, while 1000.6 (1001 mts) is hidden, so the
        // bound is compared against the rounded metres and includes the bound itself.
        Assert.Equal(new[] { true, true, true, false, false }, Shown());
        Click(Game.POIsPanel, "Distancias/5000");
        Assert.All(Shown(), Assert.True);
    }

    /// <summary>Rows of a category whose button is not checked stay hidden when a filter shows the others.</summary>
    [Fact]
    public void AnUncheckedCategoryStaysHiddenUnderTheFilters()
    {
        // "food" is clicked twice, so food ends up unchecked. Its two rows stay in the list, and
        // only the three church rows are shown.
        OpenPanel("church", "food", "food");
        Assert.Equal(5, Game.POIs.listaPuntos.Count);
        Click(Game.POIsPanel, "Distancias/5000");
        Assert.Equal(new[] { true, true, true, false, false }, Shown());
        // Turning the filter off again does not reveal the rows of the unchecked category either.
        Click(Game.POIsPanel, "Distancias/5000");
        Assert.Equal(new[] { true, true, true, false, false }, Shown());
    }

    /// <summary>Every tab drops entries scoring 0 and numbers the rest 1, 2, 3... in the order received.</summary>
    [Fact]
    public void RankingsDropZeroScoresAndNumberPlacesInOrder()
    {
        var scores = new[] { 50, 0, 40, 30, 0, 20, 10 };
        // The handler ignores the request, so all three tabs receive the same ranking. Its place
        // fields are all 0, so the numbering has to come from the entries' order.
        GameServer.Answer("getRankedData", d => new JSONObject(JsonConvert.SerializeObject(new
        {
            success = true,
            ranking = scores.Select((s, i) => new { id = "e" + i, email = "e" + i + "@x.org", nickname = "E" + i, score = s.ToString(), place = 0, pais = "E" + i }),
        })));
        EnterGame();
        Click(Game.RankingButton);
        foreach (var tab in new[] { "Jugadores", "Paises", "ETeams" })
        {
            var rows = Enumerable.Range(1, 3).Select(i => View(tab).Find("Podio" + i)).Concat(List(tab));
            // Scores of 0 at indexes 1 and 4 are dropped. E0, E2, E3, E5 and E6 take places 1 to 5
            // across the podium and the list, read together as one sequence.
            Assert.Equal(new[] { "1 E0", "2 E2", "3 E3", "4 E5", "5 E6" }, rows.Select(r => Txt(r, "Lugar") + " " + Txt(r, "Nombre")));
        }
    }
}
