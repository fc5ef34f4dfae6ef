// Stand-in for the Consolation in-game log console: a visibility flag and the log lines it keeps; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Consolation
{
    public class Console : MonoBehaviour
    {
        public bool visible;
        public readonly List<string> lines = new List<string>();

        void OnEnable() => Application.logMessageReceived += Keep;
        void OnDisable() => Application.logMessageReceived -= Keep;
        void Keep(string condition, string stackTrace, LogType type) => lines.Add(condition);
    }
}
