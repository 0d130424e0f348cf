/*
 * Plays Appodeal rewarded videos and reports when one finishes. Awake publishes the instance
 * through a static field. Start keeps the object across scene loads, initializes the SDK for
 * rewarded video only and registers this object as the listener. Both show methods do nothing
 * unless a video is loaded, and a finished video raises Reward.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

public class AdvertiseService : MonoBehaviour, IRewardedVideoAdListener
{
    public static AdvertiseService Instance = null;
    
    public string appKey = "YOUR_APPODEAL_APP_KEY";

    public delegate void MetodeContainer();
    public event MetodeContainer Reward;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        Init();
    }

    private void Init()
    {
        Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public void ShowNonSkipableAds()
    {       
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }

    public void ShowRewardedVideo()
    {
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }

    public void onRewardedVideoLoaded()
    {
    }

    public void onRewardedVideoFailedToLoad()
    {
    }

    public void onRewardedVideoShown()
    {
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
        // Raised without a null check, so some handler must be subscribed before any video
        // finishes.
        Reward();
    }

    public void onRewardedVideoClosed()
    {
    }
}
