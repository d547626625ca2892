/*
 * Ties Flurry analytics sessions to application focus and relays video-ad events to the game. A
 * session starts on load and whenever the app regains focus, and ends when focus is lost. Each
 * session is tagged with the device's unique identifier.
 */
using UnityEngine;

public class NORDARAFlurryManager : MonoBehaviour
{
	// Use this for initialization
	void Awake () {
        FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", true, false);
        // Requests a "VideoAd" fullscreen ad once at startup. AdWasClosed requests the next one.
        FlurryAndroid.fetchAdsForSpace("VideoAd", FlurryAdPlacement.FullscreenAppBoot);
        FlurryAndroid.setUserID(SystemInfo.deviceUniqueIdentifier);

        Debug.Log("NEW SESSION STARTED");
	}
	
	void OnApplicationFocus(bool focus)
	{
		// Losing focus ends the session so its data is sent. Gaining focus opens a new session
		// with the same user ID.
		if(focus == true) {
			FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", true, false);
			FlurryAndroid.setUserID(SystemInfo.deviceUniqueIdentifier);

			Debug.Log("NEW SESSION STARTED");
		}
		else {
			FlurryAndroid.onEndSession();
			Debug.Log("SESSION DATA SENT");
		}

		Debug.Log("HAS FOCUS: " + focus);
	}

    void OnEnable() {
        // The handlers are attached in OnEnable, so enabling this component again attaches them
        // once more.
        FlurryAndroidManager.onVideoCompletedEvent += VideoDidFinish;
        FlurryAndroidManager.onAdClosedEvent += AdWasClosed;
    }

    void VideoDidFinish(string s) {
        Debug.Log("VideoDidFinish");
        // A completed video is reported to Game through FinishedVideoAd.
        Game.Instance.FinishedVideoAd();
    }

    void AdWasClosed(string s) {
        // Fetching again after each close keeps an ad requested for the next showing.
        FlurryAndroid.fetchAdsForSpace("VideoAd", FlurryAdPlacement.FullscreenAppBoot);
    }
}
