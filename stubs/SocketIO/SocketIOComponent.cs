// Stand-in for the Unity Socket.IO plugin's client (SocketIO.SocketIOComponent, SocketIOEvent): talks to the in-process GameServer
// instead of a socket; events and acks are delivered in the component's Update, as the plugin dispatches them on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;
using WebSocketSharp;

namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name { get; set; }
        public JSONObject data { get; set; }

        public SocketIOEvent(string name, JSONObject data = null)
        {
            this.name = name;
            this.data = data;
        }

        public override string ToString() => string.Format("[SocketIOEvent: name={0}, data={1}]", name, data);
    }

    public class SocketIOComponent : MonoBehaviour
    {
        public WebSocket socket { get; } = new WebSocket();
        public bool IsConnected { get; private set; }

        readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
        readonly Queue<Action> inbox = new Queue<Action>();

        /// <summary>
        /// Connects on Start to the in-process GameServer and opens only while it is online; the
        /// plugin's url, autoConnect and reconnect settings have no counterpart here.
        /// </summary>
        void Start() => GameServer.Connect(this);

        void OnDestroy() => GameServer.Disconnect(this);

        void Update()
        {
            for (int k = inbox.Count; k > 0 && inbox.Count > 0; k--)
            {
                try { inbox.Dequeue()(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (!handlers.TryGetValue(ev, out var list)) handlers[ev] = list = new List<Action<SocketIOEvent>>();
            list.Add(callback);
        }

        public void Off(string ev, Action<SocketIOEvent> callback)
        {
            if (handlers.TryGetValue(ev, out var list)) list.Remove(callback);
        }

        public void Emit(string ev, JSONObject data) => Emit(ev, data, null);

        public void Emit(string ev, JSONObject data, Action<JSONObject> action)
        {
            if (IsConnected) { GameServer.Receive(this, ev, data, action); return; }
            const string msg = "A WebSocket connection isn't established or has been closed.";
            Post(() => socket.RaiseError(msg));
            Post(() => Dispatch(new SocketIOEvent("error", JSONObject.StringObject(msg))));
        }

        internal void Post(Action action) => inbox.Enqueue(action);

        internal void Dispatch(SocketIOEvent e)
        {
            if (!handlers.TryGetValue(e.name, out var list)) return;
            foreach (var handler in list.ToArray())
            {
                try { handler(e); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        internal void Opened()
        {
            IsConnected = true;
            socket._readyState = WebSocketState.Open;
            Post(() => Dispatch(new SocketIOEvent("open")));
        }

        internal void Closed(string reason)
        {
            IsConnected = false;
            socket._readyState = WebSocketState.Closed;
            Post(() => socket.RaiseClose(reason));
            Post(() => Dispatch(new SocketIOEvent("close")));
        }
    }
}
