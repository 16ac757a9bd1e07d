using UnityEngine;



public class IOSNativeUtility  {
	
	
	/// <summary>
	/// Uses the AppleId stored in IOSNativeSettings.
	/// </summary>
	public static void RedirectToAppStoreRatingPage() {
		RedirectToAppStoreRatingPage(IOSNativeSettings.Instance.AppleId);
	}
	
	public static void RedirectToAppStoreRatingPage(string appleId) {
	}
	
	
	public static void ShowPreloader() {
	}
	
	public static void HidePreloader() {
	}
	
	
	
}
