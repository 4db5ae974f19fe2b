/*
 * On click, asks AdsManager to show a rewarded ad and pass its result to Callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardedAds : MonoBehaviour
{
    public void Click()
    {
        AdsManager.ShowRewardAd(Callback);
    }

    private void Callback(AdsResult showResult)
    {
        if (!showResult.Equals(AdsResult.Finished))
            return;
    }
}
