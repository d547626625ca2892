// Stand-ins for the Flurry ads and analytics plug-in and the notification plug-ins
// (GoogleCloudMessaging, ELANManager). Nothing is sent; each call prints its line. The host's
// "video" command raises FlurryAndroidManager's events as the ad network would.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FlurryAdPlacement
{
    FullscreenAppBoot
}

public class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
    {
        StandIn.Log("FlurryAndroid.onStartSession", apiKey, initializeAds, enableTestAds);
    }

    public static void onEndSession()
    {
        StandIn.Log("FlurryAndroid.onEndSession");
    }

    public static void setUserID(string userId)
    {
        StandIn.Log("FlurryAndroid.setUserID", userId);
    }

    public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement adSize)
    {
        StandIn.Log("FlurryAndroid.fetchAdsForSpace", adSpace, adSize);
    }

    public static void logEvent(string eventName)
    {
        StandIn.Log("FlurryAndroid.logEvent", eventName);
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters)
    {
        StandIn.Log("FlurryAndroid.logEvent", eventName, parameters);
    }
}

public class FlurryAndroidManager
{
    public static Action<string> onVideoCompletedEvent;
    public static Action<string> onAdClosedEvent;
}

public class GoogleCloudMessaging
{
    public static void register(string gcmSenderId)
    {
        StandIn.Log("GoogleCloudMessaging.register", gcmSenderId);
    }

    public static void checkForNotifications()
    {
        StandIn.Log("GoogleCloudMessaging.checkForNotifications");
    }
}

public class ELANManager
{
    public static void CancelAllNotifications()
    {
        StandIn.Log("ELANManager.CancelAllNotifications");
    }

    public static void SendNotification(string title, string message, long delay)
    {
        StandIn.Log("ELANManager.SendNotification", title, message, delay);
    }
}

// Stand-in for the GUI base class the purchase manager derives from: a MonoBehaviour, nothing added.
public class MonoBehaviourGUI : MonoBehaviour
{
}
