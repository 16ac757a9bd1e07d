/*
 * Static wrappers that call native functions to open the App Store rating page and to show or hide
 * a preloader. Every wrapper is skipped on any platform except the iPhone player.
 */
using UnityEngine;
using System.Runtime.InteropServices;



public class IOSNativeUtility  {
	
	[DllImport ("__Internal")]
	private static extern void _IOSredirectToAppStoreRatingPage(string appleId);
	
	[DllImport ("__Internal")]
	private static extern void _IOSshowPreloader();
	
	[DllImport ("__Internal")]
	private static extern void _IOShidePreloader();
	
	
	public static void RedirectToAppStoreRatingPage() {
		// This overload reads AppleId from IOSNativeSettings.Instance and forwards it to the
		// one-argument version.
		RedirectToAppStoreRatingPage(IOSNativeSettings.Instance.AppleId);
	}
	
	public static void RedirectToAppStoreRatingPage(string appleId) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_IOSredirectToAppStoreRatingPage(appleId);
		}
	}
	
	
	public static void ShowPreloader() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_IOSshowPreloader();
		}
	}
	
	public static void HidePreloader() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_IOShidePreloader();
		}
	}
	
	
	
}
