// Stand-ins for the ad services (AdMob, the ad controller and Unity Ads), which are outside code:
// each call prints which ad would show, and nothing is shown.
using UnityEngine;

public class AdmobScript
{
    public static AdmobScript instance = new AdmobScript();
    public void HideBannerView() { Debug.Log("Ad: banner hidden"); }
    public void ShowInterstital() { Debug.Log("Ad: AdMob interstitial"); }
}

public class AdsController
{
    public static AdsController instance = new AdsController();
    public void ShowBannerTC() { Debug.Log("Ad: banner at top centre"); }
    public void ShowBannerTR() { Debug.Log("Ad: banner at top right"); }
}

public static class UnityAdsHelper
{
    public static void ShowAd() { Debug.Log("Ad: Unity Ads video"); }
}
