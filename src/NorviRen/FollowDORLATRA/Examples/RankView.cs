/*
 * Fills a three-tab leaderboard screen for players, countries and e-teams from arrays of ranked
 * entities. Start wires each tab button to show its own view and hide the other two. Each
 * Set…Ranking method drops zero-score entries and numbers the rest by their array order. It puts
 * the first three into fixed podium slots and spawns pooled row prefabs for the others. Every
 * spawned row is tracked in rankedListed so that UnsetRanking can recycle them. Without that call,
 * filling again adds new rows next to the old ones.
 */
namespace NorviRen.FollowDORLATRA.Examples
{
    using System.Collections.Generic;
    using UnityEngine;
    using System.Linq;
    using UnityEngine.UI;
    using NorviRen.FollowDORLATRA.GameComponents;

    public class RankView : MonoBehaviour
    {
        /// <summary>
        /// Holds only the rows spawned below the podium. Podium slots are never added, so
        /// UnsetRanking leaves them in place.
        /// </summary>
        [SerializeField] private Boo.Lang.List<Ranking.RankedEntityView> rankedListed = null;

        [Header("Ranking Players")]
        [SerializeField] private Ranking.RankedEntityView[] podiumPlayers = null;
        [SerializeField] private GameObject _viewPlayers = null;
        [SerializeField] private Transform _listPlayersParent = null;
        [SerializeField] private GameObject _listPlayersPrefab = null;
        [SerializeField] private GameObject _myListPrefab = null;
        [SerializeField] public Button btnGetPlayers = null;

        [Header("Ranking Countries")]
        [Space(10)]
        [SerializeField] private Ranking.RankedEntityView[] podiumCountries = null;
        [SerializeField] private GameObject _viewCountries = null;
        [SerializeField] private Transform _listCountriesParent = null;
        [SerializeField] private GameObject _listCountriesPrefab = null;
        [SerializeField] public Button btnGetCountries = null;

        [Header("Ranking eTeam")]
        [Space(10)]
        [SerializeField] private Ranking.RankedEntityView[] podiumEteams = null;
        [SerializeField] private GameObject _viewEteams = null;
        [SerializeField] private Transform _listEteamsParent = null;
        [SerializeField] private GameObject _listEteamsPrefab = null;
        [SerializeField] public Button btnGetEteams = null;

        private void Start()
        {
            // Replaces whatever value the inspector serialized, so the tracked list starts empty.
            rankedListed = new Boo.Lang.List<Ranking.RankedEntityView>();

            btnGetPlayers.onClick.AddListener(() =>
            {
                _viewPlayers.SetActive(true);
                _viewCountries.SetActive(false);
                _viewEteams.SetActive(false);
            });

            btnGetCountries.onClick.AddListener(() =>
            {
                _viewPlayers.SetActive(false);
                _viewCountries.SetActive(true);
                _viewEteams.SetActive(false);
            });

            btnGetEteams.onClick.AddListener(() =>
            {
                _viewPlayers.SetActive(false);
                _viewCountries.SetActive(false);
                _viewEteams.SetActive(true);
            });

        }

        public void SetPlayersRanking(Ranking.RankedEntity[] entities)
        {
            if (entities == null) return;

            // The array order is taken as the ranking; nothing is sorted here. Scores are strings,
            // so int.Parse throws on a non-numeric score. For example, scores "50", "0", "30" keep
            // two entries, which are placed 1 and 2.
            var entitiesWithScores = entities.Where(m => m != null && int.Parse(m.score) > 0).ToArray();

            for (int i = 0; i < entitiesWithScores.Length; i++)
            {
                // Place is 1-based and counts only the kept entries, so skipped zero scores leave
                // no gaps.
                entitiesWithScores[i].place = i + 1;

                // Indexes 0 to 2 go to the podium, so podiumPlayers needs three slots whenever
                // three or more entries remain. Children 0 and 1 of each slot are switched on to
                // make the slot show.
                if (i < 3)
                {
                    podiumPlayers[i].transform.GetChild(0).gameObject.SetActive(true);
                    podiumPlayers[i].transform.GetChild(1).gameObject.SetActive(true);
                    podiumPlayers[i].SetPlayerView(entitiesWithScores[i]);
                }
                else
                {
                    // Below the podium, the current user's entry gets the highlighted row prefab
                    // instead of the plain one. A user in the top three gets no highlighted row.
                    if (entitiesWithScores[i].email == GameManager.Instance.User.email)
                    {
                        SetMyPlace(entitiesWithScores[i]);
                    }
                    else
                    {
                        var go = ObjectPool.Spawn(_listPlayersPrefab, _listPlayersParent);
                        var rankedView = go.GetComponent<Ranking.RankedEntityView>();

                        rankedListed.Add(rankedView);
                        rankedView.SetPlayerView(entitiesWithScores[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns the highlighted row under the same parent as the plain player rows, so it sits
        /// among them in spawn order and is recycled with them.
        /// </summary>
        private void SetMyPlace(Ranking.RankedEntity entity)
        {
            var go = ObjectPool.Spawn(_myListPrefab, _listPlayersParent);
            var rankedView = go.GetComponent<Ranking.RankedEntityView>();

            rankedListed.Add(rankedView);
            rankedView.SetPlayerView(entity);
        }

        public void SetCountriesRanking(Ranking.RankedEntity[] entities)
        {
            if (entities == null) return;

            // Uses the same score filter, numbering and podium rule as SetPlayersRanking, but has
            // no current-user row. Every entry after the podium uses the plain countries prefab.
            var entitiesWithScores = entities.Where(m => int.Parse(m.score) > 0).ToArray();

            for (int i = 0; i < entitiesWithScores.Length; i++)
            {
                entitiesWithScores[i].place = i + 1;

                if (i < 3)
                {
                    podiumCountries[i].transform.GetChild(0).gameObject.SetActive(true);
                    podiumCountries[i].transform.GetChild(1).gameObject.SetActive(true);
                    podiumCountries[i].SetCountryView(entitiesWithScores[i]);
                }
                else
                {
                    var go = ObjectPool.Spawn(_listCountriesPrefab, _listCountriesParent);
                    var rankedView = go.GetComponent<Ranking.RankedEntityView>();

                    rankedListed.Add(rankedView);
                    rankedView.SetCountryView(entitiesWithScores[i]);
                }
            }
        }

        public void SetEteamsRanking(Ranking.RankedEntity[] entities)
        {
            if (entities == null) return;

            // Uses the same filter and podium rule again, with the e-team prefab and SetEteamView.
            var entitiesWithScores = entities.Where(m => int.Parse(m.score) > 0).ToArray();

            for (int i = 0; i < entitiesWithScores.Length; i++)
            {
                entitiesWithScores[i].place = i + 1;

                if (i < 3)
                {
                    podiumEteams[i].transform.GetChild(0).gameObject.SetActive(true);
                    podiumEteams[i].transform.GetChild(1).gameObject.SetActive(true);
                    podiumEteams[i].SetEteamView(entitiesWithScores[i]);
                }
                else
                {
                    var go = ObjectPool.Spawn(_listEteamsPrefab, _listEteamsParent);
                    var rankedView = go.GetComponent<Ranking.RankedEntityView>();

                    rankedListed.Add(rankedView);
                    rankedView.SetEteamView(entitiesWithScores[i]);
                }
            }
        }

        /// <summary>
        /// Returns every tracked row to the pool and empties the list. Podium slots keep their last
        /// data and their visible children.
        /// </summary>
        public void UnsetRanking()
        {
            foreach (var view in rankedListed)
            {
                view.gameObject.Recycle();
            }

            rankedListed.Clear();
        }
    }
}
