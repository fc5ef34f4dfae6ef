/*
 * Serializable content of one message: sender image, date text, nickname and body text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace NorviRen.FollowDORLATRA.Mensajeria
{
    [Serializable]
    public class Content
    {
        public Sprite image;
        public string date;
        public string nickname;
        public string text;
    }
}
