// Stand-in for the ad service's script (AdsDemo): it shows no ad; it prints what it was asked,
// and shows an interstitial only when one was requested.
using UnityEngine;

public class AdsDemo : MonoBehaviour
{
    private bool interstitialLoaded;

    public void RequestBanner()
    {
        Debug.Log("Ads: banner requested");
    }

    public void RequestInterstitial()
    {
        interstitialLoaded = true;
        Debug.Log("Ads: interstitial requested");
    }

    public void ShowInterstitial()
    {
        Debug.Log(interstitialLoaded ? "Ads: interstitial shown" : "Ads: no interstitial requested, none shown");
        interstitialLoaded = false;
    }
}
