/*
 * Records a central map coordinate once the location origin is known. Whenever a location update
 * lands more than resetCentralDist from that center, the center moves to the new position and
 * NetworkService re-initialises the online player. The coroutine waits for the origin before
 * subscribing, so CentralCoords is already set before any change handler runs; OnDestroy removes
 * the location listeners.
 */
using System.Collections;
using NorviRen.FollowDORLATRA.Networking;
using UnityEngine;

public class MapManager : MonoBehaviour
{
    [Header("CentralPosition")]
    [SerializeField] private float resetCentralDist = 300f;
    private NetworkService _ns;
    private GoShared.LocationManager _location;
    public GoShared.Coordinates CentralCoords { get; private set; }

    void Start()
    {
        _location = GameObject.FindObjectOfType<GoShared.LocationManager>();
        _ns = GameObject.FindObjectOfType<NetworkService>();
        StartCoroutine(SubscribeToLocationChanges());
    }
    
    private void OnDrawGizmosSelected()
    {
        if (CentralCoords != null)
            DrawGizmos.Drawer.DrawCircle(CentralCoords.convertCoordinateToVector(), Color.red, resetCentralDist);
    }

    IEnumerator SubscribeToLocationChanges()
    {
        yield return _location.WaitForOriginSet();
        CentralCoords = new GoShared.Coordinates(_location.currentLocation.latitude, _location.currentLocation.longitude);
        _location.onLocationChanged.AddListener(TryReinitPlayerIngame);                
    }
    

    void UnsubscribeToLocationChanges()
    {
        // This clears every listener on both events, not only the one this component added.
        _location.onOriginSet.RemoveAllListeners();
        _location.onLocationChanged.RemoveAllListeners();
    }
    
    private void TryReinitPlayerIngame(GoShared.Coordinates newPos)
    {
        var distance = newPos.DistanceFromPoint(CentralCoords);
        if (distance > resetCentralDist)
        {
            Debug.Log("newPos:" + newPos.description() + "\n" + "CentralCoords:" + CentralCoords.description());
            CentralCoords = new GoShared.Coordinates(newPos.latitude, newPos.longitude);
            
            Debug.LogWarning(
                "Dist: " + distance + 
                " Acc: " + UnityEngine.Input.location.lastData.horizontalAccuracy + 
                " < " + 
                _location.desiredAccuracy + 
                "\n > Calling InitOnlinePlayer()!");
            _ns.InitOnlinePlayer();
        }
    }
  
    void OnDestroy()
    {
        UnsubscribeToLocationChanges();        
    }
}
