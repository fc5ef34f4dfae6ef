/*
 * Component that exposes an event and settable callbacks for e-team data, e-team messages, member
 * data and a no-team flag. Its methods build JSON payloads for inviting a member by email and for
 * creating a named team.
 */
using System;
using UnityEngine;

namespace Networking.Services
{
    public class ETeamTestService : MonoBehaviour
    {
        public event EventHandler onNoEteam;

        public Action<ETeam.ETeamData> OnUpdateETeam { get; set; }
        public Action<ETeam.ETeamData> OnUpdateETeamMessages { get; set; }
        public Action<ETeamMemberData> OnUpdateETeamMember { get; set; }

        /// <summary>
        /// Takes a bool flag, and is separate from the onNoEteam event above.
        /// </summary>
        public Action<bool> NoEteam { get; set; }

        public void InviteTeamMember(int playerId, string toEmail, string eTeamId, Action<JSONObject> callback)
        {
            var json = new JSONObject();
            json.AddField("playerId", playerId);
            json.AddField("email", toEmail);
            json.AddField("eTeamId", eTeamId);
            
        }

        public void CreateEteam(int playerId,string eTeamName, Action<JSONObject> callback)
        {
            var json = new JSONObject();
            json.AddField("playerId", playerId);
            json.AddField("name", eTeamName);

        }

        private void Start()
        {

        }
    }
}
