// Stand-in for the ad network (AdsManager, AdsResult): no ad is shown; each request is answered
// Failed unless a test's own call sets another answer, and each answer is kept for tests.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AdsResult
{
    Finished,
    Skipped,
    Failed
}

public static class AdsManager
{
    public static AdsResult Answer = AdsResult.Failed;
    public static readonly List<AdsResult> Results = new List<AdsResult>();

    public static void ShowRewardAd(Action<AdsResult> callback)
    {
        Debug.Log("AdsManager: no ad network here, answered " + Answer);
        callback(Answer);
        Results.Add(Answer);
    }
}
