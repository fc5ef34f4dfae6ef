// Stand-in for the GO Map plugin's MoveAvatar (global namespace): moves its object to each fix of the LocationManager it
// follows and raises the avatar's animation state: Walk when a fix moves it, Run above a walking pace, Idle when it stays.
using GoShared;
using NorviRen.FollowDORLATRA.Networking;
using UnityEngine;

public class MoveAvatar : MonoBehaviour
{
    public enum AvatarAnimationState { Idle, Walk, Run }

    public LocationManager locationManager;
    // Metres a second; a faster move between two fixes is a run.
    public float walkingPace = 2f;
    public GOAvatarAnimationStateEvent OnAnimationStateChanged = new GOAvatarAnimationStateEvent();

    float lastFixTime;

    void Start()
    {
        lastFixTime = Time.time;
        if (locationManager.currentLocation != null) transform.position = locationManager.currentLocation.convertCoordinateToVector();
        locationManager.onLocationChanged.AddListener(Follow);
    }

    void Follow(Coordinates fix)
    {
        var to = fix.convertCoordinateToVector();
        float metres = Vector3.Distance(transform.position, to), seconds = Time.time - lastFixTime;
        lastFixTime = Time.time;
        transform.position = to;
        OnAnimationStateChanged.Invoke(metres == 0 ? AvatarAnimationState.Idle
            : metres > walkingPace * seconds ? AvatarAnimationState.Run : AvatarAnimationState.Walk);
    }
}
