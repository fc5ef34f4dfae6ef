/*
 * Wraps one member's data so the same object can be updated in place and notify its listeners of
 * each new value.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace ETeam
{
    [Serializable]
    public class ETeamMember
    {
        public ETeamMemberData Data { get; private set; }
        public int Id { get => Data.playerId; }
        public Action<ETeamMemberData> onMemberUpdate;

        public ETeamMember(ETeamMemberData data)
        {
            // This runs before any handler can be attached, so the first notification reaches no
            // listener.
            SetData(data);
        }

        public void SetData(ETeamMemberData data)
        {
            Data = data;
            onMemberUpdate?.Invoke(data);
            Debug.Log("Setting member " + data.nickname + "values");
        }
    }
}
