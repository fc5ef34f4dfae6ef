/*
 * Team service contract: two refresh calls, settable callbacks carrying team, message and member
 * updates plus a NoEteam flag, and invite and create requests that return JSON through a per-call
 * callback.
 */
using System;
using ETeam;
using UnityEngine;

namespace Networking.Services
{
    public interface IETeamService 
    {
        void RefreshEteamData();
        
        void RefreshMemberData(int id);

        Action<ETeamData> OnUpdateETeam { get; set; }
        Action<ETeamData> OnUpdateETeamMessages { get; set; }
        Action<ETeamMemberData> OnUpdateETeamMember { get; set; }
        
        void InviteTeamMember(int playerId, string toEmail, Action<JSONObject> callback);

        void CreateEteam(int playerId, string eTeamName, Action<JSONObject> callback);

        Action<bool> NoEteam { get; set; }

    }
}
