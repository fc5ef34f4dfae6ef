// Stand-in for the GO Map plugin's directions module (GoDirections.GODirections, GoMap.GOMap): requests are recorded, not routed.
using System;
using System.Collections;
using System.Collections.Generic;
using GoShared;
using UnityEngine;

namespace GoMap
{
    public class GOMap : MonoBehaviour
    {
        public LocationManager locationManager;
    }
}

namespace GoDirections
{
    public class GODirections : MonoBehaviour
    {
        public enum GOTravelModes { walking, driving, bicycling, transit }

        // Host side: every directions request, in order.
        public static readonly List<(Coordinates start, Coordinates end, GOTravelModes mode)> Requests = new List<(Coordinates, Coordinates, GOTravelModes)>();

        public GoMap.GOMap goMap;

        public IEnumerator RequestDirectionsWithCoordinates(Coordinates start, Coordinates end, Action<List<Coordinates>> onRoute, GOTravelModes mode)
        {
            Requests.Add((start, end, mode));
            yield break;
        }
    }
}
