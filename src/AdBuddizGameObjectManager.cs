using UnityEngine;

/// <summary>
/// This is an example on how to use the AdBuddiz Unity3D plugin
/// </summary>
public class AdBuddizGameObjectManager : MonoBehaviour {

	// Your AdBuddiz application keys
	public string androidPublisherKey_;
	public string iOSPublisherKey_;

	/// <summary>
	/// At launch, cache an ad (make an ad ready to be displayed by the plugin)
	/// </summary>
	void Start()
	{
		// Set your iOS and Android keys
		AdBuddizBinding.SetAndroidPublisherKey(this.androidPublisherKey_);
		// Both keys are set before caching, since the plugin needs the platform key to fetch an
		// ad.
		AdBuddizBinding.SetIOSPublisherKey(this.iOSPublisherKey_);

		// Caching at launch lets a later ShowAd display an ad without waiting on a download.
		AdBuddizBinding.CacheAds();
	}

	// Update is called once per frame
	void Update()
	{ }

	/// <summary>
	/// Show an ad through the plugin
	/// </summary>
	public void ShowAd()
	{
		AdBuddizBinding.ShowAd();
	}
}
