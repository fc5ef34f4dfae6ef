/*
 * Keeps the server's accounts as JObjects keyed by e-mail, rebuilt with one demo account on each
 * setup, and answers the menu requests against them: login, registration and its validation,
 * password reminders and profile picture changes. Replies go through MenuReply, which sends a copy
 * of the player with extraData parsed into extraData1, or through MenuFail with a message.
 * extraData is stored as JSON text, so every reader parses it and every writer serialises it back.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SocketIO;

public static partial class DemoServer
{
    /// <summary>The demo account: the example and the tests log in with it.</summary>
    public const string Email = "maria@mailbox.example";
    public const string Password = "fe2024";

    /// <summary>The server's accounts by e-mail (players as the server sends them).</summary>
    public static readonly Dictionary<string, JObject> Accounts = new Dictionary<string, JObject>();

    static partial void SetupMenu()
    {
        // Clearing first makes Setup repeatable: accounts registered in an earlier run are dropped
        // and the demo account is built again.
        Accounts.Clear();
        var maria = MenuPlayer(7, "mariapilar", Email, Password, "cz_f_53", false);
        maria["firstName"] = "María"; maria["lastName"] = "Pilar";
        maria["monedas"] = 120; maria["score"] = 1500;
        // Stored as text, not as a nested object, because MenuReply and the ranking read it with
        // JObject.Parse.
        maria["extraData"] = new JObject { ["pais"] = "AR", ["ciudad"] = "Córdoba", ["lenguaje"] = "Español" }.ToString();
        Accounts[Email] = maria;

        GameServer.Answer("login", d =>
        {
            string user = d["email"].str, pass = d["password"]?.str;
            // The flag arrives as text, and only the exact string True skips the password check. A
            // Facebook login therefore matches by e-mail or nickname alone.
            bool facebook = d["loggedInFacebook"]?.str == "True";
            // user may be an e-mail or a nickname. The first account that matches either one and
            // passes the password check wins.
            foreach (var p in Accounts.Values)
                if (((string)p["email"] == user || (string)p["nickname"] == user) && (facebook || (string)p["password"] == pass))
                    return MenuReply(true, p);
            return MenuFail(facebook ? "No hay una cuenta con ese e-mail" : "Usuario o contraseña incorrectos");
        });
        GameServer.Answer("registerValidation", d =>
        {
            string nick = d["nickname"].str, email = d["email"].str;
            // Each account's e-mail is checked before its nickname, so an account matching both
            // gives the e-mail message.
            foreach (var p in Accounts.Values)
                if ((string)p["email"] == email) return MenuFail("El e-mail ya está registrado");
                else if ((string)p["nickname"] == nick) return MenuFail("El nickname ya está en uso");
            return MenuReply(true);
        });
        GameServer.Answer("register", d =>
        {
            // Compares the JSON text of the field, so only a JSON boolean true marks a guest; a
            // quoted string would serialise with its quotes.
            bool guest = d["guest"].ToString() == "true";
            string email = d["email"].str;
            // Guests skip this check and are never stored. Other players need a non-empty e-mail
            // that is not yet a key.
            if (!guest && (email == "" || Accounts.ContainsKey(email))) return MenuFail("No se pudo crear la cuenta");
            // Ids are 100 plus the account count. With only the demo account stored, the first
            // registered player gets 101.
            var p = MenuPlayer(100 + Accounts.Count, d["nickname"].str, email, d["password"].str, d["tipo"].str, guest);
            p["firstName"] = d["firstName"].str; p["lastName"] = d["lastName"].str;
            var extra = new JObject();
            foreach (var f in new[] { "pais", "region", "ciudad", "diocesis", "parroquia", "numeroTelefono", "acercaDeMi", "lenguaje", "imagenPerfil" })
                extra[f] = d[f].str;
            p["extraData"] = extra.ToString();
            if (!guest) Accounts[email] = p;
            return MenuReply(true, p);
        });
        // An unknown e-mail gets a fixed reply that carries codigo 404 besides the message.
        GameServer.Answer("rememberPassword", d => Accounts.ContainsKey(d["email"].str)
            ? MenuReply(true) : new JSONObject("{\"success\":false,\"codigo\":404,\"message\":\"E-mail no registrado\"}"));
        GameServer.Answer("updateProfileImage", d =>
        {
            foreach (var p in Accounts.Values)
                if ((int)p["id"] == (int)JToken.Parse(d["playerId"].ToString()) && d["imagenPerfil"].str != "")
                {
                    var extra = JObject.Parse((string)p["extraData"]);
                    extra["imagenPerfil"] = d["imagenPerfil"].str;
                    p["extraData"] = extra.ToString();
                    return MenuReply(true);
                }
            return MenuFail("Jugador desconocido");
        });
    }

    /// <summary>
    /// Builds an account with default stats, and callers override what differs. extraData starts as
    /// the text of an empty object, so it can always be parsed.
    /// </summary>
    static JObject MenuPlayer(int id, string nickname, string email, string password, string tipo, bool guest) => new JObject
    {
        ["id"] = id, ["nickname"] = nickname, ["email"] = email, ["password"] = password, ["tipo"] = tipo, ["guest"] = guest,
        ["firstName"] = "", ["lastName"] = "", ["energia"] = 80, ["hidratacion"] = 70, ["salud"] = 90, ["score"] = 0,
        ["level"] = 1, ["monedas"] = 50, ["logueado"] = true, ["inGame"] = false, ["extraData"] = "{}",
        ["inventory"] = new JArray(),
    };

    /// <summary>
    /// Works on a deep clone, so the added extraData1 field never reaches the stored account. The
    /// reply is built with Newtonsoft and handed to JSONObject as text.
    /// </summary>
    static JSONObject MenuReply(bool success, JObject player = null)
    {
        var r = new JObject { ["success"] = success };
        if (player != null)
        {
            var p = (JObject)player.DeepClone();
            p["extraData1"] = JObject.Parse((string)player["extraData"]);
            r["player"] = p;
        }
        return new JSONObject(r.ToString());
    }

    /// <summary>
    /// The failure counterpart of MenuReply: success false and a message, with no player.
    /// </summary>
    static JSONObject MenuFail(string message) => new JSONObject(new JObject { ["success"] = false, ["message"] = message }.ToString());
}
