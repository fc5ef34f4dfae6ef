/*
 * Answers the item requests with state that lasts as long as these answers: a set of picked-up map
 * item ids shared by pickUpItem and discardItem, and a per-item counter that makes getQuestion
 * cycle through that item's statements. SetupItems also registers every video name of three types
 * under the video API, each playing for 5 seconds. setAnswer checks only that its fields were
 * sent.
 */
using System.Collections.Generic;
using SocketIO;
using UnityEngine.Video;

public static partial class DemoServer
{
    /// <summary>The trivia bank: true/false statements about each card's character, asked in turn.</summary>
    public static readonly Dictionary<int, (string text, bool answer)[]> Questions = new Dictionary<int, (string, bool)[]>
    {
        // Keys are catalogue item ids. getQuestion builds question ids as itemId × 100 plus the
        // index, so a bank needs fewer than 100 statements for those ids to stay distinct.
        [10] = new[] { ("Moisés recibió las Tablas de la Ley en el monte Sinaí.", true), ("Moisés fue rey de Israel.", false) },
        [11] = new[] { ("David venció a Goliat con una honda.", true), ("David construyó el arca.", false) },
        [12] = new[] { ("Pedro negó a Jesús tres veces.", true), ("Pedro era recaudador de impuestos.", false) },
        [20] = new[] { ("La Virgen de Guadalupe se apareció en el Tepeyac.", true), ("La Virgen de Guadalupe se apareció en Lourdes.", false) },
        [21] = new[] { ("San Francisco de Asís fundó la orden franciscana.", true), ("San Francisco de Asís nació en España.", false) },
        [30] = new[] { ("Dar de comer al hambriento es una obra de misericordia corporal.", true),
            ("Dar de comer al hambriento es una obra de misericordia espiritual.", false) },
    };

    /// <summary>Where the server's video API serves the videos (VideoPlayerController's apiURL).</summary>
    public const string VideoApi = "http://api.example/api/Videos/getVideo/";

    /// <summary>Points a card gives when it is collected.</summary>
    public const int CardScore = 100;

    /// <summary>
    /// Pick-ups (each map item once), trivia questions (the next one of the item on each request), the
    /// answers to them, and the videos the video API serves (5 s each).
    /// </summary>
    static partial void SetupItems()
    {
        // Holds map item ids (the per-cell ids that inGame sends), not catalogue ids. Each Setup
        // creates a new set.
        var picked = new HashSet<string>();
        // Counts getQuestion requests per catalogue item id. The count is never reset; it is only
        // reduced modulo the bank size when used.
        var asked = new Dictionary<int, int>();
        foreach (var type in new[] { "jmj", "frp", "ocp" })
            foreach (var name in GameScenes.VideoNames(type)) VideoPlayer.Urls[VideoApi + name] = 5;

        GameServer.Answer("pickUpItem", d =>
        {
            var res = new JSONObject();
            // HashSet.Add returns false for an id already present, so the first pick of a map item
            // scores CardScore and every later pick of the same id gets the message.
            bool first = picked.Add(d["id"].str);
            res.AddField("success", first);
            if (first) res.AddField("score", CardScore);
            else res.AddField("message", "El item ya fue recogido");
            return res;
        });

        GameServer.Answer("getQuestion", d =>
        {
            var res = new JSONObject();
            // A missing or non-numeric itemId, or an item with no bank such as the coin (3), gets
            // the failure reply.
            if (!int.TryParse(d["itemId"]?.str, out int itemId) || !Questions.TryGetValue(itemId, out var bank))
            {
                res.AddField("success", false);
                res.AddField("message", "El item no tiene preguntas");
                return res;
            }
            // The stored count is raised before the modulo, so it keeps growing. Example: for item
            // 10 with two statements, requests 1, 2 and 3 use n = 0, 1, 0 and give question ids
            // 1000, 1001, 1000.
            asked.TryGetValue(itemId, out int n);
            asked[itemId] = n + 1;
            n %= bank.Length;
            var q = new JSONObject();
            q.AddField("id", itemId * 100 + n);
            q.AddField("question", bank[n].text);
            q.AddField("correctAnswer", bank[n].answer);
            q.AddField("itemId", itemId);
            res.AddField("success", true);
            res.AddField("question", q);
            return res;
        });

        GameServer.Answer("setAnswer", d =>
        {
            var res = new JSONObject();
            // Success only reports whether both fields were sent. The answer is not compared with
            // correctAnswer and nothing is stored.
            res.AddField("success", d["questionId"] != null && d["responseCorrect"] != null);
            return res;
        });

        GameServer.Answer("discardItem", d =>
        {
            var res = new JSONObject();
            // Shares the picked set with pickUpItem. Discarding an id not yet picked succeeds and
            // marks it, so a later pickUpItem of that id fails. Discarding an id already picked
            // fails.
            res.AddField("success", picked.Add(d["id"].str));
            return res;
        });
    }
}
