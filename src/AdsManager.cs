using AppodealAds.Unity.Api;
using UnityEngine;

/// <summary>
/// Shows Appodeal's interstitials and rewarded videos, and tells its listeners when a rewarded video
/// has been watched to the end.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;

    public GameObject adCanvas;
    public event System.Action<int, string> OnRewardedVideoCallBack;

    int rewardValue;
    string rewardTag;

    void Awake()
    {
        Instance = this;
        Appodeal.setRewardedVideoCallbacks(OnRewardedVideoFinished);
    }

    public void SetCanvas()
    {
        adCanvas.SetActive(true);
    }

    public void OnGameComplete()
    {
        Appodeal.show(Appodeal.INTERSTITIAL);
    }

    public void OnGameFail()
    {
        Appodeal.show(Appodeal.INTERSTITIAL);
    }

    public void ShowRewardedVideo(int value, string tag)
    {
        rewardValue = value;
        rewardTag = tag;
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    void OnRewardedVideoFinished()
    {
        if (OnRewardedVideoCallBack != null)
        {
            OnRewardedVideoCallBack(rewardValue, rewardTag);
        }
    }
}
