/*
 * Drives the store screen, the rate prompt flag and ad requests from the main menu, with the
 * internet reachable over a local network unless a test changes it. Billing is the shared purchase
 * manager. A purchase counts as paid only after PaidForTests is set, and Own marks a product as
 * owned before billing connects. Ad and content requests are checked in the Upsight request log.
 */
using UnityEngine;
using Xunit;

/// <summary>
///   The store, the rate prompt and the ads, driven from the start; billing answers paid or owns a product only
///   when a test says so.
/// </summary>
public class StoreTests : GameTest
{
    public StoreTests()
    {
        // This runs before each test, so the store offers products; the offline test switches to
        // NotReachable after reaching the main menu.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    private static AndroidInAppPurchaseManager Billing
    {
        get { return Singleton<AndroidInAppPurchaseManager>.instance; }
    }

    /// <summary>
    /// Each row gives the product, its button and the flags it should grant; premium grants both ad
    /// removal and online play.
    /// </summary>
    [Theory]
    [InlineData("remove_ads", "buy", true, false, false)]
    [InlineData("online_play", "buy#2", false, true, false)]
    [InlineData("premium", "buy#3", true, true, false)]
    [InlineData("theme_soccer", "buy#4", false, false, true)]
    public void PaidPurchaseGrantsTheProductsFlags(string sku, string button, bool adRemoval, bool online, bool soccer)
    {
        ToMainMenu();
        // The first visit shows the purchasing warning, which must be accepted before any buy
        // button can be used.
        Do("click store", "dialog Ok");
        Billing.PaidForTests = true;
        Do("click " + button);
        Assert.Equal("Product Purchased", Engine.OpenDialog.Title);
        Assert.Equal(sku, Engine.OpenDialog.Message);
        Assert.Equal(adRemoval, Prefs.Store.AdRemovalBought);
        Assert.Equal(online, Prefs.Store.OnlinePlay);
        Assert.Equal(soccer, Prefs.Store.Themes.Soccer);
    }

    [Fact]
    public void UnpaidPurchaseGrantsNothing()
    {
        ToMainMenu();
        // An unpaid purchase opens no dialog and leaves the buy buttons in place.
        Do("click store", "dialog Ok", "click buy#3");
        Assert.Null(Engine.OpenDialog);
        Assert.False(Prefs.Store.AdRemovalBought || Prefs.Store.OnlinePlay);
        Assert.NotNull(Find("buy#4"));
    }

    [Fact]
    public void OwnedProductsAreRestoredWhenBillingConnects()
    {
        // Products owned before startup are granted when billing connects during ToMainMenu.
        Billing.Own("premium");
        Billing.Own("theme_soccer");
        ToMainMenu();
        Assert.True(Prefs.Store.AdRemovalBought);
        Assert.True(Prefs.Store.OnlinePlay);
        Assert.True(Prefs.Store.Themes.Soccer);
    }

    [Fact]
    public void StoreWarningIsShownUntilAcceptedOnce()
    {
        ToMainMenu();
        Do("click store");
        Assert.Equal("Store Purchasing Warning", Engine.OpenDialog.Title);
        Assert.False(Prefs.Store.StoreTermsAccepted);

        Do("dialog Ok");
        Assert.True(Prefs.Store.StoreTermsAccepted);
        // Once the terms are accepted, the store opens straight into its state with no dialog.
        Do("click back", "click store");
        Assert.Equal(States_HomeMenu.Store, Global.States.CurHomeMenuState);
        Assert.Null(Engine.OpenDialog);
    }

    [Fact]
    public void OfflineStoreShowsNoticeAndSoccerPreviewUntilTapped()
    {
        Prefs.Store.StoreTermsAccepted = true;
        ToMainMenu();
        Application.internetReachability = NetworkReachability.NotReachable;
        // Offline, the store shows the NoInternet notice in place of any buy button.
        Do("click store", "wait 5");
        Assert.NotNull(Find("NoInternet"));
        Assert.Null(Find("buy"));

        Do("click SoccerPreviewButton");
        Assert.NotNull(Find("SoccerPreviewScreen"));
        // A tap at these screen coordinates dismisses the preview.
        Do("click 540 1700");
        Assert.Null(Find("SoccerPreviewScreen"));
        Do("click back");
        Assert.Equal(States_HomeMenu.Main, Global.States.CurHomeMenuState);
    }

    [Fact]
    public void MoreGamesRequestsItsPlacement()
    {
        ToMainMenu();
        Do("click more_games");
        Assert.Contains("sendContentRequest more_games", Upsight.Requests);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TitleRequestsAnAdUnlessAdRemovalIsOwned(bool owned)
    {
        Prefs.Store.AdRemovalBought = owned;
        ToMainMenu();
        // The title requests the match_results content exactly when ad removal is not owned.
        Assert.Equal(!owned, Upsight.Requests.Contains("sendContentRequest match_results"));
    }
}
