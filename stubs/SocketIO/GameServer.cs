// Stand-in for the game's server (Socket.IO events and the REST GETs), in process: the host or a test says how each event is answered,
// pushes server events, opens and closes the connection and reads what the clients emitted.
using System;
using System.Collections.Generic;
using Facebook.Unity;
using GoDirections;
using GoogleMobileAds.Api;
using ImageAndVideoPicker;
using UnityEngine;

namespace SocketIO
{
    public static class GameServer
    {
        static readonly Dictionary<string, Func<JSONObject, JSONObject>> answers = new Dictionary<string, Func<JSONObject, JSONObject>>();
        static readonly List<(string part, Func<string, string> reply)> gets = new List<(string, Func<string, string>)>();
        static readonly List<SocketIOComponent> clients = new List<SocketIOComponent>();

        public static bool Online { get; private set; } = true;
        public static List<(string ev, JSONObject data)> Emitted { get; } = new List<(string ev, JSONObject data)>();

        // Also puts the service stand-ins back to their start: no Facebook profile, no chosen gallery image,
        // a fresh ad, no recorded directions, no pending plugin callbacks. Live clients stay as they are.
        public static void Reset()
        {
            answers.Clear(); gets.Clear(); Emitted.Clear();
            Online = true;
            PluginLoop.Clear();
            FB.Reset();
            RewardBasedVideoAd.Reset();
            AndroidPicker.ChosenImage = null;
            AndroidJavaClass.ChosenImage = null;
            GODirections.Requests.Clear();
        }

        public static void Open()
        {
            Online = true;
            foreach (var c in Live()) if (!c.IsConnected) c.Opened();
        }

        public static void Close()
        {
            Online = false;
            foreach (var c in Live()) if (c.IsConnected) c.Closed("The server closed the connection.");
        }

        public static void Answer(string ev, Func<JSONObject, JSONObject> reply) => answers[ev] = reply;

        public static void Push(string ev, JSONObject data)
        {
            foreach (var c in Live()) if (c.IsConnected) c.Post(() => c.Dispatch(new SocketIOEvent(ev, data)));
        }

        public static void AnswerGet(string urlContains, Func<string, string> reply) => gets.Add((urlContains, reply));

        static List<SocketIOComponent> Live()
        {
            clients.RemoveAll(c => c == null);
            return new List<SocketIOComponent>(clients);
        }

        internal static void Connect(SocketIOComponent c)
        {
            if (!clients.Contains(c)) clients.Add(c);
            if (Online) c.Opened();
        }

        internal static void Disconnect(SocketIOComponent c) => clients.Remove(c);

        // The reply function runs on the loop for every emit of its event; a non-null result goes to the ack as [result].
        internal static void Receive(SocketIOComponent c, string ev, JSONObject data, Action<JSONObject> ack)
        {
            var copy = data == null ? null : new JSONObject(data.ToString());
            Emitted.Add((ev, copy));
            if (!answers.TryGetValue(ev, out var reply)) return;
            c.Post(() =>
            {
                var result = reply(copy);
                if (ack == null || result == null) return;
                var args = new JSONObject();
                args.Add(result);
                ack(args);
            });
        }

        // false: no server answers this URL (a network error).
        internal static bool TryGet(string url, out string body)
        {
            body = null;
            if (!Online) return false;
            for (int k = gets.Count - 1; k >= 0; k--)
                if (url.Contains(gets[k].part)) { body = gets[k].reply(url); return true; }
            return false;
        }
    }
}
