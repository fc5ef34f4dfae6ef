/*
 * Builds the places part of the InGame scene: a directions component on the map, the
 * points-of-interest panel with its filters, row prefab and popups, and the ranking panel with
 * three tabs. BuildPOIs creates every child, prefab and popup first and hands them to POIsManager
 * at the end through With. The rows' children are created in the order POIsManager reads them.
 * BuildRanking gathers RankView's fields in one list, a fixed set plus four per tab, and adds
 * RankManager afterwards so it can receive the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoDirections;
using NorviRen.FollowDORLATRA.Examples;
using Ranking;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>The places part of the InGame scene: the points-of-interest panel and the rankings.</summary>
public partial class InGame
{
    public POIsManager POIs;
    public GameObject POIsPanel, POIsButton, POIDetails, POIItemPopup, RankingPanel, RankingButton;
    public POIPopUp POIPopUp;
    /// <summary>
    /// Set before BuildPOIs runs, because the POIs manager takes it as _goDirections.
    /// </summary>
    public GODirections Directions;
    public RankView RankView;
    public RankManager RankManager;
}

public static partial class GameScenes
{
    static partial void BuildPlaces(InGame g)
    {
        // Directions must exist before BuildPOIs, which passes g.Directions to the manager.
        g.Directions = Obj("GODirections").Add<GODirections>("goMap", g.Map);
        BuildPOIs(g);
        BuildRanking(g);
    }

    /// <summary>The points-of-interest panel (opened from the HUD's church button), its popups and its prefabs.</summary>
    static void BuildPOIs(InGame g)
    {
        var manager = Obj("POIsManager").Add<POIsManager>();
        // One category button, one icon and one map prefab are built per enum value in this same
        // order, so the arrays given to the manager line up by index.
        var types = Enum.GetValues(typeof(POI.Category)).Cast<POI.Category>().ToArray();

        // The chained assignment keeps a local for the lambdas and stores the panel in InGame.
        var panel = g.POIsPanel = Obj("PanelPuntos", g.Canvas, false);
        g.POIsButton = Btn("BotonIglesia", g.Hud, () => panel.SetActive(true)).gameObject;
        Btn("BtnCerrar", panel, () => panel.SetActive(false));
        var search = Obj("Buscador", panel);
        Field("InputBuscar", search);

        // One button per category: child 0 its label, child 1 the check mark POIButton reads.
        var categories = Obj("Categorias", panel);
        var buttons = types.Select(t =>
        {
            var b = Btn("Btn_" + t, categories).gameObject;
            // The check mark starts hidden; POIButton reads it as the category's selected state.
            Comp<Image>("Check", b).gameObject.SetActive(false);
            b.Add<POIButton>("category", t);
            return b;
        }).ToArray();
        // This button toggles only the "church" points.
        Btn("BtnIglesiasMapa", panel, () => manager.MostrarOcultarPuntos("church"));

        // Distance buttons, named by their metres.
        var distances = Obj("Distancias", panel);
        var distanceButtons = new[] { 500, 1000, 5000 }.Select(m =>
        {
            // b starts as null so the lambda can refer to the button it belongs to; b is assigned
            // by the time a click runs.
            Button b = null;
            b = Btn(m.ToString(), distances, () => manager.SetDistanciaFiltrado(b));
            b.gameObject.Add<Image>();
            // The label is the button's child 0 and shows the metres, for example 500 becomes "500
            // mts".
            b.transform.GetChild(0).GetComponent<Text>().text = m + " mts";
            return b.gameObject;
        }).ToArray();
        var hideAll = Btn("BtnOcultarTodo", panel, () => manager.HideAll());
        Btn("BtnOrdenar", panel, () => manager.OrdenarListaDePuntos());
        var content = Obj("Content", Obj("Lista", panel));

        // The row prefab, its children in the order POIsManager reads them.
        var row = Host.Prefab("PuntoDeInteres");
        // These children must stay in this order, because POIsManager reads the row's children by
        // position.
        Comp<Image>("Icono", row);
        Label("Nombre", row);
        Label("Direccion", row);
        Label("Coordenadas", row);
        Label("Distancia", row);
        var go = Btn("BtnIr", row);
        var contact = Btn("BtnContacto", row);
        var mark = Btn("BtnMarcar", row);
        var selected = Comp<Image>("Seleccionado", mark.gameObject).gameObject;
        // The selected mark starts hidden; MarkRowButton's click shows the row as marked through
        // the manager.
        selected.SetActive(false);
        mark.gameObject.Add<MarkRowButton>();
        row.Add<POIController>("btnIr", go, "btnContacto", contact, "selected", selected);

        // Contact's detail popup: child 1 holds name, phone, web and hours.
        var details = g.POIDetails = Obj("PopUpDetalles", g.Canvas, false);
        Btn("BtnCerrar", details, () => details.SetActive(false));
        var info = Obj("Info", details);
        // These four labels are created under "Info", the popup's child 1 after its close button,
        // which is where the contact details are read from.
        foreach (var n in new[] { "Nombre", "Telefono", "Web", "Horario" }) Label(n, info);

        // The item popup LevantaPopPuntoDeInteres fills: BaseItemPopup closes its child 0.
        var itemPopup = Obj("PopUpItem", g.Canvas);
        var item = g.POIItemPopup = Obj("Panel", itemPopup, false);
        Label("Titulo", item);
        Comp<Image>("Imagen", Obj("Marco", item));
        Label("Cantidad", item);
        var texts = Obj("Textos", item);
        Label("Nombre", texts);
        Label("Descripcion", texts);
        Obj("Recompensa", item);
        var exit = Btn("BtnSalir", item);
        var actions = Obj("Botones", item);
        var ok = Btn("BtnOk", actions);
        // The action button starts hidden, so only the ok button shows.
        Btn("BtnAccion", actions).gameObject.SetActive(false);
        // BaseItemPopup sits on the outer object and gets the exit and ok buttons built inside the
        // panel.
        itemPopup.Add<BaseItemPopup>("exitBtn", exit, "okBtn", ok);

        // The popup of a tapped map point.
        var mapPopup = Obj("POIPopUp", g.Canvas, false);
        g.POIPopUp = mapPopup.Add<POIPopUp>("Name", Label("Nombre", mapPopup), "Detail", Label("Tipo", mapPopup),
            "SecondDetail", Label("Direccion", mapPopup), "_goButton", Btn("BtnIr", mapPopup));
        Btn("BtnCerrar", mapPopup, () => mapPopup.SetActive(false));

        var mapPrefabs = types.Select(t =>
        {
            var p = Host.Prefab("POI_" + t);
            Obj("Model", p);
            // Each map prefab gets a Model child and a Collider.
            p.Add<Collider>();
            return p;
        }).ToArray();

        // With sets the fields on the manager added at the start, once all its prefabs, popups and
        // buttons exist.
        g.POIs = manager.With("_lm", g.Location, "_goDirections", g.Directions, "contentList", content,
            "puntoDeInteresPrefab", row, "buscador", search, "panelPuntos", panel, "popUpDetalles", details,
            "botonesPuntos", buttons, "popUpItem", item.transform, "POIsPrefabs", mapPrefabs,
            "imagenes", types.Select(t => Blank("icono_" + t)).ToArray(), "desactivarTodo", hideAll,
            "buttonsDistance", distanceButtons, "PoiPopUp", g.POIPopUp);
    }

    /// <summary>The ranking panel (opened from the HUD): a tab each for players, countries and eTeams.</summary>
    static void BuildRanking(InGame g)
    {
        // The panel starts hidden and opens from the HUD's ranking button.
        var panel = g.RankingPanel = Obj("PanelRanking", g.Canvas, false);
        g.RankingButton = Btn("BtnRanking", g.Hud, () => panel.SetActive(true)).gameObject;
        Btn("BtnCerrar", panel, () => panel.SetActive(false));
        var tabs = Obj("Tabs", panel);
        var fields = new List<object>
        {
            "btnGetPlayers", Btn("BtnJugadores", tabs), "btnGetCountries", Btn("BtnPaises", tabs), "btnGetEteams", Btn("BtnETeams", tabs),
            "_myListPrefab", RankRow(Host.Prefab("RankMiLugar"), true, true).gameObject,
        };
        // Only the players tab starts active; the countries and eTeams views start hidden.
        foreach (var (tab, key, active) in new[] { ("Jugadores", "Players", true), ("Paises", "Countries", false), ("ETeams", "Eteams", false) })
        {
            var view = Obj("Vista" + tab, panel, active);
            // For ("Paises", "Countries") this adds _viewCountries, podiumCountries,
            // _listCountriesParent and _listCountriesPrefab, the last made from prefab
            // "RankPaises".
            fields.AddRange(new object[] { "_view" + key, view,
                "podium" + key, Enumerable.Range(1, 3).Select(i => RankRow(Obj("Podio" + i, view), false)).ToArray(),
                "_list" + key + "Parent", Obj("Lista", view).transform,
                "_list" + key + "Prefab", RankRow(Host.Prefab("Rank" + tab), true).gameObject });
        }
        g.RankView = panel.Add<RankView>(fields.ToArray());
        // RankManager comes after RankView so that it can take the view as _view.
        g.RankManager = panel.Add<RankManager>("_view", g.RankView);
    }

    /// <summary>A ranked row: name and score (a podium's start hidden), place, and a photo on the player's own row.</summary>
    static RankedEntityView RankRow(GameObject go, bool shown, bool photo = false)
    {
        var name = Label("Nombre", go);
        var score = Label("Puntos", go);
        name.gameObject.SetActive(shown);
        score.gameObject.SetActive(shown);
        var view = go.Add<RankedEntityView>("name", name, "score", score, "place", Label("Lugar", go));
        // Only rows asked for a photo get a "Foto" image set as profileImg; other rows leave it
        // unset.
        return photo ? view.With("profileImg", Comp<Image>("Foto", go)) : view;
    }

    /// <summary>The row's mark button: the prefab's onClick calls POIsManager.MostrarSelectedItem with this button.</summary>
    class MarkRowButton : MonoBehaviour
    {
        /// <summary>
        /// The listener is added in Start, so POIsManager.Instance must already be set when the
        /// click runs, not just when the row is made.
        /// </summary>
        void Start() => GetComponent<Button>().onClick.AddListener(() => POIsManager.Instance.MostrarSelectedItem(gameObject));
    }
}
