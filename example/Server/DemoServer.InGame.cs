using System;
using System.Collections.Generic;
using System.Globalization;
using SocketIO;
using UnityEngine;

public static partial class DemoServer
{
    /// <summary>Other players connected to the game: id, nickname, skin, offset (degrees) from whoever enters.</summary>
    public static readonly (string id, string nickname, string tipo, double dLat, double dLng)[] OnlinePlayers =
    {
        ("41", "juanpablo", "cz_m_12", 0.0006, 0.0003),
        ("42", "luciamar", "cz_f_53", -0.0004, -0.0005),
    };

    /// <summary>What the server places around a player entering a map cell: map id offset, item id, offset, boxing.</summary>
    public static readonly (int n, int itemId, double dLat, double dLng, BoxedType boxed)[] CellItems =
    {
        (1, 3, 0.0002, 0.0001, BoxedType.unboxed),    // a coin, ~25 m away
        (2, 1, -0.0003, 0.0002, BoxedType.unboxed),   // bread
        (3, 0, 0.0001, -0.0004, BoxedType.unboxed),   // a prayer
        (4, 10, 0.0004, -0.0001, BoxedType.boxed),    // Moisés
        (5, 20, -0.0009, 0.0008, BoxedType.boxed),    // Virgen de Guadalupe
        (6, 3, 0.0005, 0.0006, BoxedType.boxedVideo), // a boxed video
    };

    /// <summary>The item catalogue "getItems" answers: the consumables and the cards with their pictures.</summary>
    public static JSONObject Catalogue()
    {
        var list = new JSONObject();
        list.Add(ItemJson(0, "Oración", "prayer", "{}"));
        list.Add(ItemJson(1, "Pan", "food", "{}"));
        list.Add(ItemJson(3, "Talento", "coin", "{}"));
        list.Add(ItemJson(10, "Moisés", "OldTestament", Book("Éxodo", "Ex 3, 1-15", "Profetas", Photo(10))));
        list.Add(ItemJson(11, "David", "OldTestament", Book("1 Samuel", "1 Sam 17", "Reyes", Photo(11))));
        list.Add(ItemJson(12, "Pedro", "NewTestament", Book("Mateo", "Mt 16, 13-20", "Apóstoles", Photo(12))));
        list.Add(ItemJson(20, "Virgen de Guadalupe", "MarianAdvocation", Saint("MX", "Tepeyac", "12 de diciembre", Photo(20))));
        list.Add(ItemJson(21, "San Francisco de Asís", "Saint", Saint("IT", "Asís", "4 de octubre", Photo(21))));
        list.Add(ItemJson(30, "Dar de comer al hambriento", "Corporal", "{\"photo\":\"" + Photo(30) + "\"}"));
        return list;
    }

    static JSONObject ItemJson(int id, string nombre, string tipo, string descripcion)
    {
        var j = new JSONObject();
        j.AddField("itemId", id);
        j.AddField("nombre", nombre);
        j.AddField("tipo", tipo);
        j.AddField("descripcion", descripcion);
        j.AddField("stackable", id <= 3);
        j.AddField("coins", id == 3 ? 1 : 0);
        return j;
    }

    static string Book(string book, string read, string category, string photo) =>
        $"{{\"book\":\"{book}\",\"read\":\"{read}\",\"category\":\"{category}\",\"photo\":\"{photo}\"}}";

    static string Saint(string country, string place, string commemoration, string photo) =>
        $"{{\"country\":\"{country}\",\"place\":\"{place}\",\"commemoration\":\"{commemoration}\",\"prayer\":\"Ruega por nosotros\",\"abstract\":\"{place}\",\"photo\":\"{photo}\"}}";

    /// <summary>The card's picture, a small PNG in base64 as the server stores it.</summary>
    static string Photo(int id)
    {
        var t = new Texture2D(8, 8);
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++) t.SetPixel(x, y, new Color(id % 7 / 7f, x / 8f, y / 8f));
        return Convert.ToBase64String(t.EncodeToPNG());
    }

    static JSONObject N(double x) => new JSONObject(x.ToString("R", CultureInfo.InvariantCulture));

    static double Num(JSONObject j) => double.Parse(j.str ?? j.ToString(), CultureInfo.InvariantCulture);

    /// <summary>
    /// Entering the game: the player joins the map at the position it sends; the server lists the players online
    /// (the entering one too) and the items of the map cell around it (the same ids each time the cell is visited).
    /// </summary>
    static partial void SetupInGame()
    {
        var cells = new Dictionary<string, int>();

        GameServer.Answer("getItems", d => d?["id"] == null ? null : Catalogue());

        GameServer.Answer("inGame", d =>
        {
            PlayerEntered?.Invoke(d);
            double lat = Num(d["latitud"]), lng = Num(d["longitud"]);
            var clients = new JSONObject();
            string id = d["id"].str, nick = id;
            foreach (var a in Accounts.Values) if (a["id"].ToString() == id) nick = (string)a["nickname"];
            clients.Add(MapPlayerJson(id, nick, d["tipo"].str, lat, lng));
            foreach (var p in OnlinePlayers) clients.Add(MapPlayerJson(p.id, p.nickname, p.tipo, lat + p.dLat, lng + p.dLng));
            var players = new JSONObject();
            players.AddField("clients", clients);
            GameServer.Push("instantiatePlayers", players);

            string cell = Math.Round(lat, 2).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(lng, 2).ToString(CultureInfo.InvariantCulture);
            if (!cells.TryGetValue(cell, out int baseId)) cells[cell] = baseId = 100 * (cells.Count + 1);
            var items = new JSONObject();
            foreach (var i in CellItems) items.Add(MapItemJson(baseId + i.n, i.itemId, lat + i.dLat, lng + i.dLng, i.boxed));
            var map = new JSONObject();
            map.AddField("items", items);
            GameServer.Push("instantiateMapItems", map);
            return null;
        });
    }

    public static JSONObject MapPlayerJson(string id, string nickname, string tipo, double lat, double lng)
    {
        var p = new JSONObject();
        p.AddField("id", id);
        p.AddField("nickname", nickname);
        p.AddField("latitud", N(lat));
        p.AddField("longitud", N(lng));
        p.AddField("tipo", tipo);
        return p;
    }

    public static JSONObject MapItemJson(int id, int itemId, double lat, double lng, BoxedType boxed)
    {
        var i = new JSONObject();
        i.AddField("id", id);
        i.AddField("itemId", itemId);
        i.AddField("lat", N(lat));
        i.AddField("lng", N(lng));
        i.AddField("boxed", (int)boxed);
        return i;
    }
}
