// Stand-in for the GO Map plugin's GoShared namespace (LocationManager, Coordinates, ShowOnlyAttribute): the position comes from
// the host (no GPS here) and raises the location events; Coordinates does real geodesic maths.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

namespace GoShared
{
    public class Coordinates
    {
        const double EarthRadius = 6371008.8;

        // The first fix of a LocationManager; world positions are metres east (x) and north (z) of it.
        public static Coordinates worldOrigin;

        public double latitude, longitude, altitude;

        public Coordinates(double latitude, double longitude, double altitude = 0)
        {
            this.latitude = latitude;
            this.longitude = longitude;
            this.altitude = altitude;
        }

        static double Rad(double deg) => deg * Math.PI / 180.0;

        // Great-circle (haversine) distance in metres.
        public float DistanceFromPoint(Coordinates other)
        {
            double dLat = Rad(other.latitude - latitude), dLon = Rad(other.longitude - longitude);
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Rad(latitude)) * Math.Cos(Rad(other.latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return (float)(2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h))));
        }

        public Vector3 convertCoordinateToVector(float y = 0)
        {
            var o = worldOrigin ?? this;
            double x = EarthRadius * Rad(longitude - o.longitude) * Math.Cos(Rad(o.latitude));
            double z = EarthRadius * Rad(latitude - o.latitude);
            return new Vector3((float)x, y, (float)z);
        }

        public string description() =>
            "Lat: " + latitude.ToString(CultureInfo.InvariantCulture) + " Lon: " + longitude.ToString(CultureInfo.InvariantCulture);

        public override string ToString() => description();
    }

    [Serializable]
    public class GOLocationEvent : UnityEvent<Coordinates> { }

    public class LocationManager : MonoBehaviour
    {
        public Coordinates currentLocation;
        public float desiredAccuracy = 70;
        public GOLocationEvent onOriginSet = new GOLocationEvent();
        public GOLocationEvent onLocationChanged = new GOLocationEvent();

        Coordinates origin;

        public IEnumerator WaitForOriginSet()
        {
            while (origin == null) yield return null;
        }

        // Host side: a new position fix. The first one sets the origin (onOriginSet); each one raises onLocationChanged.
        public void SetLocation(double latitude, double longitude)
        {
            currentLocation = new Coordinates(latitude, longitude);
            if (origin == null)
            {
                origin = Coordinates.worldOrigin = currentLocation;
                onOriginSet.Invoke(origin);
            }
            onLocationChanged.Invoke(currentLocation);
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ShowOnlyAttribute : Attribute { }
}
