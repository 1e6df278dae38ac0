/*
 * Wraps two Android services: Upsight for app-open tracking, push registration, content placements
 * and purchase tracking, and Google Play billing for four in-app products. UpsightCore.Initialize
 * must run before GetPlacement or the preload callbacks, since they read the Placements list it
 * fills. GooglePayments.Initialize registers products and listeners and loads the store. Billing
 * setup, product retrieval and purchases then arrive as events that set Prefs.Store flags, and
 * each successful purchase is also reported to Upsight through TrackIAP.
 */
using System.Collections.Generic;
using System.Linq;

namespace PAPIs
{
    #region UpsightCore

    public static class UpsightCore
    {
        public const string AndroidAppToken = "YOUR_UPSIGHT_APP_TOKEN";
        public const string AndroidAppSecret = "YOUR_UPSIGHT_APP_SECRET";
        public const string GcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";

        /// <summary>
        /// Set only at the end of Initialize, after the placements, push registration and app-open
        /// request have been issued.
        /// </summary>
        public static bool IsInitialized;

        public static List<Placement> Placements;

        #region Moethod

        public static void Initialize()
        {
            Upsight.init(AndroidAppToken, AndroidAppSecret, GcmProjectNumber);
            Upsight.setLogLevel(UpsightLogLevel.Off);

            // Each Placement constructor starts a preload at once, so both placements are already
            // fetching before the list is stored in Placements.
            var placements = new List<Placement>
            {
                new Placement("match_results", "Show Interstitial"),
                new Placement("more_games", "Show More Games")
            };

            Placements = placements;

            Upsight.registerForPushNotifications();

            RequestAppOpen();

            IsInitialized = true;
        }

        public static void RequestAppOpen()
        {
            Upsight.requestAppOpen();
        }

        #endregion

        #region Content, Preload & Placement

        public static void RequestContent(Placement placement)
        {
            Upsight.sendContentRequest(placement.PlacementId, placement.ShowOverlayImmediately, placement.ShouldAnimate, placement.CustomDimentions);
        }

        public static Placement GetPlacement(string placementId)
        {
            // FirstOrDefault returns null for an unknown id, and the callbacks below use the
            // result directly. If Initialize has not run, Placements is null and the LINQ call
            // throws.
            return Placements.FirstOrDefault(x => x.PlacementId == placementId);
        }

        #endregion

        #region Track Events

        public static void TrackIAP(string sku, int qty, UpsightAndroidPurchaseResolution resolution, double price, string orderId, string store)
        {
            Upsight.trackInAppPurchase(sku, qty, resolution, price, orderId, store);
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Most callbacks in this region only write Upsight's report to the Unity log;
        /// contentWillDisplayEvent and the two preload events also update placements.
        /// </summary>
        public static void openRequestSucceededEvent(Dictionary<string, object> dict)
        {
            UnityEngine.Debug.Log("openRequestSucceededEvent: " + MiniJSON.Json.Serialize(dict));
        }

        public static void openRequestFailedEvent(string error)
        {
            UnityEngine.Debug.Log("openRequestFailedEvent: " + error);
        }

        /// <summary>
        /// Starts a new preload for the placement being shown, moving its status back to fetching
        /// until a preload callback sets success or failed.
        /// </summary>
        public static void contentWillDisplayEvent(string placementID)
        {
            UnityEngine.Debug.Log("contentWillDisplayEvent: " + placementID);
            GetPlacement(placementID).Preload();
        }

        public static void contentDidDisplayEvent(string placementID)
        {
            UnityEngine.Debug.Log("contentDidDisplay: " + placementID);
        }

        public static void contentRequestLoadedEvent(string placement)
        {
            UnityEngine.Debug.Log("contentRequestLoadedEvent: " + placement);
        }

        public static void contentRequestFailedEvent(string placement, string error)
        {
            UnityEngine.Debug.Log(string.Format("contentRequestFailedEvent. placement: {0}, error: {1}", placement, error));
        }

        /// <summary>
        /// Preload results only update the status of the matching placement.
        /// </summary>
        public static void contentPreloadSucceededEvent(string placement)
        {
            GetPlacement(placement).PreloadStatus = PreloadState.success;
            UnityEngine.Debug.Log("contentPreloadSucceededEvent: " + placement);
        }

        public static void contentPreloadFailedEvent(string placement, string error)
        {
            GetPlacement(placement).PreloadStatus = PreloadState.failed;
            UnityEngine.Debug.Log(string.Format("contentPreloadFailedEvent. placement: {0}, error: {1}", placement, error));
        }

        public static void badgeCountRequestSucceededEvent(int badgeCount)
        {
            UnityEngine.Debug.Log("badgeCountRequestSucceededEvent: " + badgeCount);
        }

        public static void badgeCountRequestFailedEvent(string error)
        {
            UnityEngine.Debug.Log("badgeCountRequestFailedEvent: " + error);
        }

        public static void trackInAppPurchaseSucceededEvent()
        {
            UnityEngine.Debug.Log("trackInAppPurchaseSucceededEvent");
        }

        public static void trackInAppPurchaseFailedEvent(string error)
        {
            UnityEngine.Debug.Log("trackInAppPurchaseFailedEvent: " + error);
        }

        public static void reportCustomEventSucceededEvent()
        {
            UnityEngine.Debug.Log("reportCustomEventSucceededEvent");
        }

        public static void reportCustomEventFailedEvent(string error)
        {
            UnityEngine.Debug.Log("reportCustomEventFailedEvent: " + error);
        }

        public static void contentDismissedEvent(string placement, string dismissType)
        {
            UnityEngine.Debug.Log(string.Format("contentDismissedEvent. placement: {0}, dismissType: {1}", placement, dismissType));
        }

        public static void makePurchaseEvent(UpsightPurchase purchase)
        {
            UnityEngine.Debug.Log("makePurchaseEvent: " + purchase);
        }

        public static void dataOptInEvent(Dictionary<string, object> dict)
        {
            UnityEngine.Debug.Log("dataOptInEvent: " + MiniJSON.Json.Serialize(dict));
        }

        public static void unlockedRewardEvent(UpsightReward reward)
        {
            UnityEngine.Debug.Log("unlockedRewardEvent: " + reward);
        }

        public static void pushNotificationWithContentReceivedEvent(string messageID, string contentUnitID)
        {
            UnityEngine.Debug.Log(string.Format("pushNotificationWithContentReceivedEvent. messageID: {0}, contentUnitID: {1}", messageID, contentUnitID));
        }

        public static void pushNotificationWithUrlReceivedEvent(string url)
        {
            UnityEngine.Debug.Log("pushNotificationWithUrlReceivedEvent: " + url);
        }

        #endregion

        #region Classes & enums

        public class Placement
        {
            /// <summary>
            /// The constructor calls Preload, so creating a Placement sends a preload request to
            /// Upsight straight away. customDimentions defaults to null and is passed on unchanged.
            /// </summary>
            public Placement(string placementId,string name, bool showOverlayImmediately = true, bool shouldAnimate = true, Dictionary<string, object> customDimentions = null)
            {
                PlacementId = placementId;
                Name = name;
                ShowOverlayImmediately = showOverlayImmediately;
                ShouldAnimate = shouldAnimate;
                CustomDimentions = customDimentions;

                Preload();
            }

            public string PlacementId;

            public string Name;

            public bool ShowOverlayImmediately = true;
            public bool ShouldAnimate = true;
            public Dictionary<string, object> CustomDimentions;

            /// <summary>
            /// Holds none, the enum's zero value, only until the constructor's Preload sets
            /// fetching; success and failed come from the UpsightCore preload callbacks.
            /// </summary>
            public PreloadState PreloadStatus;

            public void Preload()
            {
                PreloadStatus = PreloadState.fetching;
                Upsight.preloadContentRequest(PlacementId, CustomDimentions);
            }
        }

        public enum PreloadState
        {
            none,
            success,
            failed,
            fetching
        }

        #endregion
    }

    #endregion
    
    #region GooglePayments

    public static class GooglePayments
    {
        /// <summary>
        /// Product ids handed to addProduct; the same strings are matched in
        /// OnProcessingPurchasedProduct and UpdateStoreData.
        /// </summary>
        public const string PURCHASE_REMOVE_ADS = "remove_ads";
        public const string PURCHASE_ONLINEPLAY = "online_play";
        public const string PURCHASE_PREMIUM = "premium";
        public const string PURCHASE_THEME_SOCCER = "theme_soccer";

        /// <summary>
        /// Becomes true once billing setup reports back, whether setup succeeded or not.
        /// </summary>
        public static bool IsInited;

        #region Methods

        public static void Initialize()
        {
            // All four SKUs are added before the store loads, so the later retrieveProducDetails
            // call runs with each of them registered.
            Singleton<AndroidInAppPurchaseManager>.instance.addProduct(PURCHASE_REMOVE_ADS);
            Singleton<AndroidInAppPurchaseManager>.instance.addProduct(PURCHASE_ONLINEPLAY);
            Singleton<AndroidInAppPurchaseManager>.instance.addProduct(PURCHASE_PREMIUM);
            Singleton<AndroidInAppPurchaseManager>.instance.addProduct(PURCHASE_THEME_SOCCER);

            //Listening to EVENTS
            Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", OnProductPurchased);
            Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);

            // Loading Store and getting token
            Singleton<AndroidInAppPurchaseManager>.instance.loadStore(Prefs.App.PublicKey);
        }

        public static void Purchase (string SKU)
        {
            Singleton<AndroidInAppPurchaseManager>.instance.purchase(SKU);
        }

        /// <summary>
        /// Maps a purchased SKU to store flags, and premium unlocks both ad removal and online
        /// play. Flags are only set to true, and an unknown SKU changes nothing.
        /// </summary>
        static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
        {
            switch (purchase.SKU)
            {
                case PURCHASE_REMOVE_ADS:
                    Prefs.Store.AdRemovalBought = true;
                    break;
                case PURCHASE_ONLINEPLAY:
                    Prefs.Store.OnlinePlay = true;
                    break;
                case PURCHASE_PREMIUM:
                    Prefs.Store.AdRemovalBought = true;
                    Prefs.Store.OnlinePlay = true;
                    break;
                case PURCHASE_THEME_SOCCER:
                    Prefs.Store.Themes.Soccer = true;
                    break;
            }
        }

        #endregion

        #region Methods (Callback)

        static void OnProductPurchased(CEvent e)
        {
            // Only successful results act; a failed purchase is ignored. The purchase is reported
            // to Upsight with quantity 1 and price 0. If e.data is not a BillingResult, the as
            // cast gives null and reading isSuccess throws.
            var result = e.data as BillingResult;
            if (result.isSuccess)
            {
                AndroidMessage.Create("Product Purchased", result.purchase.SKU);
                OnProcessingPurchasedProduct(result.purchase);
                UpsightCore.TrackIAP(result.purchase.SKU, 1, UpsightAndroidPurchaseResolution.SUCCESS, 0, result.purchase.orderId, "GooglePlay");
            }
        }

        static void OnBillingConnected(CEvent e)
        {
            var result = e.data as BillingResult;
            // The listener removes itself first, so it handles only one setup result.
            Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);

            if (result.isSuccess)
            {
                // Product retrieval is requested only after a successful setup, through its own
                // self-removing listener.
                Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
                Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
            }

            // Set even when setup failed, so IsInited marks that setup finished, not that billing
            // works.
            GooglePayments.IsInited = true;
        }

        static void OnRetriveProductsFinised(CEvent e)
        {
            var result = e.data as BillingResult;
            Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);

            if (result.isSuccess)
            {
                UpdateStoreData();
            }
        }

        #endregion

        #region Methods (Private)

        /// <summary>
        /// Restores flags from the store inventory. It only turns flags on, never clears one, and
        /// premium again sets both ad removal and online play.
        /// </summary>
        static void UpdateStoreData()
        {
            if (Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(PURCHASE_REMOVE_ADS))
            {
                Prefs.Store.AdRemovalBought = true;
            }

            if (Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(PURCHASE_ONLINEPLAY))
            {
                Prefs.Store.OnlinePlay = true;
            }

            if (Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(PURCHASE_PREMIUM))
            {
                Prefs.Store.AdRemovalBought = true;
                Prefs.Store.OnlinePlay = true;
            }

            if (Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(PURCHASE_THEME_SOCCER))
            {
                Prefs.Store.Themes.Soccer = true;
            }
        }

        #endregion
    }

    #endregion
}
