/*
 * Runs the in-game part of the demo. It waits until the map has items and the loading panel is
 * gone, logs the local player, the map items and the other players, then moves the GPS beside a
 * coin and taps it. It then pushes three server events through GameServer, steps fifteen seconds
 * and logs what the scene and the outgoing emits show. The three helpers at the end read scene
 * state: whether the loading panel is visible, which HumanPlayers are not the local one, and the
 * payload of the latest emit with a given name.
 */
using System.Linq;
using GoShared;
using SocketIO;
using UnityEngine;

public static partial class Program
{
    /// <summary>In the game: the map fills with items and players, the player walks to a coin and picks it up.</summary>
    static partial void RunInGame()
    {
        var g = GameScenes.Game;
        // Both conditions are needed: the items can already exist while the loading panel still
        // covers the map.
        Host.RunUntil(() => Object.FindObjectsOfType<Item>().Length > 0 && !LoadingPanelShown());
        Host.Step(2);
        var me = g.LocalPlayer.humanPlayerData;
        Debug.Log($"[game] {me.Name} (id {me.ID}) enters with {g.LocalPlayer.localPlayerData.Coins} coins and {me.Score} points");
        Debug.Log("[game] Map items: " + string.Join(", ", Object.FindObjectsOfType<Item>().Select(i => i.GetType().Name + " #" + i.temporalData.id)));
        Debug.Log("[game] Players around: " + string.Join(", ", OtherPlayers().Select(p => p.humanPlayerData.Name)));

        // The player walks to the coin; the map's avatar follows the GPS.
        var coin = Object.FindObjectsOfType<Coin>().First();
        // The player stands 0.0001 degrees of latitude south of the coin, so they are next to its
        // point but not on it.
        var at = new Coordinates(coin.temporalData.lat - 0.0001, coin.temporalData.lng);
        g.Location.SetLocation(at.latitude, at.longitude);
        Host.Step(2);
        // LastEmit gives the payload of the most recent "updatePlayerPosition" emit, which is what
        // moving the location triggered.
        Debug.Log($"[game] Walked to {at.latitude:F5}, {at.longitude:F5}: sent " + LastEmit("updatePlayerPosition"));

        Host.Tap(coin.gameObject);
        Host.Step(3);
        Debug.Log($"[game] Picked up coin #{coin.temporalData.id}: coins {g.LocalPlayer.localPlayerData.Coins} (text {g.CoinsText.text}), server replied, dirty {coin.IsDirty}");

        // The server reports another player moving, one leaving and an item taken by someone else.
        var juan = DemoServer.OnlinePlayers[0];
        var moved = new JSONObject();
        // The moved player is placed 0.001 degrees north of the local player's new position, so it
        // stays on the same part of the map.
        moved.AddField("player", DemoServer.MapPlayerJson(juan.id, juan.nickname, juan.tipo, at.latitude + 0.001, at.longitude));
        GameServer.Push("updatePlayerPosition", moved);
        var gone = new JSONObject("{\"data\":{\"id\":\"" + DemoServer.OnlinePlayers[1].id + "\"}}");
        GameServer.Push("disconnectPlayer", gone);
        var card = Object.FindObjectsOfType<Card>().First();
        // The card's id goes in unquoted, as a JSON number, while the disconnect payload above
        // carries the player id as a quoted string.
        GameServer.Push("updateItem", new JSONObject("{\"action\":\"remove\",\"item\":{\"id\":" + card.temporalData.id + "}}"));
        // Fifteen seconds of frames give the pushed events time to be handled and leave room for
        // the periodic status emit read below.
        Host.StepSeconds(15);
        Debug.Log("[game] Players around now: " + string.Join(", ", OtherPlayers().Select(p => p.humanPlayerData.Name)) +
            $"; card #{card.temporalData.id} removed: {!card.gameObject.activeSelf}");
        Debug.Log("[game] Periodic status sent: " + LastEmit("updatePlayerStatus"));
    }

    static bool LoadingPanelShown() => Host.Get<GameObject>(LoadingScreen.Instance, "loadingPanel").activeSelf;

    /// <summary>
    /// The `is LocalPlayer` test keeps the local avatar out, since it is found as a HumanPlayer
    /// too.
    /// </summary>
    static HumanPlayer[] OtherPlayers() => Object.FindObjectsOfType<HumanPlayer>().Where(p => !(p is LocalPlayer)).ToArray();

    /// <summary>
    /// A matched emit whose payload is null makes the ?. give null instead of throwing.
    /// </summary>
    static string LastEmit(string ev) => GameServer.Emitted.LastOrDefault(e => e.ev == ev).data?.ToString();
}
