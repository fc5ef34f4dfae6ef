/*
 * Holds the data of one invitation and is carried as a Content body. The state enum gives explicit
 * EnumMember string values to its first three members.
 */
using System;
using System.Runtime.Serialization;
using Networking.Services;
using UnityEngine;
using Newtonsoft.Json;

namespace NorviRen.FollowDORLATRA.Mensajeria
{
    [Serializable]
    public class Invitation : Content
    {
        /// <summary>
        /// Estados que repesenta una invitación.
        /// <remarks>
        /// Se usan en el Json para el server.
        /// </remarks>
        /// </summary>
        public enum InvitationState
        {
            /// <summary>
            /// Only Pending, Acepted and Rejected have EnumMember values ("0", "1" and "2");
            /// InOtherEteam and NotIngame have none.
            /// </summary>
            [EnumMember(Value="0")]
            Pending,
            [EnumMember(Value="1")]
            Acepted,
            [EnumMember(Value="2")]
            Rejected,
            InOtherEteam,
            NotIngame,
        }

        public string playerId { get; set; }

        public string to { get; set; }

        public string from { get; set; }

        public string email;

        public string tipo { get; set; } 
        
        public InvitationState currentState { get; set; }

        public string message;

        public string eteamId { get; set; }

        public DateTime fecha { get; set; }

        public string sincronizada { get; set; }

        public string id { get; set; }
    }
}
