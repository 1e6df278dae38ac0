/*
 * Runs the home scene as a menu state machine. Awake keeps the tagged network object alive across
 * scene loads. Start loads the uidata layout XML, builds the 1080x1920 scaling matrix, initializes
 * one logic object per menu state and enters the first state. OnGUI then redraws the background
 * and forwards to the logic object for Global.States.CurHomeMenuState, and ChangeState is how one
 * menu switches to another: it starts the target's Enter coroutine and records it as current. A
 * looping coroutine refreshes Global.InternetAvailable, and OnEnable/OnDisable attach and detach
 * the same set of Upsight handlers.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using PAPIs;
using UnityEngine;

/// <summary>
///   Handles the loading and display of the home scene and its controllers/components.
/// </summary>
public class HomeCore : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Assigned in Start rather than Awake, so anything reading it before this component's Start
    /// runs sees whatever value it held before.
    /// </summary>
    public static HomeCore Instance;
    public static TextAsset UI_TextAsset;
    /// <summary>
    /// Parsed from the uidata text resource in Start; GetUIElementRect reads it, so it has to be
    /// loaded before any layout rect is looked up.
    /// </summary>
    public XDocument Ui_Data;

    /// <summary>
    /// Built in Start from the home.images_background layout rect and drawn at the start of every
    /// OnGUI call, beneath whichever menu is active.
    /// </summary>
    public GUIImage _background;

    /// <summary>
    ///   The fade curve for the blinking tap to play textures.
    /// </summary>
    public AnimationCurve CurveTapToPlay;

    /// <summary>
    ///   Style's used by more than one menu.
    /// </summary>
    public GUISkin Skin_Global;

    public Texture2D NoInternet;

    public Texture2D BackgroundTexture;
    public Texture2D TapToPlay;
    public Texture2D Logo;

    /// <summary>
    /// One logic object per menu state, created with this component; each is initialized once in
    /// Start and afterwards driven through ChangeState (Enter) and OnGUI.
    /// </summary>
    private readonly StateLogic_Title _logicTitle = new StateLogic_Title();

    public Texture2D ComingSoon;

    public Texture2D Loading;
    public Texture2D SoccerPreviewScreen;
    public Texture2D SoccerPreviewButton;
    public Texture2D QuitConfirm;
    public Texture2D UCTexture;

    /// <summary>
    ///   Style's used by the MainMenu controller.
    /// </summary>
    public GUISkin Skin_MainMenu;

    public Texture2D OptionsActive;
    public Texture2D OptionsInActive;

    private readonly StateLogic_MainMenu _logicMainMenu = new StateLogic_MainMenu();

    private readonly StateLogic_ExitConfirm _logicExitConfirm = new StateLogic_ExitConfirm();

    /// <summary>
    ///   Style's used by the PlayMenu controller.
    /// </summary>
    public GUISkin Skin_PlayMenu;

    public Texture2D PlayHeader;
    private readonly StateLogic_Profiles _logicProfiles = new StateLogic_Profiles();

    /// <summary>
    ///   Style's used by the Profiles controller.
    /// </summary>
    public GUISkin Skin_Profiles;

    public Texture2D ProfilesHeader;
    public Texture2D ProfilesSelectProfile;
    public Texture2D ProfilesContainer;
    public Texture2D StatsContainer;
    private readonly StateLogic_Store _logicStore = new StateLogic_Store();

    /// <summary>
    ///   Style's used by the Store controller.
    /// </summary>
    public GUISkin Skin_Store;

    public Texture2D StoreHeader;
    public Texture2D StoreCategoryCore;
    public Texture2D StoreCategoryThemes;

    public Texture2D StoreProductBack;
    public Texture2D StoreProductRemoveAdsTxt;
    public Texture2D StoreProductOnlinePlayTxt;
    public Texture2D StoreProductPremiumTxt;
    public Texture2D StoreProductSoccerTxt;

    public Texture2D StoreBestOffer;

    public Texture2D ProductOwn;

    /// <summary>
    ///   Style's used by all Home controllers.
    /// </summary>
    public GUIStyle Style_FinePrintLabel;

    public GUIStyle Style_Button_Default;
    public GUIStyle Style_Label_Header_Default;
    public GUIStyle Style_ToggleButton_Default;
    public GUIStyle Style_ProfileSelection_Default;
    public GUIStyle Style_TextField_Default;
    public GUIStyle Style_Tab_Default;
    public GUIStyle Style_LabelProperty_Default;
    public GUIStyle StylePropertyPrefix;
    public GUIStyle StylePropertySufix;
    public GUIStyle Style_ErrorString;

    private readonly StateLogic_HowToPlay _logicHowToPlay = new StateLogic_HowToPlay();
    private readonly StateLogic_Play _logicPlay = new StateLogic_Play();
    private readonly StateLogic_Loading _logicLoading = new StateLogic_Loading();
    private readonly StateLogic_MainMenu_MatchConfig_HumanOpponent _logicMatchConfigHumanOpponent = new StateLogic_MainMenu_MatchConfig_HumanOpponent();
    private readonly StateLogic_MainMenu_MatchConfig_AIOpponent _logicMatchConfigAIOpponent = new StateLogic_MainMenu_MatchConfig_AIOpponent();
    private readonly StateLogic_MainMenu_MatchConfig_OnlineOpponent _logicMatchConfigOnlineOpponent = new StateLogic_MainMenu_MatchConfig_OnlineOpponent();
    private readonly StateLogic_MainMenu_MatchConfig_WifiOpponent _logicMatchConfigWifiOpponent = new StateLogic_MainMenu_MatchConfig_WifiOpponent();
    private readonly StateLogic_Terms _logicTerms = new StateLogic_Terms();

    public GameObject NetworkGameObject;

    /// <summary>
    /// Selection flags for the two theme rows in DrawSectionThemes; each row's toggle is shown with
    /// the negation of the other flag, which brings them back to a single selection by the next GUI
    /// pass.
    /// </summary>
    private bool theme1 = true;
    bool theme2 = false;

    #endregion Fields

    /// <summary>
    ///   The Awake method is called right after loading a scene.
    /// </summary>
    private void Awake()
    {
        // Found by tag and marked to survive scene loads, so the same object is still there after
        // another scene loads; MatchCore looks it up again by this same tag.
        NetworkGameObject = GameObject.FindGameObjectWithTag("NetObject");
        DontDestroyOnLoad(NetworkGameObject);
    }

    #region Unity Methods

    /// <summary>
    ///   Called on the first frame of the home scene.
    /// </summary>
    private void Start()
    {
        // Activate Photon debug tool
        PhotonNetwork.logLevel = PhotonLogLevel.Full;

        // Upsight init
        if(!UpsightCore.IsInitialized)
            UpsightCore.Initialize();


        // Google Play Services
        if (!GooglePayments.IsInited)
            GooglePayments.Initialize();

        // Set before the logic objects are initialized and the first state is entered, so those
        // calls can already reach this instance.
        Instance = this;

        // Read the ui data from the xml resource.
        Ui_Data = XDocument.Parse((Resources.Load("uidata") as TextAsset).text);

        // Saves the GUI matrix before OnGUI starts replacing it, and flags screens no wider than
        // 1080 pixels. The layout is authored for 1080x1920: on a 540x960 screen the scale is 0.5
        // on both axes, so a rect at x=1080 lands at screen pixel 540.
        Global.GUIDefaultMatrix4X4 = GUI.matrix;
        Global.UIScaled = Screen.width <= 1080;
        Global.ScalingMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 1080f, Screen.height / 1920f, 1f));

        // Initialize visuals
        _background = new GUIImage(GetUIElementRect("home.images_background"), GUIComponent.EffectFlags.None, GUIComponent.EffectFlags.None, BackgroundTexture);

        // Every state logic is initialized here, after Ui_Data has been parsed and before
        // ChangeState below enters one of them.
        _logicTitle.Initialize();
        _logicMainMenu.Initialize();
        _logicExitConfirm.Initialize();
        _logicProfiles.Initialize();
        _logicStore.Initialize();
        _logicHowToPlay.Initialize();
        _logicPlay.Initialize();
        _logicLoading.Initialize();
        _logicMatchConfigHumanOpponent.Initialize();
        _logicMatchConfigAIOpponent.Initialize();
        _logicMatchConfigOnlineOpponent.Initialize();
        _logicMatchConfigWifiOpponent.Initialize();
        _logicTerms.Initialize();

        // Setup background.
        StartCoroutine(_background.Enter());

        // Keeps running while this object is active, refreshing Global.InternetAvailable every
        // five seconds.
        StartCoroutine(InternetChecker());

        // Coming back from a match (IsAfterMatchFlag set) skips the title screen and opens the
        // main menu directly.
        ChangeState(Prefs.MatchOptions.IsAfterMatchFlag ? States_HomeMenu.Main : States_HomeMenu.Title);
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so these handlers are in place before Start initializes
    /// Upsight.
    /// </summary>
    private void OnEnable()
    {
        UpsightManager.openRequestSucceededEvent += UpsightCore.openRequestSucceededEvent;
        UpsightManager.openRequestFailedEvent += UpsightCore.openRequestFailedEvent;
		UpsightManager.contentWillDisplayEvent += UpsightCore.contentWillDisplayEvent;
        UpsightManager.contentDidDisplayEvent += UpsightCore.contentDidDisplayEvent;
        UpsightManager.contentRequestLoadedEvent += UpsightCore.contentRequestLoadedEvent;
        UpsightManager.contentRequestFailedEvent += UpsightCore.contentRequestFailedEvent;
        UpsightManager.contentPreloadSucceededEvent += UpsightCore.contentPreloadSucceededEvent;
        UpsightManager.contentPreloadFailedEvent += UpsightCore.contentPreloadFailedEvent;
        UpsightManager.badgeCountRequestSucceededEvent += UpsightCore.badgeCountRequestSucceededEvent;
        UpsightManager.badgeCountRequestFailedEvent += UpsightCore.badgeCountRequestFailedEvent;
        UpsightManager.trackInAppPurchaseSucceededEvent += UpsightCore.trackInAppPurchaseSucceededEvent;
        UpsightManager.trackInAppPurchaseFailedEvent += UpsightCore.trackInAppPurchaseFailedEvent;
        UpsightManager.reportCustomEventSucceededEvent += UpsightCore.reportCustomEventSucceededEvent;
        UpsightManager.reportCustomEventFailedEvent += UpsightCore.reportCustomEventFailedEvent;
        UpsightManager.contentDismissedEvent += UpsightCore.contentDismissedEvent;
        UpsightManager.makePurchaseEvent += UpsightCore.makePurchaseEvent;
        UpsightManager.dataOptInEvent += UpsightCore.dataOptInEvent;
        UpsightManager.unlockedRewardEvent += UpsightCore.unlockedRewardEvent;
        UpsightManager.pushNotificationWithContentReceivedEvent += UpsightCore.pushNotificationWithContentReceivedEvent;
        UpsightManager.pushNotificationWithUrlReceivedEvent += UpsightCore.pushNotificationWithUrlReceivedEvent;
    }

    /// <summary>
    /// Removes exactly the twenty handlers OnEnable adds, so repeated enable and disable cycles
    /// never leave a handler attached twice.
    /// </summary>
    private void OnDisable()
    {
        UpsightManager.openRequestSucceededEvent -= UpsightCore.openRequestSucceededEvent;
        UpsightManager.openRequestFailedEvent -= UpsightCore.openRequestFailedEvent;
        UpsightManager.contentWillDisplayEvent -= UpsightCore.contentWillDisplayEvent;
        UpsightManager.contentDidDisplayEvent -= UpsightCore.contentDidDisplayEvent;
        UpsightManager.contentRequestLoadedEvent -= UpsightCore.contentRequestLoadedEvent;
        UpsightManager.contentRequestFailedEvent -= UpsightCore.contentRequestFailedEvent;
        UpsightManager.contentPreloadSucceededEvent -= UpsightCore.contentPreloadSucceededEvent;
        UpsightManager.contentPreloadFailedEvent -= UpsightCore.contentPreloadFailedEvent;
        UpsightManager.badgeCountRequestSucceededEvent -= UpsightCore.badgeCountRequestSucceededEvent;
        UpsightManager.badgeCountRequestFailedEvent -= UpsightCore.badgeCountRequestFailedEvent;
        UpsightManager.trackInAppPurchaseSucceededEvent -= UpsightCore.trackInAppPurchaseSucceededEvent;
        UpsightManager.trackInAppPurchaseFailedEvent -= UpsightCore.trackInAppPurchaseFailedEvent;
        UpsightManager.reportCustomEventSucceededEvent -= UpsightCore.reportCustomEventSucceededEvent;
        UpsightManager.reportCustomEventFailedEvent -= UpsightCore.reportCustomEventFailedEvent;
        UpsightManager.contentDismissedEvent -= UpsightCore.contentDismissedEvent;
        UpsightManager.makePurchaseEvent -= UpsightCore.makePurchaseEvent;
        UpsightManager.dataOptInEvent -= UpsightCore.dataOptInEvent;
        UpsightManager.unlockedRewardEvent -= UpsightCore.unlockedRewardEvent;
        UpsightManager.pushNotificationWithContentReceivedEvent -= UpsightCore.pushNotificationWithContentReceivedEvent;
        UpsightManager.pushNotificationWithUrlReceivedEvent -= UpsightCore.pushNotificationWithUrlReceivedEvent;
    }

    /// <summary>
    ///   This function polls the internet status and based in it sets the global availability flag
    /// </summary>    
    private static IEnumerator InternetChecker()
    {
        // The loop never ends on its own; it stops only when Unity stops the coroutine. Any
        // reachability other than carrier data or local network, which leaves NotReachable, sets
        // the flag to false.
        while (true)
        {
            Global.InternetAvailable = (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) || (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);
            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// The main function for drawing to the gui.
    /// </summary>
    private void OnGUI()
    {
        // Reapplied on every OnGUI call, so all rects drawn below are in 1080x1920 layout units
        // and scaled to the real screen.
        GUI.matrix = Global.ScalingMatrix;

        // Drawn before the state switch so the active menu renders on top of it.
        _background.Draw();

        // Only the current state's logic draws; None shows just the background, and a value
        // outside the enum throws.
        switch (Global.States.CurHomeMenuState)
        {
            case States_HomeMenu.None:
                break;
            case States_HomeMenu.Title:
                _logicTitle.OnGUI();
                break;
            case States_HomeMenu.Main:
                _logicMainMenu.OnGUI();
                break;
            case States_HomeMenu.Play:
                _logicPlay.OnGUI();
                break;
            case States_HomeMenu.Loading:
                _logicLoading.OnGUI();
                break;
            case States_HomeMenu.Store:
                _logicStore.OnGUI();
                break;
            case States_HomeMenu.Profiles:
                _logicProfiles.OnGUI();
                break;

            case States_HomeMenu.MatchConfigHumanOpponent:
                _logicMatchConfigHumanOpponent.OnGUI();
                break;
            case States_HomeMenu.MatchConfigAIOppenont:
                _logicMatchConfigAIOpponent.OnGUI();
                break;
            case States_HomeMenu.MatchConfigWifiOpponent:
                _logicMatchConfigWifiOpponent.OnGUI();
                break;
            case States_HomeMenu.MatchConfigOnlineOpponent:
                _logicMatchConfigOnlineOpponent.OnGUI();
                break;
            case States_HomeMenu.HowToPlay:
                _logicHowToPlay.OnGUI();
                break;

            case States_HomeMenu.Terms:
                _logicTerms.OnGUI();
                break;

            case States_HomeMenu.Exit:
                _logicExitConfirm.OnGUI();
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    #endregion Unity Methods

    #region Public Methods

    /// <summary>
    ///   Changes the current home scene state to the passed state.
    /// </summary>
    /// <param name="newState">The new state must of type States_HomeMenu</param>
    public void ChangeState(States_HomeMenu newState)
    {
        // Each case starts the state's Enter coroutine before recording the state. StartCoroutine
        // runs Enter up to its first yield at once, so that part still sees the previous
        // CurHomeMenuState. None changes nothing and leaves the current state in place.
        switch (newState)
        {
            case States_HomeMenu.None:
                break;
            case States_HomeMenu.Title:
                StartCoroutine(_logicTitle.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.Title;
                break;
            case States_HomeMenu.Main:
                StartCoroutine(_logicMainMenu.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.Main;
                break;
            case States_HomeMenu.Play:
                StartCoroutine(_logicPlay.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.Play;
                break;
            case States_HomeMenu.Loading:
                StartCoroutine(_logicLoading.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.Loading;
                break;
            case States_HomeMenu.Store:
                StartCoroutine(_logicStore.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.Store;
                break;
            case States_HomeMenu.Profiles:
                StartCoroutine(_logicProfiles.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.Profiles;
                break;
            case States_HomeMenu.MatchConfigHumanOpponent:
                StartCoroutine(_logicMatchConfigHumanOpponent.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.MatchConfigHumanOpponent;
                break;
            case States_HomeMenu.MatchConfigAIOppenont:
                StartCoroutine(_logicMatchConfigAIOpponent.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.MatchConfigAIOppenont;
                break;
            case States_HomeMenu.MatchConfigWifiOpponent:
                StartCoroutine(_logicMatchConfigWifiOpponent.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.MatchConfigWifiOpponent;
                break;
            case States_HomeMenu.MatchConfigOnlineOpponent:
                StartCoroutine(_logicMatchConfigOnlineOpponent.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.MatchConfigOnlineOpponent;
                break;
            case States_HomeMenu.HowToPlay:
                StartCoroutine(_logicHowToPlay.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.HowToPlay;
                break;
            case States_HomeMenu.Terms:
                StartCoroutine(_logicTerms.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.Terms;
                break;

            case States_HomeMenu.Exit:
                StartCoroutine(_logicExitConfirm.Enter());
                Global.States.CurHomeMenuState = States_HomeMenu.Exit;
                break;
            default:
                throw new ArgumentOutOfRangeException("newState");
        }
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Marked as an RPC so a remote peer can call it by name; it hands the received name to
    /// Prefs.Profiles as player 2's name.
    /// </summary>
    [RPC]
    public void SetPlayer2Name(string name)
    {
        Prefs.Profiles.SetPlayer2Name(name);
    }


    /// <summary>
    /// Gets an element defined in uidata.xml associated with the given name and returns its rect. 
    /// </summary>
    public Rect GetUIElementRect(string name)
    {
        // Takes the first root child whose name attribute matches. Every root child needs a name
        // attribute, because reading Value on a missing one throws, and an unmatched name leaves
        // element null, so the next line throws NullReferenceException.
        var element = Ui_Data.Root.Elements().FirstOrDefault(x => x.Attribute("name").Value == name);
        // The four attributes are converted with the current culture; for example x="40" y="100"
        // w="1000" h="200" gives Rect(40, 100, 1000, 200) in 1080x1920 layout units.
        return new Rect(Convert.ToSingle(element.Attribute("x").Value),
                        Convert.ToSingle(element.Attribute("y").Value),
                        Convert.ToSingle(element.Attribute("w").Value),
                        Convert.ToSingle(element.Attribute("h").Value));
    }

    /// <summary>
    /// Lays out one row per theme and keeps ThemeManager.Instance.SelectedTheme in step with the
    /// toggles; it uses GUILayout, so it must be called from within an OnGUI pass.
    /// </summary>
    public void DrawSectionThemes()
    {
        GUILayout.BeginHorizontal();
        // The flexible space pushes the 150x150 toggle to the far end of the row, away from the
        // 800-wide theme name.
        GUILayout.Label(ThemeManager.Instance.Themes[0].Name, Skin_Global.GetStyle("default_label"), GUILayout.Width(800), GUILayout.Height(150));
        GUILayout.FlexibleSpace();
        // The toggle shows !theme2 rather than theme1. With theme1 true and theme2 false it shows
        // on; a click returns false, so theme1 becomes false, and the second row then shows
        // !theme1 = true, moving the selection to theme 2 in the same pass. When the second theme
        // isn't owned, theme2 stays false, so clicking here only turns the toggle off until the
        // next pass shows it on again.
        theme1 = GUILayout.Toggle( !theme2, "", Skin_Global.GetStyle( "theme_default" ), GUILayout.Width( 150 ), GUILayout.Height( 150 ) );

        GUILayout.EndHorizontal();

        GUILayout.Space(20);

        // Themes[1] is read only when the second theme is owned; otherwise the row is replaced by
        // a prompt whose button switches to the Store state.
        if( Prefs.Store.Themes.Soccer )
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(ThemeManager.Instance.Themes[1].Name, Skin_Global.GetStyle("default_label"), GUILayout.Width(800), GUILayout.Height(150));
            GUILayout.FlexibleSpace();
            // Mirrors the first row: shown as !theme1, so clicking it while theme 1 is selected
            // sets theme2 true in this pass and clears theme1 in the next.
            theme2 = GUILayout.Toggle( !theme1, "", Skin_Global.GetStyle( "theme_soccer" ), GUILayout.Width( 150 ), GUILayout.Height( 150 ) );
            GUILayout.EndHorizontal();
        }
        else
        {
            GUILayout.Space(20);
            GUILayout.Label("Buy more themes from the Store", Skin_Global.GetStyle("default_label_sub"), GUILayout.Width(1080), GUILayout.Height(200));
            if( GUILayout.Button("", Skin_Global.GetStyle("gotostore"), GUILayout.Width(1080), GUILayout.Height(150)))
                ChangeState( States_HomeMenu.Store );

        }

        // Both checks run on every pass. If both flags are true in the same pass, the later
        // assignment makes index 1 win; if neither is true, SelectedTheme keeps its previous
        // value.
        if( this.theme1 )
            ThemeManager.Instance.SelectedTheme = 0;
        if( this.theme2 )
            ThemeManager.Instance.SelectedTheme = 1;
            
    }

    
	/// <summary>
	/// Remote-callable RPC that only writes a log line when it arrives, which shows that the call
	/// got through.
	/// </summary>
	[RPC]
    public void DebugRPC() {
        Debug.Log("RPC Recieved");
	}
    #endregion Private Methods
}
