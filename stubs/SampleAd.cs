// Stand-in for the ad wrapper SampleAd: ads are not rebuilt here. Each call shows no ad; it prints
// and records which ad was asked for.
using UnityEngine;

public class SampleAd : MonoBehaviour
{
    public void appLovinAd()
    {
        Host.Record("ad: appLovinAd");
    }

    public void chartboostAdsInter()
    {
        Host.Record("ad: chartboostAdsInter");
    }

    public void unityAdsWithAdmob()
    {
        Host.Record("ad: unityAdsWithAdmob");
    }
}
