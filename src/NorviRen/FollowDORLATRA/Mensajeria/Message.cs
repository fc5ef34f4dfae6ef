/*
 * Serializable message record with to and from fields, a Content body, a delivery state and a
 * type, a sync flag, and both an id and a tempId string.
 */
using System;
using Newtonsoft.Json;
using Networking.Services;

namespace NorviRen.FollowDORLATRA.Mensajeria
{
    [Serializable]
    public class Message
    {
        public enum MessageState
        {
            Pending,
            Sent,
            Read,
            Received
        }

        public enum MessageType
        {
            TextoSimple,
            Notificacion,
            AyudaTrivia
        }

        public string to;

        public string from;

        /// <summary>
        /// Can hold any Content subclass, such as SimpleText or Invitation.
        /// </summary>
        public Content message;

        public MessageState currentState;

        public MessageType tipo;

        public bool sincronizado;

        public string id;

        public string tempId;
    }
}
