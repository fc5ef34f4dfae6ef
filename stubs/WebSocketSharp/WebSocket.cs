// Stand-in for websocket-sharp (WebSocketSharp): the socket under SocketIOComponent; its state follows the in-process GameServer connection.
using System;

namespace WebSocketSharp
{
    public enum WebSocketState : ushort { Connecting, Open, Closing, Closed }

    public class CloseEventArgs : EventArgs
    {
        public string Reason { get; }
        internal CloseEventArgs(string reason) { Reason = reason; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public string Message { get; }
        internal ErrorEventArgs(string message) { Message = message; }
    }

    public class WebSocket
    {
        public WebSocketState _readyState;
        /// <summary>
        /// Only reads _readyState; websocket-sharp's IsAlive sends a ping.
        /// </summary>
        public bool IsAlive => _readyState == WebSocketState.Open;
        public event EventHandler<CloseEventArgs> OnClose;
        public event EventHandler<ErrorEventArgs> OnError;

        internal void RaiseClose(string reason) => OnClose?.Invoke(this, new CloseEventArgs(reason));
        internal void RaiseError(string message) => OnError?.Invoke(this, new ErrorEventArgs(message));
    }

    public static class Ext
    {
        public static bool IsNullOrEmpty(this string value) => value == null || value.Length == 0;
    }
}
