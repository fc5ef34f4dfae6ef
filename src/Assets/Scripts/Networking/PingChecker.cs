/*
 * Measures the round-trip time to a fixed host with Unity's Ping when the component starts. A
 * coroutine polls every half second and logs the time once the ping is done.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Networking {
    public class PingChecker : MonoBehaviour {
        private string url = "http://game-server.example/api";

        private Ping _ping;

        void Start() {
            _ping = new Ping("www.google.com");
            StartCoroutine(GetPing());
        }

        private IEnumerator GetPing() {
            Debug.Log("--<>--");
            // Ping.time is only meaningful after isDone is true, so the wait loop must finish
            // before the time is logged.
            while(!_ping.isDone) {
                yield return new WaitForSeconds(0.5f);
            }
            Debug.LogWarning("->PING: " + _ping.time);
        }
    }
}
