/*
 * Sends point-of-interest requests through a shared NetworkService held in a static field. Init
 * must be called with the service before any request, because every emit goes through _ns.
 * GetNearbyPoints sends coordinates and a category on "nearPois" and routes the reply to
 * NearbyPointsResponse, which deserializes a POI array and hands each entry to POIsManager.
 * GetPointDetail sends an id on "poiInfo" and passes the reply straight to the caller's callback.
 */
using Boo.Lang;
using GoShared;
using Newtonsoft.Json;
using NorviRen.FollowDORLATRA.Networking;
using System;
using System.Globalization;
using UnityEngine;

namespace NorviRen.FollowDORLATRA
{
    public static class POIService
    {
        /// <summary>
        /// PoisActive is the Boo.Lang List imported at the top of this file, not the
        /// System.Collections.Generic one.
        /// </summary>
        public static readonly List<POI> PoisActive = new List<POI>();
        private static NetworkService _ns;

        public static void Init( NetworkService ns )
        {
            _ns = ns;
        }

        public static void GetNearbyChurchs()
        {
            JSONObject filters = new JSONObject();

        }
        public static void GetChurchsResponse( JSONObject res )
        {
        }

        public static void GetNearbyPoints( POI.Category type, double lat, double lng )
        {
            JSONObject j = new JSONObject();
            // Coordinates go out as strings with a point as the decimal separator, whatever the
            // device's culture.
            j.AddField( "lat", lat.ToString( CultureInfo.InvariantCulture ) );
            j.AddField( "lng", lng.ToString( CultureInfo.InvariantCulture ) );
            // The category is sent as its enum member name.
            j.AddField( "type", type.ToString() );

            _ns.EmitToServer( j, "nearPois", NearbyPointsResponse );
        }

        public static void GetNearbyPoints( POI.Category type, Coordinates coords )
        {
            JSONObject j = new JSONObject();
            j.AddField( "lat", coords.latitude.ToString( CultureInfo.InvariantCulture ) );
            j.AddField( "lng", coords.longitude.ToString( CultureInfo.InvariantCulture ) );
            j.AddField( "type", type.ToString() );

            _ns.EmitToServer( j, "nearPois", NearbyPointsResponse );
        }

        public static void GetPointDetail( string id, Action<JSONObject> action )
        {
            JSONObject j = new JSONObject();
            j.AddField( "id", id );

            _ns.EmitToServer( j, "poiInfo", action );
        }



        private static void NearbyPointsResponse( JSONObject res )
        {
            Debug.LogWarning(":::RESPUESTA PUNTOS INTERES: " + res[0]);
            // res[0] holds the POI array. An empty array returns after the log line, before
            // deserialization.
            string raw = res[0].ToString();
            if (res[0].Count == 0) return;
            var JsonDeserializeObj = JsonConvert.DeserializeObject<POI[]>(raw);

            foreach( var item in JsonDeserializeObj )
            {
                    // POIs are passed on one at a time, in the order the server listed them.
                    POIsManager.Instance.NewPoIrecieve( item );
            }
        }
    }
}
