/*
 * Builds and draws the in-app store screen of the home menu. Initialize creates every image and
 * button once, taking rects either from named UI layout entries or from the edges of images built
 * before them; OnGUI, Enter and Exit all use these fields, so Initialize has to run first. OnGUI
 * draws only a notice when there is no internet. Buy buttons and owned markers appear only once
 * the payment plugin reports it is initialized, and each product shows either its buy button or
 * its owned image, depending on stored purchase flags. Enter and Exit start the fade coroutines of
 * all components side by side, and Exit then switches the home menu back to Main.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class StateLogic_Store : HomeState
{
	private GUIImage _underConstruction, _imageHeader, _imageCategoryCore, _imageCategoryThemes;
	private GUIImage _imageProductRemoveAds, _imageProductOnlinePlay, _imageProductPremium, _imageProductThemeSoccer;
	private GUIImage _imageProductRemoveAdsBack, _imageProductOnlinePlayBack, _imageProductPremiumBack, _imageProductThemeSoccerBack;
	private GUIImage _imageNoInternet, _imageBestOffer;
	/// <summary>
	/// Each owned image uses the same rect as its product's buy button, so OnGUI draws one of the
	/// two in that spot.
	/// </summary>
	private GUIImage _imageRemoveAdsOwn, _imageOnlinePlayOwn, _imagePremiumOwn, _imageBuySoccerOwn;
	private GUIButton _buttonBuyRemoveAds, _buttonBuyOnlinePlay, _buttonBuyPremium, _buttonBuySoccer, _buttonBack;

	/// <summary>
	/// Set by the preview button in OnGUI and cleared there by any held key or mouse button while
	/// the preview is shown.
	/// </summary>
	private bool showSoccerPreview = false;
	/// <summary>
	/// Area for the soccer preview picture, taken from the how-to-play image entry of the help
	/// layout.
	/// </summary>
	private Rect imageBack;
	private GUIButton _buttonClosePrev;

	// Method called when gamestate is initialised
	public void Initialize()
	{
		// Header & category
		_imageHeader = new GUIImage(HomeCore.Instance.GetUIElementRect("store.images_Store"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreHeader);
		// Header and category images take their rects from named layout entries; the product rows
		// below are positioned from the bottoms of these.
		_imageCategoryCore = new GUIImage(HomeCore.Instance.GetUIElementRect("store.images_prod_header"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreCategoryCore);
		_imageCategoryThemes = new GUIImage(HomeCore.Instance.GetUIElementRect("store.images_theme_header"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreCategoryThemes);
		// Product names
		_imageProductRemoveAds = new GUIImage(HomeCore.Instance.GetUIElementRect("store.images_Remove_ads_txt"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreProductRemoveAdsTxt);
		_imageProductOnlinePlay = new GUIImage(HomeCore.Instance.GetUIElementRect("store.images_Online_play_txt"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreProductOnlinePlayTxt);
		_imageProductPremium = new GUIImage(HomeCore.Instance.GetUIElementRect("store.images_premium_txt"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreProductPremiumTxt);
		_imageProductThemeSoccer = new GUIImage(HomeCore.Instance.GetUIElementRect("store.images_soccer_prod_txt"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreProductSoccerTxt);
		// Product background
		_imageProductRemoveAdsBack = new GUIImage(new Rect(20, _imageCategoryCore.GetBottom + 20, 810, HomeCore.Instance.StoreProductBack.height), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreProductBack);
		// Backgrounds form a column at x=20, 810 wide and one background texture tall. Each starts
		// 30 pixels below the previous one's bottom, and the first starts 20 below the core
		// header. If each GetBottom is top plus height, a header ending at 300 with a 150-pixel
		// texture gives rows starting at 320, 500 and 680.
		_imageProductOnlinePlayBack = new GUIImage(new Rect(20, _imageProductRemoveAdsBack.GetBottom + 30, 810, HomeCore.Instance.StoreProductBack.height), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreProductBack);
		_imageProductPremiumBack = new GUIImage(new Rect(20, _imageProductOnlinePlayBack.GetBottom + 30, 810, HomeCore.Instance.StoreProductBack.height), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreProductBack);
		// The soccer row is placed from the themes header instead, so it moves with that header
		// and not with the core column.
		_imageProductThemeSoccerBack = new GUIImage(new Rect(20, _imageCategoryThemes.GetBottom + 30, 810, HomeCore.Instance.StoreProductBack.height), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreProductBack);
		// Product Buy buttons
		_buttonBuyRemoveAds = new GUIButton(
			new Rect(_imageProductRemoveAdsBack.GetRight + 20, _imageProductRemoveAdsBack.GetTop, 210, HomeCore.Instance.StoreProductBack.height),
			string.Empty, HomeCore.Instance.Skin_Store.GetStyle("buy"), () => { PAPIs.GooglePayments.Purchase("remove_ads"); },
			GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
		// Every buy button sits 20 pixels right of the first background's right edge and is
		// aligned to its own row's top; pressing it passes that product's id string to the payment
		// plugin's purchase call.
		_buttonBuyOnlinePlay = new GUIButton(
			new Rect(_imageProductRemoveAdsBack.GetRight + 20, _imageProductOnlinePlayBack.GetTop, 210, HomeCore.Instance.StoreProductBack.height),
			string.Empty, HomeCore.Instance.Skin_Store.GetStyle("buy"), () => { PAPIs.GooglePayments.Purchase ("online_play"); },
			GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
		_buttonBuyPremium = new GUIButton(
			new Rect(_imageProductRemoveAdsBack.GetRight + 20, _imageProductPremiumBack.GetTop, 210, HomeCore.Instance.StoreProductBack.height),
			string.Empty, HomeCore.Instance.Skin_Store.GetStyle("buy"), () => { PAPIs.GooglePayments.Purchase ("premium"); },
			GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
		_buttonBuySoccer = new GUIButton(
			new Rect(_imageProductRemoveAdsBack.GetRight + 20, _imageProductThemeSoccerBack.GetTop, 210, HomeCore.Instance.StoreProductBack.height),
			string.Empty, HomeCore.Instance.Skin_Store.GetStyle("buy"), () => { PAPIs.GooglePayments.Purchase ("theme_soccer"); },
			GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
		// Own items
		_imageRemoveAdsOwn = new GUIImage(new Rect(_imageProductRemoveAdsBack.GetRight + 20, _imageProductRemoveAdsBack.GetTop, 210, HomeCore.Instance.StoreProductBack.height),
			GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.ProductOwn);
		// Owned markers reuse the exact rects of the matching buy buttons.
		_imageOnlinePlayOwn = new GUIImage(new Rect(_imageProductRemoveAdsBack.GetRight + 20, _imageProductOnlinePlayBack.GetTop, 210, HomeCore.Instance.StoreProductBack.height),
			GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.ProductOwn);
		_imagePremiumOwn = new GUIImage(new Rect(_imageProductRemoveAdsBack.GetRight + 20, _imageProductPremiumBack.GetTop, 210, HomeCore.Instance.StoreProductBack.height),
			GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.ProductOwn);
		_imageBuySoccerOwn = new GUIImage(new Rect(_imageProductRemoveAdsBack.GetRight + 20, _imageProductThemeSoccerBack.GetTop, 210, HomeCore.Instance.StoreProductBack.height),
			GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.ProductOwn);
		// No Internet notice
		_imageNoInternet = new GUIImage(HomeCore.Instance.GetUIElementRect("global.images_no_internet_header"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.NoInternet);
		// Best offer
		_imageBestOffer = new GUIImage(HomeCore.Instance.GetUIElementRect("store.images_Group 1"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StoreBestOffer);
		// The back button
		_buttonBack = new GUIButton(HomeCore.Instance.GetUIElementRect("global.images_back_up"), string.Empty, HomeCore.Instance.Skin_Global.GetStyle("back"),
			() => { HomeCore.Instance.StartCoroutine(Exit()); },
			GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

		// Rect reused by OnGUI to draw the soccer preview.
		imageBack = HomeCore.Instance.GetUIElementRect("home.help.images_how_to_play");
	}

	// Method called when OnGUI should be drawn
	public void OnGUI()
	{
		// Offline, only the notice is drawn here; the preview button and the back button below
		// still render.
		if (!Global.InternetAvailable) { _imageNoInternet.Draw(); }
		else
		{
			// Header & category
			_imageHeader.Draw();
			_imageCategoryCore.Draw();
			_imageCategoryThemes.Draw();
			// Backgrounds
			_imageProductRemoveAdsBack.Draw();
			_imageProductOnlinePlayBack.Draw();
			_imageProductPremiumBack.Draw();
			_imageProductThemeSoccerBack.Draw();
			// Product names
			_imageProductRemoveAds.Draw();
			_imageProductOnlinePlay.Draw();
			_imageProductPremium.Draw();
			_imageProductThemeSoccer.Draw();

			// Buy buttons, owned markers and the best-offer sticker stay hidden until the payment
			// plugin reports IsInited.
			if (PAPIs.GooglePayments.IsInited) 
			{
				// Buy buttons and items
				if (!Prefs.Store.AdRemovalBought) _buttonBuyRemoveAds.Draw(); else _imageRemoveAdsOwn.Draw();
				if (!Prefs.Store.OnlinePlay) _buttonBuyOnlinePlay.Draw(); else _imageOnlinePlayOwn.Draw();
				// The premium button shows only while neither ad removal nor online play is owned.
				// It has no owned image, so owning either product leaves its row without a button.
				if (!Prefs.Store.AdRemovalBought && !Prefs.Store.OnlinePlay) _buttonBuyPremium.Draw();
				if (!Prefs.Store.Themes.Soccer) _buttonBuySoccer.Draw(); else _imageBuySoccerOwn.Draw();
				// Best offer
				_imageBestOffer.Draw();
			}
		}

		// Preview button placed 50 pixels left of the soccer name's right edge and 10 above its
		// top, 96 pixels square. It is drawn in every case, including offline.
		if (GUI.Button(
			new Rect(_imageProductThemeSoccer.GetRight - 50, _imageProductThemeSoccer.GetTop - 10, 96, 96),
			HomeCore.Instance.SoccerPreviewButton, HomeCore.Instance.Skin_Global.GetStyle("default_label")))
		{
			showSoccerPreview = true;
		}

		// The preview is drawn after the store items so it covers them, and the dismiss hint is
		// pushed down to the picture's bottom edge with layout space.
		if (showSoccerPreview)
		{
			GUI.DrawTexture(imageBack, HomeCore.Instance.SoccerPreviewScreen, ScaleMode.ScaleToFit);
			GUILayout.Space(imageBack.yMax);
			GUILayout.Label("Tap anywere to dismiss", HomeCore.Instance.Skin_Global.GetStyle("default_label_sub"), GUILayout.Width(1080));
			// Any held key or mouse button hides the preview until the button is pressed again.
			if (Input.anyKey) { showSoccerPreview = false; }
		}

		// Back button
		_buttonBack.Draw();
	}

	/// <summary>
	/// Looks up a style by name in the main menu skin.
	/// </summary>
	private GUIStyle getStyle(string name)
	{ return HomeCore.Instance.Skin_MainMenu.GetStyle(name); }

	// Enter effect
	public IEnumerator Enter()
	{
		// The warning dialog appears on each entry until it has been closed once. OnMessageClose
		// sets the flag without checking which choice closed the dialog.
		if (!Prefs.Store.StoreTermsAccepted)
		{
			var msg = AndroidMessage.Create("Store Purchasing Warning", "Talterio Gaming does not take any responsibility for unwanted purchases. To set a password for In App Purchases, go to your Google Play store > Settings, and set a password for all in app purchasing. Do you accept?");
			msg.addEventListener("complete", OnMessageClose);
		}
		// Enter coroutines are started without waiting, so all components fade in together; buy
		// buttons and owned images both run their effects even though OnGUI draws only one of each
		// pair.
		HomeCore.Instance.StartCoroutine(_imageHeader.Enter());
		HomeCore.Instance.StartCoroutine(_imageCategoryCore.Enter());
		HomeCore.Instance.StartCoroutine(_imageCategoryThemes.Enter());
		// Backgrounds
		HomeCore.Instance.StartCoroutine(_imageProductRemoveAdsBack.Enter());
		HomeCore.Instance.StartCoroutine(_imageProductOnlinePlayBack.Enter());
		HomeCore.Instance.StartCoroutine(_imageProductPremiumBack.Enter());
		HomeCore.Instance.StartCoroutine(_imageProductThemeSoccerBack.Enter());
		// Buttons
		HomeCore.Instance.StartCoroutine(_buttonBuyRemoveAds.Enter());
		HomeCore.Instance.StartCoroutine(_buttonBuyOnlinePlay.Enter());
		HomeCore.Instance.StartCoroutine(_buttonBuyPremium.Enter());
		HomeCore.Instance.StartCoroutine(_buttonBuySoccer.Enter());
		// Own items
		HomeCore.Instance.StartCoroutine(_imageBuySoccerOwn.Enter());
		HomeCore.Instance.StartCoroutine(_imageOnlinePlayOwn.Enter());
		HomeCore.Instance.StartCoroutine(_imagePremiumOwn.Enter());
		HomeCore.Instance.StartCoroutine(_imageRemoveAdsOwn.Enter());
		// Best offer sticker
		HomeCore.Instance.StartCoroutine(_imageBestOffer.Enter());
		// No internet warning
		HomeCore.Instance.StartCoroutine(_imageNoInternet.Enter());
		// Product names
		HomeCore.Instance.StartCoroutine(_imageProductRemoveAds.Enter());
		HomeCore.Instance.StartCoroutine(_imageProductOnlinePlay.Enter());
		HomeCore.Instance.StartCoroutine(_imageProductPremium.Enter());
		HomeCore.Instance.StartCoroutine(_imageProductThemeSoccer.Enter());
		// Back button
		HomeCore.Instance.StartCoroutine(_buttonBack.Enter());
		// Waits for the end of the frame before the coroutine completes.
		yield return new WaitForEndOfFrame();
	}

	// Exit effect
	public IEnumerator Exit()
	{
		// Header & category
		HomeCore.Instance.StartCoroutine(_imageHeader.Exit());
		// Fades are started but not awaited, so the state switch below happens in the same pass
		// while they run on HomeCore.
		HomeCore.Instance.StartCoroutine(_imageCategoryCore.Exit());
		HomeCore.Instance.StartCoroutine(_imageCategoryThemes.Exit());
		// Backgrounds
		HomeCore.Instance.StartCoroutine(_imageProductRemoveAdsBack.Exit());
		HomeCore.Instance.StartCoroutine(_imageProductOnlinePlayBack.Exit());
		HomeCore.Instance.StartCoroutine(_imageProductPremiumBack.Exit());
		HomeCore.Instance.StartCoroutine(_imageProductThemeSoccerBack.Exit());
		// Own items
		HomeCore.Instance.StartCoroutine(_imageBuySoccerOwn.Exit());
		HomeCore.Instance.StartCoroutine(_imageOnlinePlayOwn.Exit());
		HomeCore.Instance.StartCoroutine(_imagePremiumOwn.Exit());
		HomeCore.Instance.StartCoroutine(_imageRemoveAdsOwn.Exit());
		// Buy buttons
		HomeCore.Instance.StartCoroutine(_buttonBuyRemoveAds.Exit());
		HomeCore.Instance.StartCoroutine(_buttonBuyOnlinePlay.Exit());
		HomeCore.Instance.StartCoroutine(_buttonBuyPremium.Exit());
		HomeCore.Instance.StartCoroutine(_buttonBuySoccer.Exit());
		// No internet warning
		HomeCore.Instance.StartCoroutine(_imageNoInternet.Exit());
		// Best offer sticker
		HomeCore.Instance.StartCoroutine(_imageBestOffer.Exit());
		// Product Names
		HomeCore.Instance.StartCoroutine(_imageProductRemoveAds.Exit());
		HomeCore.Instance.StartCoroutine(_imageProductOnlinePlay.Exit());
		HomeCore.Instance.StartCoroutine(_imageProductPremium.Exit());
		HomeCore.Instance.StartCoroutine(_imageProductThemeSoccer.Exit());
		// Back button
		HomeCore.Instance.StartCoroutine(_buttonBack.Exit());

		// Returns the home menu to Main.
		HomeCore.Instance.ChangeState(States_HomeMenu.Main);
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Handler for the dialog's complete event: it removes itself so it runs once per dialog, then
	/// records acceptance.
	/// </summary>
	private void OnMessageClose(CEvent e)
	{
		(e.dispatcher as AndroidMessage).removeEventListener("complete", OnMessageClose);
		Prefs.Store.StoreTermsAccepted = true;
	}
}
