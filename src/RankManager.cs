/*
 * Loads three leaderboards for the current user, for players, countries and eteams, from a ranking
 * service and hands each one to the RankView. Start sends the three requests with types 0, 1 and 2
 * and the same limit. Each reply callback checks a success field, deserializes the ranking array,
 * stores it and updates the view. A flag per board is set only after a successful reply, so the
 * Call methods skip boards already loaded and can request a failed board again.
 */
using Ranking;
using NorviRen.FollowDORLATRA.Examples;
using UnityEngine;
using UnityEngine.UI;

public class RankManager : MonoBehaviour
{
    [SerializeField]
    private RankView _view;
    private IRankData _rankData;
    private RankedEntity[] _rankedPlayersEntities;
    private RankedEntity[] _rankedCountriesEntities;
    private RankedEntity[] _rankedEteamEntities;
    [SerializeField]
    private int limit = 10;

    private bool hasPlayers = false;
    private bool hasCountries = false;
    private bool hasEteams = false;

    private void Awake()
    {
        // _rankData is still null here, so a new RankingService is created.
        _rankData = ReturnRankService();
    }

    private void Start()
    {
        CallRankPlayersData();
        CallRankCountriesData();
        CallRankEteamsData();
    }

    /// <summary>
    /// Keeps an existing service if one is already set.
    /// </summary>
    private IRankData ReturnRankService()
    {
        return _rankData ?? new RankingService();
    }

    private void CallRankPlayersData()
    {
        if (!hasPlayers)
        {
            _rankData?.GetRankData(OnGetRankPlayersData, 0, GameManager.Instance.User.id, limit);
        }    
    }

    private void CallRankCountriesData()
    {
        if (!hasCountries)
        {
            _rankData?.GetRankData(OnGetRankCountriesData, 1, GameManager.Instance.User.id, limit);
        }
    }

    private void CallRankEteamsData()
    {
        if (!hasEteams)
        {
            _rankData?.GetRankData(OnGetRankEteamsData, 2, GameManager.Instance.User.id, limit);
        }
    }

    /// <summary>
    /// Reads success from the first element of the reply; bool.Parse throws unless the text is true
    /// or false, in any letter case. The ranking text is then deserialized with Newtonsoft.Json.
    /// </summary>
    private void OnGetRankPlayersData(JSONObject obj)
    {
        Debug.Log("res->>" + obj);
        var _success = obj[0]["success"].ToString();

        // On failure nothing changes and hasPlayers stays false.
        if (bool.Parse(_success))
        {
            var _ranking = obj[0]["ranking"].ToString();
            RankedEntity[] rankedEntities = Newtonsoft.Json.JsonConvert.DeserializeObject<RankedEntity[]>(_ranking);
            UpdatePlayersEntities(rankedEntities);
            hasPlayers = true;
        }
        else
        {
        }
    }

    /// <summary>
    /// Handles the reply like the players board does, for the country board.
    /// </summary>
    private void OnGetRankCountriesData(JSONObject obj)
    {
        Debug.Log("res->>" + obj);
        var _success = obj[0]["success"].ToString();

        if (bool.Parse(_success))
        {
            var _ranking = obj[0]["ranking"].ToString();
            RankedEntity[] rankedEntities = Newtonsoft.Json.JsonConvert.DeserializeObject<RankedEntity[]>(_ranking);
            UpdateCountriesEntities(rankedEntities);
            hasCountries = true;
        }
        else
        {
        }
    }

    /// <summary>
    /// Handles the reply like the players board does, for the eteams board.
    /// </summary>
    private void OnGetRankEteamsData(JSONObject obj)
    {
        Debug.Log("res->>" + obj);
        var _success = obj[0]["success"].ToString();

        if (bool.Parse(_success))
        {
            var _ranking = obj[0]["ranking"].ToString();
            RankedEntity[] rankedEntities = Newtonsoft.Json.JsonConvert.DeserializeObject<RankedEntity[]>(_ranking);
            UpdateEteamsEntities(rankedEntities);
            hasEteams = true;
        }
        else
        {
        }
    }

    private void UpdatePlayersEntities(RankedEntity[] rankedEntities)
    {
        _rankedPlayersEntities = rankedEntities;
        _view.SetPlayersRanking(_rankedPlayersEntities);
    }

    private void UpdateCountriesEntities(RankedEntity[] rankedEntities)
    {
        _rankedCountriesEntities = rankedEntities;
        _view.SetCountriesRanking(_rankedCountriesEntities);
    }

    private void UpdateEteamsEntities(RankedEntity[] rankedEntities)
    {
        _rankedEteamEntities = rankedEntities;
        _view.SetEteamsRanking(_rankedEteamEntities);
    }
}
