/*
 * Simulates the eTeam and messaging server with state local to SetupSocial: the entering user's
 * id, a counter for new ids, the current team, a mailbox and an invitation list, all captured by
 * the answers registered here. Nothing is filled until the first inGame call reaches
 * PlayerEntered. That call builds the team, with the user first and then the teammates, seeds
 * three messages and one invitation, and pushes all three. Later requests read and change these
 * lists in place, and replies go out as compact JSON text parsed into JSONObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SocketIO;
using UnityEngine;

public static partial class DemoServer
{
    /// <summary>The demo player's teammates in the eTeam "Los Pescadores".</summary>
    public static readonly (int id, string nickname, string email, int score, int level)[] Teammates =
    {
        (21, "Pedro", "pedro@mailbox.example", 120, 3), (22, "Juana", "juana@mailbox.example", 80, 2), (23, "Tomás", "tomas@mailbox.example", 45, 1),
    };
    public const string TeamName = "Los Pescadores";
    /// <summary>A player with no eTeam yet: inviting them succeeds; any other unknown e-mail fails.</summary>
    public const string FreeEmail = "lucas@mailbox.example";
    /// <summary>A profile picture as the server stores it (base64 PNG, 1x1).</summary>
    public const string Picture = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==";

    /// <summary>
    /// Serialises without indentation and parses the text as a JSONObject, so any JToken can be
    /// sent as an answer.
    /// </summary>
    static JSONObject Json(JToken t) => new JSONObject(t.ToString(Newtonsoft.Json.Formatting.None));
    /// <summary>
    /// Turns a request into a JToken through its JSON text. A null request becomes a JSON null
    /// token.
    /// </summary>
    static JToken Tok(JSONObject d) => JToken.Parse(d?.ToString() ?? "null");
    static JSONObject Ok() => Json(new JObject { ["success"] = true });

    /// <summary>
    /// Every member carries the same picture.
    /// </summary>
    static JObject MemberJson(int id, string nickname, int score, int level) =>
        new JObject { ["playerId"] = id, ["nickname"] = nickname, ["score"] = score, ["level"] = level, ["imagenPerfil"] = Picture };

    /// <summary>
    /// state becomes currentState. The seeded messages use 0, 1 and 2, and sendReadConfirmation
    /// sets 2.
    /// </summary>
    static JObject MessageJson(string id, string from, string to, string nickname, string text, int state) => new JObject
    {
        ["id"] = id, ["from"] = from, ["to"] = to, ["currentState"] = state, ["tipo"] = 0, ["sincronizado"] = true,
        ["message"] = new JObject { ["date"] = "10:00", ["nickname"] = nickname, ["text"] = text },
    };

    /// <summary>
    /// The eTeam and the mailbox: once the player is in the game the server sends their team (getEteamPlayer), their
    /// messages (getAllMessages) and the invitations waiting for them (listenInvitation). A teammate who gets a message
    /// answers it; the answer waits in the mailbox for the next refresh.
    /// </summary>
    static partial void SetupSocial()
    {
        // Stays null until the first player enters. Every later inGame is ignored here, so the
        // team and mailbox belong to that first id until Setup runs again.
        string user = null;
        // Shared by sendMessage, sendInvitation and addEteam, so each new message, invitation or
        // team id takes the next number, from 101 on.
        int next = 0;
        JObject team = null;
        var mail = new List<JObject>();
        var invitations = new List<JObject>();
        // Keeps only messages addressed to the user, so messages the user sent stay out of
        // refreshes.
        JArray Inbox() => new JArray(mail.Where(m => (string)m["to"] == user));
        JObject Me(int id)
        {
            var a = Accounts.Values.FirstOrDefault(p => (int)p["id"] == id);
            // An id with no account still gets a member, named jugador plus the id, with score 0
            // and level 1.
            return MemberJson(id, (string)a?["nickname"] ?? "jugador" + id, (int?)a?["score"] ?? 0, (int?)a?["level"] ?? 1);
        }
        // Changes every message with that id in place, so later refreshes show the new state. An
        // unknown id changes nothing.
        void SetState(string id, int state) { foreach (var m in mail.Where(m => (string)m["id"] == id)) m["currentState"] = state; }

        PlayerEntered = d =>
        {
            if (user != null) return;
            user = d["id"].str;
            // user must be numeric text, because it is parsed as the member id.
            var members = new JArray(Me(int.Parse(user)));
            foreach (var t in Teammates) members.Add(MemberJson(t.id, t.nickname, t.score, t.level));
            team = new JObject { ["name"] = TeamName, ["id"] = "et-1", ["membersData"] = members };
            mail.Add(MessageJson("m-1", "21", user, "Pedro", "¿Vamos a misa el domingo?", 0));
            mail.Add(MessageJson("m-2", "22", user, "Juana", "¡Ya tengo diez cartas!", 1));
            // This message is from the user, so Inbox leaves it out, while the getAllMessages push
            // below includes it.
            mail.Add(MessageJson("m-3", user, "21", "Pedro", "¡Sí! Nos vemos en la parroquia", 2));
            invitations.Add(new JObject { ["id"] = "inv-1", ["from"] = "Lucía", ["playerId"] = 201, ["to"] = user, ["eteamId"] = "et-2",
                ["currentState"] = 0, ["fecha"] = "2024-05-01T10:00:00" });
            // inGame calls PlayerEntered first, so these three pushes go out before the players
            // and map items.
            GameServer.Push("getEteamPlayer", Json(new JObject { ["success"] = true, ["eteam"] = new JArray(team) }));
            GameServer.Push("getAllMessages", Json(new JObject { ["success"] = true, ["messages"] = new JArray(mail) }));
            GameServer.Push("listenInvitation", Json(new JObject { ["success"] = true, ["invitation"] = new JArray(invitations) }));
        };

        GameServer.Answer("sendMessage", d =>
        {
            // The request object itself is stored, so fields the client sent, such as tempId, stay
            // in the mailbox.
            var m = (JObject)Tok(d);
            // Example: the first send gets m-101, and a teammate's reply to it gets m-101-re.
            string id = "m-" + (100 + ++next), to = (string)m["to"];
            m["id"] = id;
            m["currentState"] = 1;
            mail.Add(m);
            var mate = Teammates.FirstOrDefault(t => t.id.ToString() == to);
            // Only a message to a teammate id (21, 22 or 23) gets a reply. The reply is addressed
            // to the sender and waits in the mailbox for the next refresh.
            if (mate.nickname != null) mail.Add(MessageJson(id + "-re", to, (string)m["from"], mate.nickname, "¡Amén! Gracias por escribir", 1));
            // id in the reply is the recipient, and tempId echoes the client's own key.
            return Json(new JObject { ["success"] = true, ["id"] = to, ["messageId"] = id, ["tempId"] = m["tempId"] });
        });

        GameServer.Answer("refreshMessagesAndInvitations", d => Json(new JObject
        {
            ["success"] = true, ["messages"] = Inbox(),
            ["invitations"] = new JArray(invitations.Where(i => (string)i["to"] == user)),
        }));

        GameServer.Answer("sendReadConfirmation", d => { SetState(d["messageId"].str, 2); return Ok(); });
        GameServer.Answer("updateMessageState", d =>
        {
            // Expects the request to be an array of objects, each with messageId and state.
            foreach (var m in Tok(d)) SetState((string)m["messageId"], (int)m["state"]);
            return Ok();
        });

        GameServer.Answer("sendInvitation", d =>
        {
            string to = d["to"].str;
            // A teammate's e-mail is checked first. Apart from teammates, only FreeEmail succeeds.
            string error = Teammates.Any(t => t.email == to) ? "El jugador ya pertenece a un eTeam"
                : to != FreeEmail ? "No existe un jugador con el e-mail " + to : null;
            if (error != null) return Json(new JObject { ["success"] = false, ["message"] = error, ["invitation"] = null });
            // The invitation is only returned, not added to the invitations list, so refreshes
            // never show it.
            var inv = new JObject { ["id"] = "inv-" + (100 + ++next), ["from"] = user, ["playerId"] = Tok(d)["playerId"], ["to"] = to,
                ["eteamId"] = team?["id"], ["currentState"] = 0, ["fecha"] = "2024-05-02T18:30:00" };
            return Json(new JObject { ["success"] = true, ["invitation"] = inv });
        });

        GameServer.Answer("sendInvitationResponse", d =>
        {
            var r = Tok(d);
            // Only invitations in the list can change, and the list holds just the seeded one.
            foreach (var i in invitations.Where(i => (string)i["id"] == (string)r["invitationId"])) i["currentState"] = r["currentState"];
            return Ok();
        });

        GameServer.Answer("addEteam", d =>
        {
            string name = d["name"].str;
            // Only the seeded team's name is refused. A new team replaces the current one, with
            // the requester as its only member.
            if (name == TeamName) return Json(new JObject { ["success"] = false, ["message"] = "Ya existe un eTeam con ese nombre" });
            team = new JObject { ["name"] = name, ["id"] = "et-" + (100 + ++next), ["membersData"] = new JArray(Me((int)Tok(d)["playerId"])) };
            return Json(new JObject { ["success"] = true, ["eteam"] = team });
        });

        // Null before anyone enters, because team is built in PlayerEntered.
        GameServer.Answer("getEteamData", d => team == null ? null : Json(team));
        GameServer.Answer("getMemberData", d =>
        {
            // Looks up memberId among the current team's members. No team or no match answers
            // null; a match comes back as a one-element array.
            var m = (team?["membersData"] as JArray)?.FirstOrDefault(x => (int)x["playerId"] == (int)Tok(d)["memberId"]);
            return m == null ? null : Json(new JArray(m));
        });
    }
}
