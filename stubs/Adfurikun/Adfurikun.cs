// Plain stand-in for the Adfurikun ad SDK: no ad network is reached. The banner and interstitial
// calls print what would show; a reward movie is always ready and "plays" at once, calling its
// start, finish and close callbacks in that order.
using System;
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour
{
    public void showBannerAd(int index) => Console.WriteLine($"ad: banner {index} shown");
    public void hideBannerAd(int index) => Console.WriteLine($"ad: banner {index} hidden");
    public void showIntersAd(GameObject caller, int index) => Console.WriteLine($"ad: interstitial {index} shown");
    public void cancelIntersAd() => Console.WriteLine("ad: interstitial cancelled");
}

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
    public Action<string, string> onStartPlaying, onFinishPlaying, onFailedPlaying, onCloseAd;

    public bool isPreparedMovieReward() => true;

    public void playMovieReward()
    {
        Console.WriteLine("ad: reward movie played");
        onStartPlaying?.Invoke("stand-in", "stand-in");
        onFinishPlaying?.Invoke("stand-in", "stand-in");
        onCloseAd?.Invoke("stand-in", "stand-in");
    }
}
