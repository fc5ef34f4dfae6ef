/*
 * Fetches ranking data as JSON through a callback, given a type byte, an id and a limit.
 */
using NorviRen.FollowDORLATRA.Mensajeria;
namespace Ranking
{
    public interface IRankData
    {
        void GetRankData(System.Action<JSONObject> callback, byte tipo, int id, int limit);
    }
}
