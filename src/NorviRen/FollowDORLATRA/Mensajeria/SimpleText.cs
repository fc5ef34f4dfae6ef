/*
 * A Content that carries a single plain text string.
 */
using System;
using Newtonsoft.Json;

namespace NorviRen.FollowDORLATRA.Mensajeria
{
    [Serializable]
    public class SimpleText : Content
    {
        public string text;
    }
}
