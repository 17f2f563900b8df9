// Stand-in for the ad network plug-in: it shows no ads and prints what it is asked.
using UnityEngine;

public class Ads
{
	public static Ads adsManager = new Ads();

	public void ShowBannerBot() { Debug.Log("Ads: show banner"); }

	public void HideBannerBot() { Debug.Log("Ads: hide banner"); }

	public bool IsIntersitialReady() { return true; }

	public void ShowInter() { Debug.Log("Ads: show interstitial"); }
}
