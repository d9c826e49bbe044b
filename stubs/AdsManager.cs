// Stand-in for the game's ad service, which can't be had here: each call writes one line that names
// the ad it shows or hides.
using System;

public static class AdsManager {
	public static void ShowBanner() { Console.WriteLine("AdsManager: banner shown"); }
	public static void HideBanner() { Console.WriteLine("AdsManager: banner hidden"); }
	public static void ShowAdmobInterstitial() { Console.WriteLine("AdsManager: AdMob interstitial shown"); }
	public static void ShowStaticInterstitial() { Console.WriteLine("AdsManager: static interstitial shown"); }
	public static void ShowStaticInterstitialUnityPriority() { Console.WriteLine("AdsManager: static interstitial (Unity first) shown"); }
}
