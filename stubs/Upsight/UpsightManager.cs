// Stand-in for the ad service SDK's event hub: the events the app subscribes to; Upsight raises the failures.

using System;
using System.Collections.Generic;

// Only the failures are ever raised: the service is never reached.
#pragma warning disable CS0067

/// <summary>
///   The ad service's answers, as static events.
/// </summary>
public static class UpsightManager
{
    #region Events

    public static event Action<Dictionary<string, object>> openRequestSucceededEvent;
    public static event Action<string> openRequestFailedEvent;
    public static event Action<string> contentWillDisplayEvent;
    public static event Action<string> contentDidDisplayEvent;
    public static event Action<string> contentRequestLoadedEvent;
    public static event Action<string, string> contentRequestFailedEvent;
    public static event Action<string> contentPreloadSucceededEvent;
    public static event Action<string, string> contentPreloadFailedEvent;
    /// <summary>
    /// No call here raises the badge count or custom event failures either.
    /// </summary>
    public static event Action<int> badgeCountRequestSucceededEvent;
    public static event Action<string> badgeCountRequestFailedEvent;
    public static event Action trackInAppPurchaseSucceededEvent;
    public static event Action<string> trackInAppPurchaseFailedEvent;
    public static event Action reportCustomEventSucceededEvent;
    public static event Action<string> reportCustomEventFailedEvent;
    public static event Action<string, string> contentDismissedEvent;
    public static event Action<UpsightPurchase> makePurchaseEvent;
    public static event Action<Dictionary<string, object>> dataOptInEvent;
    public static event Action<UpsightReward> unlockedRewardEvent;
    public static event Action<string, string> pushNotificationWithContentReceivedEvent;
    public static event Action<string> pushNotificationWithUrlReceivedEvent;

    #endregion Events

    #region Methods

    internal static void OpenRequestFailed(string error)
    {
        openRequestFailedEvent?.Invoke(error);
    }

    internal static void ContentRequestFailed(string placementId, string error)
    {
        contentRequestFailedEvent?.Invoke(placementId, error);
    }

    internal static void ContentPreloadFailed(string placementId, string error)
    {
        contentPreloadFailedEvent?.Invoke(placementId, error);
    }

    internal static void TrackInAppPurchaseFailed(string error)
    {
        trackInAppPurchaseFailedEvent?.Invoke(error);
    }

    #endregion Methods
}
