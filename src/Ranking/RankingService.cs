/*
 * Requests ranking data by sending a JSON object with tipo, id and limit as strings. It is emitted
 * as "getRankedData" through the scene's NetworkService, which is handed the callback.
 */
using UnityEngine;
using NorviRen.FollowDORLATRA.Networking;

namespace Ranking
{
    public class RankingService : IRankData
    {
        readonly NetworkService _ns;

        public void GetRankData(System.Action<JSONObject> callback, byte tipo, int id, int limit)
        {
            JSONObject rData = new JSONObject();
            rData.AddField("tipo", tipo.ToString());
            rData.AddField("id", id.ToString());
            rData.AddField("limit", limit.ToString());

            _ns.EmitToServer(rData, "getRankedData", callback);
        }

        public RankingService()
        {
            // A NetworkService must exist in the scene when this service is constructed.
            _ns = GameObject.FindObjectOfType<NetworkService>();
        }
    }
}
