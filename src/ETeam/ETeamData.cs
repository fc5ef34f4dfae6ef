/*
 * Serializable plain data for a team: its name, id and member data array.
 */
using System;
namespace ETeam
{
    [Serializable]
    public struct ETeamData
    {
        public string name;
        public ETeamMemberData[] membersData;
        public string id;
    }
}
