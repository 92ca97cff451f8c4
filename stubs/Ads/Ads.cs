// Stand-in for the ad plug-ins (AdBuddiz and the banner handler): no ad is fetched or shown; each call
// writes one line through Debug.Log.
using UnityEngine;

public static class AdBuddizBinding {
	public static void SetAndroidPublisherKey(string key) { Debug.Log("ads: AdBuddiz Android key set"); }
	public static void SetIOSPublisherKey(string key) { Debug.Log("ads: AdBuddiz iOS key set"); }
	public static void CacheAds() { Debug.Log("ads: AdBuddiz ads cached"); }
	public static void ShowAd() { Debug.Log("ads: AdBuddiz ad shown"); }
}

public static class AdvertisementHandler {
	public enum AdvOrientation { VERTICAL, HORIZONTAL }
	public enum AdvSize { BANNER, SMART_BANNER }
	public enum Position { BOTTOM, LEFT, CENTER_HORIZONTAL }

	public static void DisableAds() { Debug.Log("ads: disabled"); }
}

public class AdvertisementManager : MonoBehaviour {
	public void InitializeAds(AdvertisementHandler.AdvOrientation orientation, AdvertisementHandler.AdvSize size,
		AdvertisementHandler.Position first, AdvertisementHandler.Position second) {
		Debug.Log("ads: banner " + orientation + " " + size + " " + first + " " + second);
	}
}
