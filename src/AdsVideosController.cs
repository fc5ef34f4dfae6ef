using GoogleMobileAds.Api;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using NorviRen.FollowDORLATRA.Networking;
using NorviRen.FollowDORLATRA.Enums;

public class AdsVideosController : MonoBehaviour
{
    private RewardBasedVideoAd rewardBasedVideo;

    [SerializeField] private Button _showAdButton = null;
    [SerializeField] private Text _coinsCountText = null;
    [SerializeField] private LocalPlayer _player = null;
    private NetworkPlayersManager _networkPm = null;

    private Coroutine _videoShower = null;

    [SerializeField] private Text _notAdsLoaded = null;


    public void Start()
    {
        
        _player = FindObjectOfType<LocalPlayer>();
        _networkPm = FindObjectOfType<NetworkPlayersManager>();
        _coinsCountText.text = GameManager.Instance.User.monedas.ToString();
        transform.GetChild(0).OnEnableAsObservable().Subscribe(x => {
            UpdateCoins();
        });


        string appId = "YOUR_ADMOB_APP_ID";

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // RewardBasedVideoAd is a singleton, so handlers should only be registered once; OnDestroy removes them.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        this.RequestRewardBasedVideo();

        _showAdButton.onClick.AddListener(ShowAd);
    }

    private void OnDestroy()
    {
        if (this.rewardBasedVideo == null) return;
        this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
    }

    public void UpdateCoins() =>  _coinsCountText.text = _player?.localPlayerData.Coins.ToString();

    private void RequestRewardBasedVideo()
    {
        #if UNITY_ANDROID
                string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
        #elif UNITY_IPHONE
                string adUnitId = "unexpected_platform";
        #else
                string adUnitId = "unexpected_platform";
        #endif

        AdRequest request = new AdRequest.Builder()
                 .Build();   

        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    private void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    { print("HandleRewardBasedVideoLoaded event received");
    }

    private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    { print(
                "<HandleRewardBasedVideoFailedToLoad>  event received with message: " + args.Message);
    }

    private void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    { print("HandleRewardBasedVideoOpened event received");
    }

    private void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    { print("HandleRewardBasedVideoStarted event received");
    }

    private void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    { print("HandleRewardBasedVideoClosed event received");
        RequestRewardBasedVideo();
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if(_player != null)
        {
            Debug.Log("Player wins -> " + args.Amount + " coins");
            _player.AddCoins(20);
            _networkPm?.SendLocalPlayerStatus(_player, DataSource.SocketIO);

            _coinsCountText.text = _player.localPlayerData.Coins.ToString();
        }
    }

    private void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }

    private void ShowAd()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            _notAdsLoaded.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogWarning("Showing video not loaded yet <<<>>>");
            _notAdsLoaded.gameObject.SetActive(true);
        }
    }
}
