/*
 * Plays a video on a full-screen canvas and rewards the local player when it finishes. OnPlayVideo
 * shows the loading and video canvases and picks a random source: a streamed file named from one
 * of three string arrays, or a bundled VideoClip for JFP. It then calls Prepare. Reaching the end
 * adds 5 coins and 10 score, then StopVideo resets playback, hides both canvases and returns to
 * portrait. Errors and Escape during playback also call StopVideo, and Update forces portrait
 * whenever the video canvas is hidden.
 */
using System;
using UnityEngine;
using UnityEngine.Video;
using System.Linq;

public class VideoPlayerController : MonoBehaviour
{
    #region Title

    [SerializeField] private VideoPlayer _video;

    [SerializeField] private AudioSource _audioSource;

    [SerializeField] private GameObject _canvasLoading;

    [SerializeField] private GameObject _videoCanvas;

    /// <summary>
    /// Unity does not serialize readonly fields, so the inspector cannot change this and the
    /// initializer value is always used.
    /// </summary>
    [SerializeField] private readonly string apiURL = "http://api.example/api/Videos/getVideo/";

    [SerializeField] private VideoClip[] _jfpVideos;

    [SerializeField] private string[] _frpVideosName;

    [SerializeField] private string[] _opcVideosName;

    [SerializeField] private string[] _jmjVideosName;

    private LocalPlayer _player;

    public enum VideoType { JMJ, FRP, OCP, JFP }

    #endregion
    
    private void Awake()
    {
        // Replaces any inspector-assigned player with the first VideoPlayer on this object or its
        // children.
        _video = GetComponentInChildren<VideoPlayer>();
    }
    
    private void Start()
    {
        _player = FindObjectOfType<LocalPlayer>();
        
        _video.loopPointReached += EndReached;
        _video.prepareCompleted += Prepared;
        _video.errorReceived += VideoOnErrorReceived;

        // Audio track 0 is routed to _audioSource, which Prepared starts alongside the video.
        _video.EnableAudioTrack(0, true);
        _video.SetTargetAudioSource(0, _audioSource);
    }
    
    private void EndReached(VideoPlayer source)
    {
        // Looked up again here in case no LocalPlayer existed when Start ran.
        if (_player == null)
        {
            _player = FindObjectOfType<LocalPlayer>();
        }
        // Only loopPointReached leads here, so a video stopped early through StopVideo gives no
        // reward.
        _player.localPlayerData.Coins += 5;
        _player.humanPlayerData.Score += 10;

        Debug.Log("Video Finish");
        
        StopVideo();
    }

    public void OnPlayVideo(VideoType type)
    {
        Debug.Log("Preparing");
        
        // Resets the playback position before the new source is set.
        _video.time = 0;
        
        _canvasLoading.SetActive(true);
        _videoCanvas.gameObject.SetActive(true);

        switch (type)
        {
            case VideoType.JMJ:
                PlayOnlineVideo(GetRandomVideo(_jmjVideosName));
                break;
            case VideoType.FRP:
                PlayOnlineVideo(GetRandomVideo(_frpVideosName));
                break;
            case VideoType.OCP:
                PlayOnlineVideo(GetRandomVideo(_opcVideosName));
                break;
            case VideoType.JFP:
                PlayLocalVideo();
                break;
            default:
                _canvasLoading.SetActive(false);
                // Hides the loading canvas before throwing for a value outside the four cases.
                throw new ArgumentOutOfRangeException("type", type, null);
        }
        
        // Playback starts only from the prepareCompleted handler, so the loading canvas stays up
        // until the source is ready or fails (StopVideo hides it).
        _video.Prepare();
    }
    
    private void PlayLocalVideo()
    {
        _video.source = VideoSource.VideoClip;
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Length
        // - 1 can be chosen; an empty array makes the indexing throw.
        var localVideoIndex = UnityEngine.Random.Range(0, _jfpVideos.Length);
        _video.clip = _jfpVideos[localVideoIndex];
    }
    
    private void PlayOnlineVideo(string videoName)
    {
        _video.source = VideoSource.Url;
        // The stream address is apiURL with the chosen name appended as is.
        string videoURL = apiURL + videoName;
        _video.url = videoURL;
    }

    //Attach this function to the VideoPlayer.PrepareCompleted event, to start playback when the video is ready.
    private void Prepared(VideoPlayer vPlayerController)
    {
        _canvasLoading.SetActive(false);
        Debug.Log("Prepared!");
        _audioSource.Play();
        vPlayerController.Play();
        Screen.orientation = ScreenOrientation.Landscape;
    }

    private void VideoOnErrorReceived(VideoPlayer source, string message)
    {
        StopVideo();
        Debug.Log("<color=orange> VIDEO ERROR -> " + message + "</color>");
    }

    private void Update()
    {
        if (_video.isPlaying)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                StopVideo();
            }
        }
        
        // Restores portrait on the next frame for any path that hides the video canvas without
        // going through StopVideo.
        if (!_videoCanvas.activeInHierarchy && Screen.orientation == ScreenOrientation.Landscape)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }

    }

    public void StopVideo()
    {
        _video.Stop();
        // Rewinding to frame 0 makes a later play of the same source start from the beginning.
        _video.frame = 0;
        Screen.orientation = ScreenOrientation.Portrait;
        _canvasLoading.SetActive(false);
        _videoCanvas.gameObject.SetActive(false);
    }

    private string GetRandomVideo(string[] array)
    {
        // LINQ's Count() equals Length for an array, and Random.Range excludes it, so with three
        // names the index is 0, 1 or 2.
        var randomVideoIndex = UnityEngine.Random.Range(0, array.Count());
        return array[randomVideoIndex];
    }
}
