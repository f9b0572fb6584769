/*
 * A singleton that persists across scenes, starts the Heyzap SDK once and wraps interstitial and
 * rewarded video ads. ShowRewardedVideo shows CanvasBlocker, fetches a video and polls each frame
 * until one is available. It then shows the video and registers a listener that grants the chosen
 * reward through the matching scene object.
 */
using UnityEngine;
using System.Collections;
using System;
using Heyzap;

public class HeyzapManager : MonoBehaviour {

    private static HeyzapManager _instance;
    bool blockAds = true;
        
    public GameObject CanvasBlocker;

    public static HeyzapManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // The first instance keeps itself; any later copy, for example from reloading the scene
        // that holds it, destroys itself, so the SDK starts only once.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            HeyzapAds.Start("HEYZAP_PUBLISHER_ID_PLACEHOLDER", 1);
        }
        else
            GameObject.Destroy(gameObject);
    }

    public void ShowMediationState()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

    public void ShowInterstitial()
    {        
        // Interstitials are skipped when blockAds is set, when ads were removed, or when fewer
        // than two sessions are recorded.
        if (blockAds || Data.NoAds || Data.Sessions<2) return;
                
        if (HZInterstitialAd.IsAvailable())
        {            
            HZInterstitialAd.Show();            
        }        
    }

    public void FetchInterstitial()
    {
        if (blockAds || Data.NoAds || Data.Sessions<2) return;

        if (!HZInterstitialAd.IsAvailable())            
            HZInterstitialAd.Fetch();                    
    }

    public void FetchRewardedVideo()
    {
        if (!HZIncentivizedAd.IsAvailable())
            HZIncentivizedAd.Fetch();        
    }

    public enum RewardedVideoReward
    {
        PlayFarmMission,
        GetEnergyPoint,
        DoubleCoinsReward

    }

    public void ShowRewardedVideo(RewardedVideoReward reward)
    {
        // If no video is ready within 5 seconds, StopBlocking hides the blocker and ends the wait.
        // Invoke uses scaled time, so timeScale 0 holds it back. It is set first, so a video that
        // is ready at once cancels it too.
        Invoke("StopBlocking", 5);
        StartCoroutine(ShowRewardedVideoCoroutine(reward));
    }
    void StopBlocking()
    {
        CanvasBlocker.SetActive(false);
        // StopAllCoroutines ends the polling coroutine, which would otherwise keep waiting and
        // show the video later.
        StopAllCoroutines();
    }

    IEnumerator ShowRewardedVideoCoroutine(RewardedVideoReward reward)
    {        
        CanvasBlocker.SetActive(true);

        FetchRewardedVideo();

        // WaitForEndOfFrame polls once per frame; the loop has no limit of its own and relies on
        // StopBlocking to end it.
        while (!HZIncentivizedAd.IsAvailable())
        {
            yield return new WaitForEndOfFrame();
        }

        CancelInvoke();
        
        HZIncentivizedAd.Show();
        // Captures reward. The blocker is hidden and the listener removed on a complete or
        // incomplete result, or when the video fails or is hidden without one.
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            if (adState.Equals("incentivized_result_complete"))
            {                
                Instance.CanvasBlocker.SetActive(false);
                
                // Each reward looks up its handler with FindObjectOfType, so the matching
                // component must be in the loaded scene when the result arrives.
                switch (reward)
                {
                    case RewardedVideoReward.PlayFarmMission:
                        var sls = (SpecialLevelSelection)GameObject.FindObjectOfType(typeof(SpecialLevelSelection));
                        sls.AdVideoWatched();
                        break;

                    case RewardedVideoReward.GetEnergyPoint:
                        // Adds the point to stored data first, then refreshes the EnergyManager
                        // display from that data.
                        Data.RecoverNumberOfEnergyPoints(1);
                        var em = (EnergyManager)GameObject.FindObjectOfType(typeof(EnergyManager));
                        em.CheckEnergyPoints();
                        break;

                    case RewardedVideoReward.DoubleCoinsReward:
                        var cds = (CoinsAndDoubleReward)GameObject.FindObjectOfType(typeof(CoinsAndDoubleReward));
                        cds.AdVideoWatched();
                        break;
                }

                HZIncentivizedAd.RemoveDisplayListener();
            }

            if (adState.Equals("incentivized_result_incomplete") || adState.Equals("failed") || adState.Equals("hide"))
            {                
                Instance.CanvasBlocker.SetActive(false);
                HZIncentivizedAd.RemoveDisplayListener();
            }

        };
        // The listener closes over reward, so each call carries its own reward choice.
        HZIncentivizedAd.SetDisplayListener(listener);
    }

}
