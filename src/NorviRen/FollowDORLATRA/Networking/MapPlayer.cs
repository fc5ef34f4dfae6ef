/*
 * Serializable record of a player on the map: id, nickname, latitude and longitude as doubles, and
 * a type string.
 */
using SocketIO;
using System;
using UnityEngine;
namespace NorviRen.FollowDORLATRA.Networking
{
    [Serializable]
    public struct MapPlayer
    {
        public string id;
        public string nickname;
        public double latitud;
        public double longitud;
        public string tipo;
    }
}
