// Stand-in for the ad service SDK's calls: each call is logged and, as a service that cannot be reached would,
// answered as failed through UpsightManager's events on a later frame.

using System.Collections.Generic;
using UnityEngine;

/// <summary>
///   The ad service's calls.
/// </summary>
public static class Upsight
{
    #region Fields

    private const string Unreachable = "the ad service cannot be reached";

    /// <summary>
    ///   Every call made, as "name argument", e.g. "sendContentRequest more_games".
    /// </summary>
    public static readonly List<string> Requests = new List<string>();

    #endregion Fields

    #region Methods

    public static void init(string appToken, string appSecret, string gcmProjectNumber)
    {
        Log("init", string.Empty);
    }

    public static void setLogLevel(UpsightLogLevel logLevel)
    {
        Log("setLogLevel", logLevel.ToString());
    }

    public static void registerForPushNotifications()
    {
        Log("registerForPushNotifications", string.Empty);
    }

    public static void requestAppOpen()
    {
        Log("requestAppOpen", string.Empty);
        Engine.Post(() => UpsightManager.OpenRequestFailed(Unreachable));
    }

    public static void sendContentRequest(string placementId, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> customDimensions)
    {
        Log("sendContentRequest", placementId);
        Engine.Post(() => UpsightManager.ContentRequestFailed(placementId, Unreachable));
    }

    public static void preloadContentRequest(string placementId, Dictionary<string, object> customDimensions)
    {
        Log("preloadContentRequest", placementId);
        Engine.Post(() => UpsightManager.ContentPreloadFailed(placementId, Unreachable));
    }

    public static void trackInAppPurchase(string sku, int quantity, UpsightAndroidPurchaseResolution resolution, double price, string orderId, string store)
    {
        Log("trackInAppPurchase", sku);
        Engine.Post(() => UpsightManager.TrackInAppPurchaseFailed(Unreachable));
    }

    private static void Log(string call, string argument)
    {
        var request = (call + " " + argument).Trim();
        Requests.Add(request);
        Debug.Log("Upsight: " + request);
    }

    #endregion Methods
}

/// <summary>
///   How much the SDK logs.
/// </summary>
public enum UpsightLogLevel
{
    Off
}

/// <summary>
///   How an Android purchase ended, for tracking.
/// </summary>
public enum UpsightAndroidPurchaseResolution
{
    SUCCESS
}
