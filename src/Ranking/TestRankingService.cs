/*
 * Implements IRankData without networking. GetRankData ignores its arguments and, after three
 * seconds, passes JSONObject.nullJO to the callback.
 */
using UniRx;
using Newtonsoft.Json;
using UnityEngine;

namespace Ranking
{
    public class TestRankingService : IRankData
    {
        void Start()
        {
        }

        void Update()
        {

        }

        public void GetRankData(System.Action<JSONObject> callback, byte tipo, int id, int limit)
        {
            JSONObject json = new JSONObject();

            json = GetEmptyJSON();

            // The timer fires once after three seconds. The subscription is kept only in a local
            // variable.
            var disposable = Observable.Timer(System.TimeSpan.FromSeconds(3))
             .Subscribe(_ => {
                 callback(json);
             });
        }

        private JSONObject GenerateEteamJson(int cant)
        {
            JSONObject obj = new JSONObject();

            return obj;
        }

        /// <summary>
        /// Builds cant anonymous player records and serializes them with Json.NET. Each record gets
        /// a random nationality in 0–567 and a random score in 1000–1234142, because Unity's
        /// integer Random.Range excludes the maximum. The result is wrapped with CreateBakedObject.
        /// </summary>
        private JSONObject GeneratePlayersJson(int cant)
        {
            System.Collections.Generic.List<object> list
                = new System.Collections.Generic.List<object>();

            for (int i = 0; i < cant; i++)
            {
                var p = new
                {
                    nationality = Random.Range(0, 568),
                    nickname = "PlayerTest",
                    score = Random.Range(1000, 1234143),
                    id = i.ToString()
                };
                list.Add(p);
            }
            string persons = JsonConvert.SerializeObject(list);
            JSONObject jsonObj = JSONObject.CreateBakedObject(persons);
            return jsonObj;
        }

        /// <summary>
        /// Returns the shared JSONObject null instance rather than a new object.
        /// </summary>
        private JSONObject GetEmptyJSON()
        {
            return JSONObject.nullJO;
        }
    }
}
