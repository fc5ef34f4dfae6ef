/*
 * Answers donations, account edits and public profile reads, all finding accounts through
 * AccountById. Donations add a product's coins to the stored account, and updateAccount overwrites
 * four fields in place. The profile GET serves a copy without password and e-mail, or a fixed
 * profile for one of the online players.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using SocketIO;

public static partial class DemoServer
{
    /// <summary>The store's products: market id and the denarii (coins) each one donates.</summary>
    public static readonly (string marketId, int coins)[] DonationProducts = { ("denarios_100", 100), ("denarios_500", 500) };

    /// <summary>
    /// Casting the stored numeric id to string gives its digits, so account 7 matches an id sent as
    /// the number 7 or the string "7". A null id gives null.
    /// </summary>
    static JObject AccountById(JSONObject id) =>
        id == null ? null : Accounts.Values.FirstOrDefault(p => (string)p["id"] == (id.str ?? id.ToString()));

    /// <summary>Donations credit the player's coins, account edits change the account, and a player's public profile is served at /Jugadores/id.</summary>
    static partial void SetupRest()
    {
        GameServer.Answer("donateItem", d =>
        {
            var player = AccountById(d["playerId"]);
            // When nothing matches, FirstOrDefault on a tuple array returns a default tuple whose
            // marketId is null, which the next check relies on.
            var product = DonationProducts.FirstOrDefault(p => p.marketId == d["marketId"]?.str);
            if (player == null || product.marketId == null || string.IsNullOrEmpty(d["receipt"]?.str)) return MenuFail("Donación no registrada");
            // Example: the demo account with 120 coins donating denarios_100 ends with 220.
            player["monedas"] = (int)player["monedas"] + product.coins;
            return new JSONObject(new JObject
            {
                ["success"] = true, ["marketId"] = product.marketId, ["transactionId"] = d["receipt"].str,
                ["items"] = new JArray(new JObject { ["itemId"] = 3, ["id"] = 1, ["cantidad"] = product.coins }),
            }.ToString());
        });

        GameServer.Answer("updateAccount", d =>
        {
            var player = AccountById(d["playerId"]);
            string nick = d["nickname"]?.str;
            if (player == null) return MenuFail("Jugador desconocido");
            // Only another account holding the nickname blocks the change, so a player may keep
            // their own nickname.
            if (Accounts.Values.Any(p => p != player && (string)p["nickname"] == nick)) return MenuFail("El nickname ya está en uso");
            foreach (var f in new[] { "nickname", "password", "firstName", "lastName" }) player[f] = d[f].str;
            return MenuReply(true);
        });

        GameServer.AnswerGet("/Jugadores/", url =>
        {
            // The id is the last path segment: /Jugadores/7 gives 7.
            string id = url.Substring(url.LastIndexOf('/') + 1);
            // Quoted so that AccountById receives it as a JSON string.
            var account = AccountById(new JSONObject("\"" + id + "\""));
            if (account != null)
            {
                var p = (JObject)account.DeepClone();
                p.Remove("password");
                p.Remove("email");
                return p.ToString(Newtonsoft.Json.Formatting.None);
            }
            // Online players have no account, so they get a fixed profile with score 300.
            var online = OnlinePlayers.FirstOrDefault(o => o.id == id);
            return online.id == null ? null : new JObject
            {
                ["id"] = int.Parse(id), ["nickname"] = online.nickname, ["tipo"] = online.tipo, ["firstName"] = "", ["lastName"] = "",
                ["score"] = 300, ["extraData"] = new JObject { ["pais"] = "UY", ["acercaDeMi"] = "Peregrino" }.ToString(),
            }.ToString(Newtonsoft.Json.Formatting.None);
        });
    }
}
