/*
 * Loads and shows Google Mobile Ads banner, interstitial and rewarded-video ads for the game.
 * Start initializes the SDK, creates the banner and interstitial objects, subscribes handlers on
 * the shared rewarded-video instance and then requests all three. Most ad event handlers do not
 * act directly. Instead they push actions onto GameManager.adsQueueAction under a lock; those
 * actions retry failed loads after five seconds, reload ads after they close, reset
 * GameManager.gamePlayAmountForAds, or change scene after a rewarded video. Banner and
 * interstitial loads are skipped while the stored "noAds" value is 1, but rewarded loads are not.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by the Instance getter; nothing else in this class assigns it.
    /// </summary>
    private static AdManager instance = null;

    public static AdManager Instance
    {
        get
        {
            
            // On first use this finds the first active AdManager in the loaded scenes and caches
            // it. If none exists it stays null, and the search repeats on the next call.
            if (instance == null)
                instance = FindObjectOfType<AdManager>();
            return instance;

        }
    }

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    private AdRequest aRequest;

    private string adBannerUnitId;
    private string adInterstitialUnitId;
    private string adRewardedUnitId;

    public void Start()
    {
        Debug.Log("REWARDED_START_INVOKED");
        string appId = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";

        // The unit ids must be set before the Init calls below, because the BannerView and
        // InterstitialAd constructors take them.
        adBannerUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_UNIT_ID";
        adInterstitialUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_UNIT_ID";
        adRewardedUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/REWARDED_UNIT_ID";

        // The SDK is initialized before any ad object is created or requested.
        MobileAds.Initialize(appId);

        InitBanner();
        InitInterstitial();
        InitRewarded();

        RequestAll();
    }

    private void InitBanner()
    {
        // Destroying the previous banner before replacing it keeps a second call from leaving the
        // old native banner alive.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
        // Create a standard banner at the bottom of the screen.
        bannerView = new BannerView(adBannerUnitId, AdSize.Banner, AdPosition.Bottom);

        // Called when the ad is closed.
        bannerView.OnAdClosed += BannerClosed;

        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += BannerFailedToLoad;

        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += BannerLoaded;

        // Called when the ad causes the user to leave the application.
        bannerView.OnAdLeavingApplication += BannerLeftApplication;

        // Called when the ad is opened.
        bannerView.OnAdOpening += BannerOpened;
    }

    private void InitInterstitial()
    {
        if (interstitial != null)
        {
            // Same replacement rule as the banner.
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adInterstitialUnitId);

        // Called when the ad is closed.
        interstitial.OnAdClosed += InterstitialClosed;

        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += InterstitialFailedToLoad;

        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += InterstitialLoaded;

        // Called when the ad causes the user to leave the application.
        interstitial.OnAdLeavingApplication += InterstitialLeftApplication;

        // Called when the ad is opened.
        interstitial.OnAdOpening += InterstitialOpened;
    }

    private void InitRewarded()
    {
        // RewardBasedVideoAd.Instance is one shared object, so each call to this method adds
        // another set of handlers; Start calls it once.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    private void RequestAll()
    {
        RequestBanner();
        RequestInterstitial();
        RequestRewardBasedVideo();
    }

    private void RequestBanner()
    {
        // A stored "noAds" of 1 stops the request. It also ends the five-second retry chain from
        // BannerFailedToLoad, which calls back into this method by name.
        if (GameManager.Instance.pData.GetInt("noAds") == 1)
        {
            return;
        }
        AdRequest request = new AdRequest.Builder().Build();

        bannerView.LoadAd(request);
    }

    private void RequestInterstitial()
    {
        if (GameManager.Instance.pData.GetInt("noAds") == 1)
        {
            return;
        }
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Not gated by "noAds", so rewarded videos keep loading after ads are removed. The unit id is
    /// passed with each LoadAd call because the shared instance is not built with one.
    /// </summary>
    private void RequestRewardBasedVideo()
    {
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adRewardedUnitId);
    }

    public void ShowInterstitial()
    {
        // Does nothing when no interstitial has loaded yet; callers can check IsInterstitialLoaded
        // first.
        if (interstitial != null && interstitial.IsLoaded())
        { 
            interstitial.Show();
        }
    }

    public void ShowRewarded()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    public bool IsInterstitialLoaded()
    {
        return interstitial.IsLoaded();
    }

    public bool IsRewardedLoaded()
    {
        return rewardBasedVideo.IsLoaded();
    }

    #region Banner event handlers
    public void BannerLoaded(System.Object sender, System.EventArgs args)
    {
    }

    public void BannerFailedToLoad(System.Object sender, AdFailedToLoadEventArgs args)
    {
        // Invoke finds the method by name and runs it five seconds after the queued action
        // executes. Invoke timing follows Time.timeScale, so the retry waits while the game is
        // paused at 0.
        Enqueue(() => Invoke("RequestBanner", 5));
    }

    public void BannerOpened(System.Object sender, System.EventArgs args)
    {
    }

    public void BannerClosed(System.Object sender, System.EventArgs args)
    {
    }

    public void BannerLeftApplication(System.Object sender, System.EventArgs args)
    {
    }
    #endregion

    #region Interstitial event handlers
    public void InterstitialLoaded(System.Object sender, System.EventArgs args)
    {

    }

    public void InterstitialFailedToLoad(System.Object sender, AdFailedToLoadEventArgs args)
    {
        Enqueue(() => Invoke("RequestInterstitial", 5));
    }

    public void InterstitialOpened(System.Object sender, System.EventArgs args)
    {
    }
    public void InterstitialClosed(System.Object sender, System.EventArgs args)
    {
        // Loading the next interstitial as soon as one closes keeps one ready for the next
        // ShowInterstitial call.
        Enqueue(() =>
        {
            RequestInterstitial();
            GameManager.gamePlayAmountForAds = 0;
        });
    }

    public void InterstitialLeftApplication(System.Object sender, System.EventArgs args)
    {
    }
    #endregion

    #region Rewarded event handlers
    public void HandleRewardBasedVideoRewarded(System.Object sender, Reward args)
    {
        // These flags are set at once rather than through the queue. If the reward arrives before
        // HandleRewardBasedVideoClosed's queued check runs, that check sees videoCompleted as true
        // and does not send the player to the menu.
        GameManager.videoCompleted = true;
        GameManager.secondChanceUsed = true;
        Debug.Log("REWARDED_VIDEO_COMPLETED");
        Enqueue(() =>
        {
            RequestRewardBasedVideo();
            // Reloads whichever scene is current when the queued action runs, with the
            // second-chance flags already set.
            GameManager.Instance.LoadScene(GameManager.Instance.currentScene.name);
        });
    }

    public void HandleRewardBasedVideoClosed(System.Object sender, System.EventArgs args)
    {
        Enqueue(() =>
        {
            RequestRewardBasedVideo();
            Debug.Log("REWARDED_VIDEO_CLOSED : " + GameManager.videoCompleted);
            // Closing without a reward leads to MenuScene; videoCompleted is not reset here.
            if (!GameManager.videoCompleted)
            {
                GameManager.Instance.LoadScene("MenuScene");
            }
        });
    }

    public void HandleRewardBasedVideoLoaded(System.Object sender, System.EventArgs args)
    {
    }

    public void HandleRewardBasedVideoFailedToLoad(System.Object sender, AdFailedToLoadEventArgs args)
    {
        Enqueue(() =>
        {
            // The same five-second retry as the other ad types, started when the queued action
            // runs.
            Invoke("RequestRewardBasedVideo", 5);
            Debug.Log("REWARDED_REQUESTED_AGAIN");
        });
    }

    public void HandleRewardBasedVideoOpened(System.Object sender, System.EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(System.Object sender, System.EventArgs args)
    {
    }



    public void HandleRewardBasedVideoLeftApplication(System.Object sender, System.EventArgs args)
    {
    }
    #endregion

    /// <summary>
    /// Tears down the banner and the interstitial, ignoring any exception so a failure on the first
    /// does not skip the second. The fields keep their references, and the rewarded video is left
    /// untouched.
    /// </summary>
    public void RemoveAds()
    {
        if (bannerView != null)
        {
            try
            {
                bannerView.Destroy();
            }
            catch
            {

            }
        }

        if (interstitial != null)
        {
            try
            {
                interstitial.Destroy();
            }
            catch
            {

            }
        }
    }

    private void Enqueue(System.Action a)
    {
        // Locking on the shared queue keeps additions made from ad callbacks from interleaving
        // with other code that takes the same lock.
        lock (GameManager.adsQueueAction)
        {
            GameManager.adsQueueAction.Enqueue(a);
        }
    }
}
