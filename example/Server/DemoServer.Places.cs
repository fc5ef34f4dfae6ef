/*
 * Answers point-of-interest and ranking requests from fixed tables. nearPois places each place of
 * the requested type at its stored offset in metres from the asking position, converting metres to
 * degrees. It gives each place an id made of its type and its index in Places. poiInfo takes such
 * an id back and rebuilds it to check both parts. getRankedData picks one ranking table, merges
 * the live accounts into the player table, and numbers the rows from 1.
 */
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocketIO;

public static partial class DemoServer
{
    /// <summary>The server's places: type, name, address, metres north and east of the asking player, phone, web, hours.</summary>
    public static readonly (string type, string name, string address, double north, double east, string phone, string web, string hours)[] Places =
    {
        ("church", "Parroquia San José", "Av. Rivadavia 1200", 200, 0, "4381-2200", "sanjose.org.ar", "8 a 20"),
        ("church", "Catedral Metropolitana", "San Martín 27", 0, 650, "4331-2845", "catedralbuenosaires.org.ar", "7:30 a 18:30"),
        ("church", "Basílica de Luján", "San Martín 51", -3300, 0, "2323-420058", "basilicadelujan.org.ar", "7 a 20"),
        ("food", "Panadería La Espiga", "Belgrano 455", 120, 90, "4342-1188", "laespiga.com.ar", "7 a 21"),
        ("food", "Comedor San Cayetano", "Cuba 3200", -400, 300, "4544-1010", "", "12 a 14"),
        ("tourism", "Museo Histórico", "Defensa 1600", 800, -600, "4307-1182", "museohistorico.gob.ar", "11 a 18"),
        ("fun", "Parque Centenario", "Av. Patricias Argentinas 200", -900, 0, "", "", "Siempre abierto"),
        ("health", "Hospital Italiano", "Perón 4190", 0, -1500, "4959-0200", "hospitalitaliano.org.ar", "24 horas"),
        ("shop", "Librería San Pablo", "Riobamba 230", 350, 350, "5555-2416", "sanpablo.com.ar", "9 a 19"),
        ("services", "Cáritas Parroquial", "Av. Rivadavia 1210", 210, 10, "4381-2201", "caritas.org.ar", "9 a 12"),
        ("bank", "Banco Nación", "Bartolomé Mitre 326", -250, 250, "4347-6000", "bna.com.ar", "10 a 15"),
        ("transport", "Estación Once", "Av. Pueyrredón 100", 1200, 0, "", "trenargentino.gob.ar", "5 a 24"),
        ("lodging", "Casa de Retiro San Ignacio", "Independencia 1190", -700, -700, "4304-2460", "casaderetiro.org.ar", "24 horas"),
    };

    /// <summary>The ranking tables the server keeps: other players (tipo 0; the accounts join them), countries (1) and eTeams (2).</summary>
    public static readonly (string id, string email, string nickname, int score, string pais)[][] Rankings =
    {
        new[]
        {
            ("31", "pedro@mailbox.example", "Pedro", 4200, "AR"), ("32", "ana@mailbox.example", "Ana", 3900, "BR"),
            ("33", "lucia@mailbox.example", "Lucía", 2800, "IT"), ("34", "joaquin@mailbox.example", "Joaquín", 1800, "AR"),
            ("35", "tomas@mailbox.example", "Tomás", 600, "FR"), ("36", "nuevo@mailbox.example", "Nuevo", 0, "CL"),
        },
        new[] { ("AR", "", "AR", 7500, "AR"), ("BR", "", "BR", 3900, "BR"), ("IT", "", "IT", 2800, "IT"), ("FR", "", "FR", 600, "FR"), ("XX", "", "XX", 300, "XX"), ("CL", "", "CL", 0, "CL") },
        new[] { ("1", "", "Los Apóstoles", 1300, "AR"), ("2", "", "Luz del Mundo", 900, "BR"), ("3", "", "Sal de la Tierra", 500, "IT"), ("4", "", "Misioneros", 120, "AR"), ("5", "", "Recién llegados", 0, "CL") },
    };

    /// <summary>
    /// Metres in one degree of latitude on a sphere of mean Earth radius, about 111195 m. A degree
    /// of longitude is this times the cosine of the latitude.
    /// </summary>
    const double MetresPerDegree = 6371008.8 * Math.PI / 180;

    static partial void SetupPlaces()
    {
        // Points of a type around the asked location (sent as text with a decimal point).
        GameServer.Answer("nearPois", d =>
        {
            double lat = double.Parse(d["lat"].str, CultureInfo.InvariantCulture), lng = double.Parse(d["lng"].str, CultureInfo.InvariantCulture);
            // The index is taken before filtering, so ids are positions in the whole table: the
            // first food place is food-3, not food-0. Example: at latitude 0, a place 200 m north
            // moves 200 / 111195 ≈ 0.0018 degrees. At latitude 60, 650 m east moves 650 / (111195
            // × 0.5) ≈ 0.0117 degrees.
            var near = Places.Select((p, i) => (p, i)).Where(x => x.p.type == d["type"].str).Select(x => new
            {
                id = x.p.type + "-" + x.i, x.p.name, x.p.address, phoneNumber = x.p.phone, x.p.type, category = x.p.type,
                lat = lat + x.p.north / MetresPerDegree,
                lng = lng + x.p.east / (MetresPerDegree * Math.Cos(lat * Math.PI / 180)),
            });
            return new JSONObject(JsonConvert.SerializeObject(near));
        });

        GameServer.Answer("poiInfo", d =>
        {
            // A missing id becomes empty, which fails the parse below and gives a null answer.
            var id = d["id"]?.str ?? "";
            int i;
            // The text after the first dash is read as the index, and the id is rebuilt from
            // Places at that index and must be equal. Example: church-1 reads 1, and Places[1] is
            // a church, so it matches. food-1 reads 1 but rebuilds as church-1 and returns null.
            if (!int.TryParse(id.Substring(id.IndexOf('-') + 1), out i) || i >= Places.Length || id != Places[i].type + "-" + i) return null;
            var p = Places[i];
            // Unlike nearPois, this reply includes web and names the hours openingHours.
            return new JSONObject(JsonConvert.SerializeObject(new { id, p.name, p.phone, p.web, openingHours = p.hours }));
        });

        GameServer.Answer("getRankedData", d =>
        {
            // tipo 0 is players, 1 countries and 2 eTeams; any other value gets success false.
            int tipo = int.Parse(d["tipo"].str), limit = int.Parse(d["limit"].str);
            if (tipo < 0 || tipo >= Rankings.Length) return new JSONObject("{\"success\":false}");
            // Only the player table is merged with the accounts and re-sorted. The country and
            // eTeam tables go out in their stored order. Each account's country is read from its
            // extraData text.
            var table = tipo > 0 ? Rankings[tipo] : Rankings[0].Concat(Accounts.Values.Select(a => (id: (string)a["id"], email: (string)a["email"],
                nickname: (string)a["nickname"], score: (int)a["score"], pais: (string)JObject.Parse((string)a["extraData"] ?? "{}")["pais"]))).OrderByDescending(r => r.score).ToArray();
            // place counts from 1 within the rows taken, and score is sent as text. Example: with
            // only the demo account at 1500, it comes fifth, after 4200, 3900, 2800 and 1800.
            var ranking = table.Take(limit).Select((r, i) => new { r.id, r.email, r.nickname, score = r.score.ToString(), place = i + 1, r.pais });
            return new JSONObject(JsonConvert.SerializeObject(new { success = true, ranking }));
        });
    }
}
