// Stand-in for the Google Mobile Ads plug-in (an ad service, not rebuilt): keeps and prints what
// it is asked; an interstitial answers at once as loaded, then opened.
using UnityEngine;

public static class GoogleMobileAd {
	private static EventDispatcher dispatcher = new EventDispatcher();

	public static void Init(string androidBannerUnitId, string iosBannerUnitId) {
		Services.Ask("GoogleMobileAd.Init(" + androidBannerUnitId + ", " + iosBannerUnitId + ")");
	}

	public static void SetInterstisialsUnitID(string androidUnitId, string iosUnitId) {
		Services.Ask("GoogleMobileAd.SetInterstisialsUnitID(" + androidUnitId + ", " + iosUnitId + ")");
	}

	public static void AddTestDevice(string deviceId) {
		Services.Ask("GoogleMobileAd.AddTestDevice(" + deviceId + ")");
	}

	public static void addEventListener(string eventName, EventHandlerFunction handler) {
		dispatcher.addEventListener(eventName, handler);
	}

	public static void removeEventListener(string eventName, EventHandlerFunction handler) {
		dispatcher.removeEventListener(eventName, handler);
	}

	public static void StartInterstitialAd() {
		Services.Ask("GoogleMobileAd.StartInterstitialAd()");
		dispatcher.dispatch("on_interstitial_ad_loaded");
		dispatcher.dispatch("on_interstitial_ad_opened");
	}
}
