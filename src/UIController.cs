/*
 * Runs the menus and match interface of a pool game from a single scene component. `currentScreen`
 * holds the id of the open screen, and each panel is moved in or out with LeanTween moves, scales
 * and alpha fades. The delays on these tweens let one screen's exit overlap the next screen's
 * entry. Button handlers and the Escape key read `currentScreen` to choose a transition, then set
 * the id of the screen that follows, so shared windows know whether to return to the menu, the
 * pause window or the match. Tournament and one-on-one flows read and write `GameProperties`
 * (money, wins, losses, unlocks), start matches through `GameController`, and run in-match turn
 * timers whose timeout reports a foul. Start restores the lucky-wheel cooldown and the player's
 * avatar, and focus changes schedule a daily reward notification.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using Assets.SimpleAndroidNotifications;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// A scene component: the public fields are wired in the Unity inspector, and Start runs once
/// before the first frame to prepare the map, the avatar and the main menu.
/// </summary>
public class UIController : MonoBehaviour
{

    //screen id's
    private const int FIRST_START = -1;
    private const int MAIN_MENU = 0;
    private const int CUE_SHOP = 1;
    private const int MAP_SCREEN = 2;
    private const int TOURNAMENT_WINDOW = 3;
    private const int ONE_ON_ONE_SCREEN = 4;
    private const int IN_GAME = 5;
    private const int LUCKY_WHEEL = 6;
    private const int TROPHY_WINDOW = 7;
    private const int PAUSE_WINDOW = 8;
    private const int SETTINGS_WINDOW = 9;
    private const int INSTRUCTION_WINDOW = 10;
    private const int ABOUT_WINDOW = 11;
    private const int CUE_SHOP_INGAME = 12;
    private const int SETTINGS_WINDOW_INGAME = 13;
    private const int ABOUT_WINDOW_INGAME = 14;
    private const int INSTRUCTION_WINDOW_INGAME = 15;
    private const int RESULT_WINDOW = 16;
    private const int QUIT_WINDOW = 17;
    private const int QUIT_WINDOW_INGAME = 18;
    private const int QUIT_WINDOW_PAUSE = 19;

    /// <summary>
    /// The last avatar: the selection wraps over 0 to it, and the player's chosen sprite is moved
    /// into its slot.
    /// </summary>
    private const int LAST_AVATAR_IDX = 10;


    /// <summary>
    /// Match logic this interface drives: it starts games, switches players, records fouls, and
    /// holds the AI level and the index of the chosen table or stake (`casinoIdx`).
    /// </summary>
    [Space(15)]
    public GameController gameController;

    /// <summary>
    /// Supplies the money and aim-time bonus coefficients used in prizes and turn length, plus the
    /// cue, ball and aiming lines that are toggled here.
    /// </summary>
    public CueBallController cueBallController;

    /// <summary>
    /// Gives the localized strings placed into labels at runtime, such as button texts and
    /// tournament results.
    /// </summary>
    public TextManager textManager;
  
    [Header("Splash Logo")] [Space(15)]
    public Image dallefenLogoImg;

    [Header("Main menu")] [Space(15)]
    public GameObject main_Screen;
    public GameObject main_TournamentBtnGO;
    public GameObject main_1vs1BtnGO;
    public GameObject main_cuesBtnGO;
    public GameObject main_TrophyHolder;
    public GameObject main_luckyWheelHolder;
    public SpriteRenderer main_bgSplash;
    public SpriteRenderer backgroundImg;
    public Image shine1;
    public Image shine2;
    public Image shine3;

    [Header("Ingame UI")] [Space(15)]
    public GameObject inGameUI_Screen;
    public GameObject inGameUI_TopBar; 
    public GameObject inGameUI_LeftBar;
    public GameObject inGameUI_RightBar;
    public GameObject inGameUI_TopBarLeftSide;
    public GameObject inGameUI_TopBarRightSide;
    public Image inGameUI_PauseFader;
    public SpriteRenderer inGame_cue;
    /// <summary>
    /// Indexed by `GameProperties.cueInUseIdx` in `SetCueSprite`.
    /// </summary>
    public Sprite[] cueSprites;
    
    [Space(5)]
    public TextMeshProUGUI inGameUI_winnerPrizeText;
    public TextMeshProUGUI inGameUI_winnerPrizeValueText;

	[Space(5)]
    public Image ingGameUI_playerAvatar;
    public Image ingGameUI_AIAvatar;
    
    [Space(5)]
    public Image[] leftSideBalls;
    public Image[] rightSideBalls;
    /// <summary>
    /// The two sprite sets chosen by the ball type passed to `SetLeftSideBall` and
    /// `SetRighSideBall`, indexed by the ball's image index.
    /// </summary>
    public Sprite[] strippedBallImgs;
    public Sprite[] fullBallImgs;

    [Space(5)]
    public Image leftActivePLayerFrame;
    public Image rightActivePlayerFrame;

    [Space(5)]
    public Text leftBallsPottedTxt;
    public Text rightBallPottedTxt;

    [Space(5)]
    public Image leftTimerBar;
    public Image rightTimerBar;

    [Space(5)]
    public Sprite topSidesFadedBg;
    public Sprite topSidesBg;
    public Image topLeftSideBg;
    public Image topRightSideBg;

    [Header("Map Screen")] [Space(15)]
    public GameObject map_Screen;
    public Image map_img;
    public GameObject[] map_CityMarkers;
    public Sprite[] map_markerSprites;
    /// <summary>
    /// Filled in Start from each city marker's first child (`Image`) and second child (name text);
    /// `SetUpMap` reads these arrays, so Start must run first.
    /// </summary>
    private Image[] map_markerImgs;
    private TextMeshProUGUI[] map_cityNames;
    
    [Header("1vs1 Screen")] [Space(15)]
    public GameObject _1vs1_Screen;
    public WindowsScroll _1vs1_windowsScroll;
    
    [Header("Game")] [Space(15)]
    public GameObject game;
    public SpriteRenderer[] tableCushionSR;
    public SpriteRenderer tableLogoSR;
    public SpriteRenderer tableSpriteSR;
    /// <summary>
    /// Felt colours indexed by tournament casino index; `ontOnOneTableColors` is indexed by the
    /// one-on-one stake index instead.
    /// </summary>
    public Color[] tableColors;
    public Color[] ontOnOneTableColors;
    
    [Header("Common elements")] [Space(15)]
    public GameObject comEl_moneyBar;
    public TextMeshProUGUI comEl_moneyBarText;
    public GameObject comEl_pauseBtn;
    public GameObject comEl_settingsBtn;
    public GameObject comeEl_cuesBtn;
    public GameObject comEl_backBtn;

    [Header("Result Window")] [Space(15)]
    public GameObject winWindow;
    public TextMeshProUGUI winWindow_winnerPrizeValueText;
    public TextMeshProUGUI winWindow_winText;
	public GameObject winWindow_rewardHolder;
	public GameObject lostWindow;

    [Header("Cues Window")] [Space(15)]
    public GameObject cueShop_Screen;
    public GameObject cueShop_Window;
    public CueItem[] cueShop_CueItems;

    [Header("Tournament Window")] [Space(15)]
    public GameObject tourWind_Window;
    public Image tourWind_Trophy;
    public Image tourWind_TrophyFillImg;
    public Sprite[] trophySprites;
    public TextMeshProUGUI tourWind_prizeValueText;
    public TextMeshProUGUI tourWind_feeValueText;
    public TextMeshProUGUI tourWind_winsCountText;
    public Transform tourWind_tableParent;
    public GameObject tourWind_tableRow;
    /// <summary>
    /// Three lost-match slots, one per allowed loss; a third loss ends the tournament.
    /// </summary>
    public Image[] tourWind_lostMatchImgs;
    public GameObject[] tourWind_lostMatchImgAnim;
    public Sprite[] tourWind_lostWinMathSprites;
    public GameObject tourWind_EnterButton;
    public Image tourWind_EnterButtonImg;
    public GameObject tourWind_PlayButton;
    public TextMeshProUGUI tourWind_PlayButtonText;
    public Image tourWind_fader;
    public Image tourWind_PlayerAvatar;
    public Image tourWind_AIAvatar;
    public Image tourWind_AIAvatarFill;
    /// <summary>
    /// Besides the tournament bots, this array is indexed by the AI level in one-on-one matches to
    /// pick the opponent's picture.
    /// </summary>
    public Sprite[] avatarSprites;
    public Sprite playerAvatarSprite;
    public TextMeshProUGUI tourWin_CasinoNameText;
    public Image trophyShine;

    [Space(10)]
    public GameObject tourWind_nextOponentHolder;
    public TextMeshProUGUI tourWind_nextAvatarNameText;
    public TextMeshProUGUI tourWind_playerAvatarNameText;

    [Space(10)]
    public GameObject tourWind_WLTournamentTextsHolder;
    public TextMeshProUGUI tourWind_winLostText;
    public TextMeshProUGUI tourWind_claimRewardText;
    public TextMeshProUGUI tourWind_rewardToClaimValueText;
    public GameObject tourWind_rewardTextHolder;

    [Header("Info Window")]
    [Space(15)]
    public GameObject infoWindow_Window;
    public CanvasGroup infoWindow_CanvasGroup;
    public TextMeshProUGUI infoWindow_Text;

    [Header("Cues Window")]
    [Space(15)]
    public GameObject pauseWindow_Window;
    public TextMeshProUGUI pauseWindow_HeaderText;
    public TextMeshProUGUI pauseWindow_SettingsBtnText;
    public TextMeshProUGUI pauseWindow_QuitBtnText;
    public TextMeshProUGUI pauseWindow_ContinueText;
    
    [Header("Lucky Window")][Space(15)]
    public LuckyWheelController luckyWheelController;
    public GameObject luckyWheel_Window;
    public GameObject luckyWheel_Alert;
    public GameObject luckyWheel_Button;
    public GameObject luckyWheel_TimerBg;
    public TextMeshProUGUI luckyWheel_TimerText;

    [Header("Settings Window")][Space(15)]
	public GameObject settingsWin_Window;
    public Sprite[] languages;
    public Image settingsWin_languageIcon;
    public Image settingsWin_fader;
	public GameObject settingsWin_musicOffGO;
    public GameObject settingsWin_soundOffGO;
	/// <summary>
	/// `HOLDER0` is shown when settings open from the pause window, `HOLDER1` when they open from
	/// the main menu.
	/// </summary>
	public GameObject settingsWin_HOLDER1;
	public GameObject settingsWin_HOLDER0;
	/// <summary>
	/// Pause-context copies of the music and sound off markers; `SetSettingsWindow` keeps them in
	/// step with the menu copies.
	/// </summary>
	public GameObject settingsWin_soundOffGOPause;
	public GameObject settingsWin_musicOffGOPause;
    public Image settingsWin_languageIconPause;

    [Header("Trophy Window")][Space(15)]
    public GameObject trophyWindow_Window;
    public Image[] trophyWindow_Trophies;
    public Image[] trophyWindow_Rings;
    public TextMeshProUGUI[] trophyWindow_TrophyNames;
    public TextMeshProUGUI[] trophyWindow_RingNames;
    public TextMeshProUGUI trophyWindow_GamesWonValue;
    public TextMeshProUGUI trophyWindow_WinPercentageValue;
    public TextMeshProUGUI trophyWindow_WinStreakValue;
    public TextMeshProUGUI trophyWindow_TotalWinningsValue;
    public TextMeshProUGUI trophyWindow_BallsPottedValue;

    [Header("Instruction and About Window")][Space(15)]
    public GameObject aboutWindow_Window;
    public TextMeshProUGUI aboutWindow_GameNameText;
    public TextMeshProUGUI aboutWindow_GameVersionText;
    public GameObject instrWindow_Window;
    public TextMeshProUGUI instrWindow_instructionText;
    public Image instAboutFader;


    [Header("Reward window")]
    [Space(15)]
    public GameObject rewardWindow_Window;
    public Button rewardWind_ClaimBtn;
    public TextMeshProUGUI rewardWind_RewardText;

    [Header("Quit window")]
    [Space(15)]
    public GameObject quitWindow_Window;
    public TextMeshProUGUI quitWindow_Text;
    public TextMeshProUGUI quitWindow_ButtonText;

    [Header("Sprites")]
    [Space(15)]
    public Sprite[] ringSprites;
    public Sprite greenActiveButtonSprite;
    public Sprite grayDisabledButtonSprite;
    public Sprite[] oneOnOneCushionSprites;
    public Sprite[] tableLogos;
    public Sprite[] tableCushions;
    public Sprite oneOnOneTableLogoSprite;

    [Header("Avatar Select")]
    [Space(15)]
    public GameObject avSel_window;
    public Image avSel_submitBtnImg;
    public Image avSel_avatarImg;
    public InputField avSel_inputField;

    [Header("Animation positon vectors")]
    [Space(40)]
    public Vector3 coinBarIn_V3;
    public Vector3 coinBarOut_V3;

    public Vector3 topRightElementIn_V3;
    public Vector3 toprRightElementOut_V3;

    public Vector3 main_TrophiesIn_V3;
    public Vector3 main_TrophiesOut_V3;
    public Vector3 _1vs1_ScreenOutV3;

    public Vector3 cueShop_WindowInV3;
    public Vector3 cueShop_WindowOutV3;

    public Vector3 inGame_TopBarInV3;
    public Vector3 inGame_TopBarOutV3;
    
    public Vector3 inGame_LeftBarInV3;
    public Vector3 inGame_LeftBarOutV3;  
    
    public Vector3 ingGame_RightBarInV3;
    public Vector3 inGame_RightBarOutV3;
    
    public Vector3 inGame_TopBarSidesInV3;
    public Vector3 inGame_TopBarSidesOutV3;
    
    public Vector3 game_OutV3;
    
    public Vector3 infoWindow_InV3;
    public Vector3 infoWindow_OutV3;
    
    public Vector3 pauseWindow_InV3;
    public Vector3 pauseWindow_OutV3;

    public Vector3 luckyWheel_InV3;
    public Vector3 luckyWheel_OutV3;

    public Vector3 settingsWindow_InV3;
    public Vector3 settingsWindow_OutV3;

    public Vector3 trophyWindow_InV3;
    public Vector3 trophyWindow_OutV3;

    /// <summary>
    /// Set by the tournament window setup and read by `TournamentRewardButtonClick` to decide what
    /// its single button does. Both are reset first and at most one branch sets one of them, so
    /// they are never true together.
    /// </summary>
    private bool canClaimReward = false;
    private bool canPlayTournament = false;
    /// <summary>
    /// Kept from the last window setup so the claim handler can mark the tournament won and unlock
    /// the next one.
    /// </summary>
    private bool isTournamentWon;
    /// <summary>
    /// Scratch value holding each bot row's prize after bonus and rounding.
    /// </summary>
    private float tournamentPrize;
    /// <summary>
    /// Prize for the player's table position. After the win animation it holds the prize of the
    /// rank just reached; it is paid as an int when claimed.
    /// </summary>
    private float playerMoney;
    /// <summary>
    /// Id of the open screen. Escape handling, the settings toggles and the close handlers all
    /// branch on it, so every transition must keep it current.
    /// </summary>
    private int currentScreen = FIRST_START;
    /// <summary>
    /// Position of the clicked city marker relative to the screen centre; the tournament window
    /// shrinks toward this point when it closes.
    /// </summary>
    private Vector3 actualMarkerPos;
    /// <summary>
    /// Result of the last match, set by `ResultWindowIn`; it chooses which result window to hide
    /// and whether the tournament setup animates a climb.
    /// </summary>
    private bool gameWon = false;
    /// <summary>
    /// Flags for which turn timer was started last; `PauseTimer`, `ContinueTimer` and
    /// `BackToMenuAnimation` act only on that side.
    /// </summary>
    private bool leftTimerStarted = false;
    private bool rightTimerStarted = false;
    /// <summary>
    /// True after the app was paused during a spin and the wheel was frozen with `timeScale` 0;
    /// `OnApplicationFocus` clears it when resuming.
    /// </summary>
    private bool rotationPaused;
    private bool isShineAnimationPlaying = false;
    
    /// <summary>
    /// Index shown in the avatar selection window, kept between 0 and `LAST_AVATAR_IDX`; it starts
    /// at 0.
    /// </summary>
    private int selectedAvatarID;
    /// <summary>
    /// Set by `ControlText` from the name field. While it is false, `AvatarSubmitPressed` returns
    /// without saving.
    /// </summary>
    private bool canSubmitAvatar;

    /// <summary>
    /// Order matters here: the marker child lookups fill the arrays `SetUpMap` reads, and the
    /// avatar sprite swap happens before the menu or the selection window appears.
    /// </summary>
    void Start()
    {
        SetUpBackgroundImage();
        rotationPaused = false;
        // One image and one name text per city marker, taken from fixed child positions 0 and 1.
        map_markerImgs = new Image[map_CityMarkers.Length];
        map_cityNames = new TextMeshProUGUI[map_CityMarkers.Length];
        for (int i = 0; i < map_CityMarkers.Length; i++)
        {
            map_markerImgs[i] = map_CityMarkers[i].transform.GetChild(0).GetComponent<Image>();
            map_cityNames[i] = map_CityMarkers[i].transform.GetChild(1).GetComponent<TextMeshProUGUI>();
        }
        // A change of 0 shows the stored balance at once, without the counting animation.
        UpdateMoneyBarText(0);
        SetUpMap();
        // Keeps the device screen from dimming while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        DateTime dateTimeNow = DateTime.Now;
        // The last spin time is saved as `MM/dd/yy H:mm:ss` in the invariant culture. The default
        // used when nothing is saved lies far in the past, so a first run offers the wheel at
        // once.
        DateTime lastDate = DateTime.ParseExact(PlayerPrefs.GetString("LastDateSpin", "01/01/01 00:00:01"), "MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture);
        TimeSpan ts = dateTimeNow - lastDate;
        // Equals `ts.TotalHours`. The wheel is offered once 4 hours have passed; a spin 3.5 hours
        // ago keeps the countdown showing instead.
        double totalHours = ts.TotalMinutes / 60;
        if (totalHours >= 4)
        {
            luckyWheel_Alert.SetActive(true);
            luckyWheel_Button.SetActive(true);
            luckyWheel_TimerBg.SetActive(false);
        }
        else
        {
            luckyWheel_Alert.SetActive(false);
            luckyWheel_Button.SetActive(false);
            luckyWheel_TimerBg.SetActive(true);
        }
        // No saved name means a first run: the avatar window opens, and `AvatarSubmitPressed`
        // starts the menu later.
        if (!PlayerPrefs.HasKey("avatarName"))
        {
            AvatarSelectIn();
        }
        else
        {
            tourWind_PlayerAvatar.sprite = avatarSprites[GameProperties.avatarSpriteIdx];
            ingGameUI_playerAvatar.sprite = avatarSprites[GameProperties.avatarSpriteIdx];
            // For indices 1, 3, 5, 7 and 9, the name at the chosen index is replaced with
            // `GameProperties.manName`, the same step `AvatarSubmitPressed` takes at submit time.
            if (GameProperties.avatarSpriteIdx == 1 ||
                GameProperties.avatarSpriteIdx == 3 ||
                GameProperties.avatarSpriteIdx == 5 || 
                GameProperties.avatarSpriteIdx == 7 || 
                GameProperties.avatarSpriteIdx == 9)
            {
                GameProperties.avatarNames[GameProperties.avatarSpriteIdx] = GameProperties.manName;
            }
            // Only the index is saved, so the sprite swap done at submit is repeated on each later
            // start: the chosen slot and slot `LAST_AVATAR_IDX` trade sprites.
            Sprite tempHolder = avatarSprites[LAST_AVATAR_IDX];
            avatarSprites[LAST_AVATAR_IDX] = avatarSprites[GameProperties.avatarSpriteIdx];
            avatarSprites[GameProperties.avatarSpriteIdx] = tempHolder;
            // The menu starts animating in after 1.5 s.
            MainMenuFirstStart(1.5f);
        }

    }

    /// <summary>
    /// The focus argument is not read, so both gaining and losing focus run the wheel refresh and
    /// the reward check below.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (currentScreen == LUCKY_WHEEL)
        {
            // Undoes the freeze from `OnApplicationPause`: the spin status returns to started and
            // time runs again.
            if (rotationPaused)
            {
                luckyWheelController.rotationStatus = LuckyWheelController.ROT_STARTED;
                Time.timeScale = 1f;
                rotationPaused = false;
            }
        }
        //not only for lucky wheel logic
        DateTime dateTimeNow = DateTime.Now;
        DateTime lastDate = DateTime.ParseExact(PlayerPrefs.GetString("LastDateSpin", "01/01/01 00:00:01"), "MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture);
        TimeSpan ts = dateTimeNow - lastDate;
        double totalHours = ts.TotalMinutes / 60;
        // Only the main menu shows the wheel button, alert and countdown, so other screens skip
        // this refresh.
        if (currentScreen == MAIN_MENU)
        {
            if (totalHours >= 4)
            {
                luckyWheel_Alert.SetActive(true);
                luckyWheel_Button.SetActive(true);
                luckyWheel_TimerBg.SetActive(false);
            }
            else
            {
                luckyWheel_Alert.SetActive(false);
                luckyWheel_Button.SetActive(false);
                luckyWheel_TimerBg.SetActive(true);
            }
        }
        //reward notification logic
        if (!PlayerPrefs.HasKey("RewardDate"))
        {
            SetRewardNotifikation();
        }
        else
        {
            // Formatting the clock and parsing it back drops fractions of a second, matching the
            // precision of the stored value.
            DateTime dateNow = DateTime.ParseExact(System.DateTime.Now.ToString("MM/dd/yy HH:mm:ss", CultureInfo.InvariantCulture), "MM/dd/yy HH:mm:ss", CultureInfo.InvariantCulture);
            DateTime dateNextReward = DateTime.ParseExact(PlayerPrefs.GetString("RewardDate"), "MM/dd/yy HH:mm:ss",CultureInfo.InvariantCulture);
            // Once the saved noon has passed, the reward window opens and a new notification for
            // the next noon replaces the old one.
            if (dateNow >= dateNextReward)
            {
                ShowRewardWindow(0f);
                SetRewardNotifikation();
            }
        }
    }

    /// <summary>
    /// Runs on both pause and resume. In a match it opens the pause window. During a spin it
    /// freezes time and marks the wheel as ended, and `rotationPaused` lets `OnApplicationFocus`
    /// restore both.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (currentScreen == IN_GAME)
        {
            // `pauseStatus` is not read, so this opens the pause window on each call while a match
            // is on screen.
            ShowPauseWindow(0f);
        }
        else if (currentScreen == LUCKY_WHEEL)
        {
            if (luckyWheelController.rotationStatus == LuckyWheelController.ROT_STARTED)
            {
                luckyWheelController.rotationStatus = LuckyWheelController.ROT_ENDED;
                Time.timeScale = 0f;
                rotationPaused = true;
            }
        }
    }

    /// <summary>
    /// Escape acts as a back button: each case closes the open screen and sets the id it returns
    /// to. On the main menu it quits the app.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (currentScreen)
            {
                case MAIN_MENU:
                    Application.Quit();
                    break;
                case MAP_SCREEN:
                    MapOut(0f);
                    MainMenuIn(0.4f);
                    currentScreen = MAIN_MENU;
                    break;
                case TOURNAMENT_WINDOW:
                    TournamentWindowOut(0f);
                    currentScreen = MAP_SCREEN;
                    break;
                case CUE_SHOP:
                    CueWindowOut(0);
                    MainMenuIn(0.3f);
                    currentScreen = MAIN_MENU;
                    break;
                case ONE_ON_ONE_SCREEN:
                    OneOnOneScreenOut(0f);
                    MainMenuIn(0.3f);
                    currentScreen = MAIN_MENU;
                    break;
                case IN_GAME:
                    ShowPauseWindow(0f);
                    currentScreen = PAUSE_WINDOW;
                    break;
                case LUCKY_WHEEL:
                    // Escape closes the wheel only when its status is ended; during a spin it is
                    // ignored.
                    if (luckyWheelController.rotationStatus == LuckyWheelController.ROT_ENDED)
                    {
                        CloseLuckyWheel();
                        currentScreen = MAIN_MENU;
                    }
                    break;
                case TROPHY_WINDOW:
                    CloseTrophyWindow();
                    currentScreen = MAIN_MENU;
                    break;
                case PAUSE_WINDOW:
                    HidePauseWindow(0f);
                    currentScreen = IN_GAME;     
                    break;
                case SETTINGS_WINDOW:
                    HideSettingsWindow(0);
                    currentScreen = MAIN_MENU;
                    break;
                case ABOUT_WINDOW:
                    HideAboutWindow(0f);
                    currentScreen = SETTINGS_WINDOW;
                    break;
                case INSTRUCTION_WINDOW:
                    HideIntructionWindow(0);
                    currentScreen = SETTINGS_WINDOW;
                    break;
                case CUE_SHOP_INGAME:
                    HideCueWindowFromGame(0);
                    currentScreen = IN_GAME;
                    break;
                case SETTINGS_WINDOW_INGAME:
                    HideSettingsWindow(0);
                    currentScreen = PAUSE_WINDOW;
                    break;
                case ABOUT_WINDOW_INGAME:
                    HideAboutWindow(0);
                    currentScreen = SETTINGS_WINDOW_INGAME;
                    break;
                case INSTRUCTION_WINDOW_INGAME:
                    HideIntructionWindow(0f);
                    currentScreen = SETTINGS_WINDOW_INGAME;
                    break;
                case RESULT_WINDOW:
                    // Escape on the result window behaves like its continue button and returns to
                    // the menu or the tournament.
                    ResultWindowContinueButtonClick();
                    break;
                case QUIT_WINDOW:
                    HideQuitWindow(0f);
                    break;
                case QUIT_WINDOW_PAUSE:
                    HideQuitWindow(0f);
                    break;
                case QUIT_WINDOW_INGAME:
                    HideQuitWindow(0f);
                    break;
            }
        }
    }

    /// <summary>
    /// Schedules one local notification after the given delay. The localization is switched to the
    /// device language to build the title and message, then set back to the game's chosen language,
    /// so in-game texts keep the player's choice.
    /// </summary>
    public void ScheduleCustom(TimeSpan ts)
    {
        LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
        NotificationParams notificationParams = new NotificationParams
        {
            Id = UnityEngine.Random.Range(1, int.MaxValue),
            Delay = ts,
            Title = LocalizationManager.i.GetText(LString.DONTMISSTHECHANCE),
            Message = LocalizationManager.i.GetText(LString.DAILYBONUSNOTIFICATION),
            Ticker = "Ticker",
            Sound = false,
            Vibrate = true,
            Light = true,
            SmallIcon = NotificationIcon.Bell,
            SmallIconColor = new Color(0, 0.5f, 0),
            LargeIcon = "app_icon"
        };
        // Logs the built message and title to the Unity console.
        print(notificationParams.Message + " " + notificationParams.Title);
        // The id returned by the notification manager is kept so `SetRewardNotifikation` can
        // cancel this notification before scheduling the next one.
        GameProperties.rewardNotificationID = NotificationManager.SendCustom(notificationParams);
        LocalizationManager.i.init(GameProperties.languages[GameProperties.languageIdx]);
    }

    /// <summary>
    /// Scales the background for the screen's shape against a 1080x1920 reference: each scale
    /// becomes old scale × 1080/1920 × width/height. For example, 1920x1080 with scale 1 gives
    /// 0.5625 × 1.778 = 1.0. Narrow ratios then override the y scale and shrink the table.
    /// </summary>
    private void SetUpBackgroundImage()
    {
        int drawableWidth = 1080;
        int drawableHeight = 1920;
        float newBgImageXScale = (backgroundImg.transform.localScale.x * drawableWidth / drawableHeight) * Screen.width / Screen.height;
        float newBgImageYScale = (backgroundImg.transform.localScale.y * drawableWidth / drawableHeight) * Screen.width / Screen.height;
        float aspectRatio = (float)Screen.width / (float)Screen.height;
        print(aspectRatio);
        // The two checks run in order. A ratio of 1.3 passes both: the y scale ends at 1.4 and the
        // table is shrunk twice, to 0.81 of its size. A ratio of 1.5 passes only the second check.
        if (aspectRatio < 1.35f)
        {
            newBgImageYScale = 1.35f;
            game.transform.localScale = new Vector3(game.transform.localScale.x * 0.9f, game.transform.localScale.y * 0.9f, 1f);
        }
        if (aspectRatio < 1.55f)
        {
            newBgImageYScale = 1.4f;
            game.transform.localScale = new Vector3(game.transform.localScale.x * 0.9f, game.transform.localScale.y * 0.9f, 1f);
        }
        backgroundImg.transform.localScale = new Vector3(newBgImageXScale, newBgImageYScale, 1f);

    }

    /// <summary>
    /// Changes the cue sprite only while a started match has a non-AI player to move.
    /// </summary>
    public void SetCueSprite()
    {
        if (gameController.actualPlayer != Utils.PLAYER_AI && gameController.isGameStarted)
        {
            inGame_cue.sprite = cueSprites[GameProperties.cueInUseIdx];
        }
    }

    /// <summary>
    /// Marker sprite per tournament state: index 1 when unlocked and won, 2 when unlocked only, 0
    /// when locked. City names are rewritten each time.
    /// </summary>
    private void SetUpMap()
	{
        for(int i = 0; i < map_CityMarkers.Length; i++)
		{
            if(GameProperties.tournamentUnlocked[i] == 1 && GameProperties.tournamentWon[i] == 1)
			{
				map_markerImgs[i].sprite = map_markerSprites[1];
			}
            else if (GameProperties.tournamentUnlocked[i] == 1)
            {
				map_markerImgs[i].sprite = map_markerSprites[2];
			}
			else if (GameProperties.tournamentUnlocked[i] == 0)
			{
				map_markerImgs[i].sprite = map_markerSprites[0];
			}
            map_cityNames[i].text = GameProperties.tournamentCityNames[i];
		}
	}

    /// <summary>
    /// Shows a ball in the player's bar slot `placeIndex`, using `imageIdx` in the sprite set
    /// picked by `type`. For any other type the slot keeps its previous sprite but is still shown.
    /// </summary>
    public void SetLeftSideBall(int imageIdx, int placeIndex, int type)
    {
        if (type == Utils.FULL_BALL)
        {
            leftSideBalls[placeIndex].sprite = fullBallImgs[imageIdx];
        }
        else if (type == Utils.STRIPED_BALL)
        {
            leftSideBalls[placeIndex].sprite = strippedBallImgs[imageIdx];
        }
        leftSideBalls[placeIndex].gameObject.SetActive(true);
    }

    /// <summary>
    /// Right-side copy of `SetLeftSideBall`, filling the AI's bar slots.
    /// </summary>
    public void SetRighSideBall(int imageIdx, int placeIndex, int type)
    {
        if (type == Utils.FULL_BALL)
        {
            rightSideBalls[placeIndex].sprite = fullBallImgs[imageIdx];
        }
        else if (type == Utils.STRIPED_BALL)
        {
            rightSideBalls[placeIndex].sprite = strippedBallImgs[imageIdx];
        }
        rightSideBalls[placeIndex].gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the ball slots on both sides before a new match, looping over `rightSideBalls`'
    /// length.
    /// </summary>
    public void ResetTopBarBalls()
    {
        for (int i = 0; i < rightSideBalls.Length; i++)
        {
            rightSideBalls[i].gameObject.SetActive(false);
            leftSideBalls[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Gives the side to move its frame and the full background and fades the other side. A player
    /// value that is neither AI nor human changes nothing.
    /// </summary>
    public void SetActivePlayer(int player)
    {
        if (player == Utils.PLAYER_AI)
        {
            rightActivePlayerFrame.enabled = true;
            topRightSideBg.sprite = topSidesBg;
            leftActivePLayerFrame.enabled = false;
            topLeftSideBg.sprite = topSidesFadedBg;
        }
        else if (player == Utils.PLAYER_HUMAN)
        {              
            rightActivePlayerFrame.enabled = false;
            topRightSideBg.sprite = topSidesFadedBg;
            leftActivePLayerFrame.enabled = true;
            topLeftSideBg.sprite = topSidesBg;
        }
    }

    /// <summary>
    /// Counts are shown out of seven balls per side: 3 and 5 give "3/7" and "5/7".
    /// </summary>
    public void SetBallsPottedText(int playersPottedBallsCnt, int aisPottedBallsCnt)
    {
        leftBallsPottedTxt.text = playersPottedBallsCnt + "/7";
        rightBallPottedTxt.text = aisPottedBallsCnt + "/7";
    }

   /// <summary>
   /// Starts the human player's turn bar: full alpha on this bar, 127 of 255 on the AI bar, then a
   /// fill tween from 1 to 0. The tween is keyed to the bar's GameObject, which is how
   /// `StopLeftTimer`, `PauseTimer` and `ContinueTimer` find it.
   /// </summary>
   public void StartLeftTimer()
   {
        leftTimerStarted = true;
        rightTimerStarted = false;
        leftTimerBar.color = new Color32(255,255,255,255);
        rightTimerBar.color = new Color32(255, 255, 255, 127);
        leftTimerBar.fillAmount = 1;
        // Turn length is 20 s plus the cue's aim bonus scaled by its coefficient; bonusAimTime 5
        // with coefficient 0.5 gives 22.5 s.
        var turnDuration = 20f + cueBallController.bonusAimTime * cueBallController.timeBonusCoef;
        LeanTween.value(leftTimerBar.gameObject, 1f, 0f, turnDuration).setOnUpdate((float a) => {
            leftTimerBar.fillAmount = a;
        }).setOnComplete(() => {
            gameController.isFaul = true;
            gameController.ruleController.OnFaul();
            gameController.SwitchPlayers();
            leftTimerBar.fillAmount = 1f;
            cueBallController.TurnOnLineRenderers(false);
            cueBallController.ball.gameObject.layer = 8;
            ShowInfoWindow(gameController.textManager.GetText(LString.OUTOFTIME), 0f);
        });  
   }

   /// <summary>
   /// The AI's turn bar: same flow as the left timer but with a fixed 15 s and no message on
   /// timeout.
   /// </summary>
   public void StartRightTimer()
   {
        rightTimerStarted = true;
        leftTimerStarted = false;
        rightTimerBar.color = new Color32(255, 255, 255, 255);
        leftTimerBar.color = new Color32(255, 255, 255, 127);
        rightTimerBar.fillAmount = 1;
        LeanTween.value(rightTimerBar.gameObject, 1f, 0f, 15f).setOnUpdate((float a) => {
            rightTimerBar.fillAmount = a;
        }).setOnComplete(() => {
            gameController.isFaul = true;
            gameController.ruleController.OnFaul();
            gameController.SwitchPlayers();
            cueBallController.ball.gameObject.layer = 8;
            rightTimerBar.fillAmount = 1f;
        }); 
   }

	/// <summary>
	/// Cancelling the tween also drops its completion callback, so no timeout foul follows; the bar
	/// is refilled.
	/// </summary>
	public void StopLeftTimer()
	{
        LeanTween.cancel(leftTimerBar.gameObject);
        leftTimerBar.fillAmount = 1f;
    }

	public void StopRightTimer()
	{
        LeanTween.cancel(rightTimerBar.gameObject);
        rightTimerBar.fillAmount = 1f;
    }
	
    /// <summary>
    /// Ignores locked tournaments. Otherwise it stores the marker's screen position relative to the
    /// centre; on a 1080x1920 screen a marker at (300, 1200) gives (-240, 240), the point
    /// `TournamentWindowOut` shrinks toward. The window is then filled and opened.
    /// </summary>
    public void MarkerClick(int idx)
	{       
		if (GameProperties.tournamentUnlocked[idx] == 0)
		{
            return;
        }
        Vector3 screenPos = Camera.main.WorldToScreenPoint(map_CityMarkers[idx].transform.position);
        screenPos.x -= (Screen.width / 2);
        screenPos.y -= (Screen.height / 2);
        actualMarkerPos = screenPos;	
        SetUpTournamentWindow(idx);
        TournamentWindowIn(0f);
	}


    /// <summary>
    /// Rebuilds the tournament window after a match and animates the change. After a win the table
    /// is first built as it stood before that win, then the player's row trades places with the row
    /// above. After a loss the newest lost slot pops in. `animationDelay` holds these animations
    /// until the window has scaled in.
    /// </summary>
    private void SetUpTournamentWindowAnimation(int idx, float animationDelay)
    {
        tourWind_playerAvatarNameText.text = GameProperties.avatarName;
        canPlayTournament = false;
        canClaimReward = false;
        trophyShine.gameObject.SetActive(false);
        gameController.casinoIdx = idx;
        gameController.playing1vs1Game = false;
        tourWind_feeValueText.text = GameProperties.tournamentFee[idx].ToString();
        //set this tournament trophy
        tourWind_Trophy.sprite = trophySprites[idx];
        //set trophy fill image
        tourWind_TrophyFillImg.sprite = trophySprites[idx];
        //get reward money amount
        float moneyAmount = GameProperties.tournamentPrize[idx];
        //bonus amount
        moneyAmount += moneyAmount * cueBallController.moneyBonusCoef;
        // Prize with the cue's money bonus, rounded to a whole number: 1000 with coefficient 0.15
        // gives 1150.
        moneyAmount = Mathf.RoundToInt(moneyAmount);
        tourWind_prizeValueText.text = ((int)moneyAmount).ToString();
        tourWind_winsCountText.text = textManager.GetText(LString.WINS) + " " + GameProperties.tournamentWonGames[idx] +
                                                     "/" + GameProperties.tournamentGamesToWin[idx];

        // Number of bots in this tournament; the table has one row per bot plus the player's row.
        int avatarCount = GameProperties.tournamentAvatarIdxs[idx].Length;
        int wonGames = GameProperties.tournamentWonGames[idx];
        int gamestoWin = GameProperties.tournamentGamesToWin[idx];
        int lostGames = GameProperties.tournamentLostGames[idx];

        // Starts at 0 and is set where the player's row is placed; a value of 0 later means there
        // is nothing to claim.
        playerMoney = 0;

        if (gameWon)
        {
            // Trophy fill grows from the fraction before this win to the fraction after it: 3 wins
            // of 5 animates from 0.4 to 0.6.
            float fillAmount = (float) wonGames/gamestoWin;
            float fillAmountBefore;
            if (wonGames - 1 < 0)
            {
                fillAmountBefore = 0;
            }
            else
            {
                fillAmountBefore = (float)(wonGames - 1)/gamestoWin;
            }

            tourWind_TrophyFillImg.fillAmount = fillAmountBefore;
            LeanTween.value(tourWind_TrophyFillImg.gameObject, fillAmountBefore, fillAmount, 1f)
                .setOnUpdate((float a) =>
                {
                    tourWind_TrophyFillImg.fillAmount = a;
                }).setDelay(animationDelay);
        }

        //losts
        if (!gameWon)
        {
            // Each of the three slots first gets the not-lost sprite, with its lost overlay active
            // but at scale zero.
            for (int i = 0; i < 3; i++)
            {
                tourWind_lostMatchImgs[i].sprite = tourWind_lostWinMathSprites[0];
                tourWind_lostMatchImgAnim[i].transform.localScale = Vector3.zero;
                tourWind_lostMatchImgAnim[i].SetActive(true);
            }

            // Losses before the latest one. With `lostGames` 2 this is 1: slot 0 shows at full
            // size at once, slot 1 pops to 1.5 and back to 1, and slot 2 stays at scale zero.
            var lastGames = lostGames - 1;
            if (lastGames < 0)
            {
                lastGames = 0;
            }

            for (int i = 0; i < 3; i++)
            {
                if (i < lastGames)
                {
                    tourWind_lostMatchImgAnim[i].SetActive(true);
                    tourWind_lostMatchImgAnim[i].transform.localScale = Vector3.one;
                }
                else if (i < lostGames && i >= lastGames)
                {
                    LeanTween.scale(tourWind_lostMatchImgAnim[i], Vector3.one*1.5f, 0.4f).setDelay(animationDelay);
                    LeanTween.scale(tourWind_lostMatchImgAnim[i], Vector3.one, 0.25f).setDelay(animationDelay+ 0.4f);
                }
            }
        }
        else
        {
            // After a win the overlays are hidden and each slot below `lostGames` shows the lost
            // sprite directly.
            for (int i = 0; i < 3; i++)
            {
                tourWind_lostMatchImgAnim[i].SetActive(false);
                if (i < lostGames)
                {
                    tourWind_lostMatchImgs[i].sprite = tourWind_lostWinMathSprites[1];
                }
                else
                {
                    tourWind_lostMatchImgs[i].sprite = tourWind_lostWinMathSprites[0];
                }
            }
        }

        isTournamentWon = false;
        if (wonGames == gamestoWin)
        {
            isTournamentWon = true;
        }

        bool isTournamentLost = false;
        // A third loss ends the tournament.
        if (lostGames == 3)
        {
            isTournamentLost = true;
        }

        bool insertPlayerRow = true;
        int currentIdx = 0;

        //clear table
        for (int i = 0; i < tourWind_tableParent.childCount; i++)
        {
            Destroy(tourWind_tableParent.GetChild(i).gameObject);
        }

		// Uses the win count from before this match so the table starts from the old ranking,
		// ready for the swap animation.
		if (gameWon)
		{
            wonGames--;
            if (wonGames < 0)
            {
                wonGames = 0;
            }
        }

        int playerIdx = 0;

        // The player row goes in when `i` equals `gamestoWin - wonGames`, and `i--` repeats that
        // bot index on the next pass so no bot is skipped. Example with 5 bots, 5 to win and 2
        // won: ranks 1 to 3 are bots 0 to 2, rank 4 is the player, and ranks 5 and 6 are bots 3
        // and 4.
        for (var i = 0; i < avatarCount; i++)
        {
            if (gamestoWin - wonGames == i && insertPlayerRow)
            {
                //spawn player row
                GameObject row = Instantiate(tourWind_tableRow, tourWind_tableParent);
                row.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                    (currentIdx + 1) + ". " + GameProperties.avatarName;
                row.transform.GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.yellow;
                playerIdx = currentIdx;
                // The player's prize is read by row position (`currentIdx`), with the same bonus
                // and rounding as the bot rows.
                playerMoney = GameProperties.tournamentPrizesByAvatars[idx][currentIdx];
                playerMoney += playerMoney*cueBallController.moneyBonusCoef;
                playerMoney = Mathf.RoundToInt(playerMoney);
                row.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = playerMoney.ToString();
                row.transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = Color.yellow;
                insertPlayerRow = false;
                i--;
            }
            else
            {
                //spawn row
                GameObject row = Instantiate(tourWind_tableRow, tourWind_tableParent);
                // Bot names come from indices `LAST_AVATAR_IDX - avatarCount + i`; with 5 bots
                // these are 5 to 9.
                string avatarName = GameProperties.avatarNames[LAST_AVATAR_IDX - avatarCount + i];
                tournamentPrize = GameProperties.tournamentPrizesByAvatars[idx][currentIdx];
                tournamentPrize += tournamentPrize*cueBallController.moneyBonusCoef;
                tournamentPrize = Mathf.RoundToInt(tournamentPrize);
                row.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                    (currentIdx + 1) + ". " + avatarName;
                row.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text =
                    tournamentPrize.ToString();
            }

            currentIdx++;
        }

        // With no wins yet, the player's row is appended at the bottom rank after the bots.
        if (wonGames == 0)
        {
            GameObject row = Instantiate(tourWind_tableRow, tourWind_tableParent);
            row.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                (currentIdx + 1) + ". " + GameProperties.avatarName;
            row.transform.GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.yellow;
            playerMoney = GameProperties.tournamentPrizesByAvatars[idx][currentIdx];
            playerMoney += playerMoney*cueBallController.moneyBonusCoef;
            playerMoney = Mathf.RoundToInt(playerMoney);
            row.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = playerMoney.ToString();
            row.transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = Color.yellow;
            playerIdx = currentIdx;
        }
        // Restores the real win count and prepares the swap. The upper row will show the player at
        // rank `playerIdx`, and the player's old row will show the beaten bot at rank `playerIdx +
        // 1`, each taking the other's prize text.
        if (gameWon)
        {
            //set state
            wonGames++;
            string botName = (playerIdx + 1) + ". " + GameProperties.avatarNames[LAST_AVATAR_IDX - avatarCount + (playerIdx - 1)];
            float oldMoney = GameProperties.tournamentPrizesByAvatars[idx][GameProperties.tournamentAvatarIdxs[idx][playerIdx - 1]];
            oldMoney += oldMoney*cueBallController.moneyBonusCoef;
            oldMoney = Mathf.RoundToInt(oldMoney);
            string botMoneyS = oldMoney.ToString();
            string playerName = (playerIdx) + ". " + GameProperties.avatarName;
            playerMoney = GameProperties.tournamentPrizesByAvatars[idx][playerIdx];
            playerMoney += playerMoney*cueBallController.moneyBonusCoef;
            playerMoney = Mathf.RoundToInt(playerMoney);
            string playerMoneyS = playerMoney.ToString();

            //fix bug
            avatarCount = GameProperties.tournamentPrizesByAvatars[idx].Length;
            // `avatarCount` now holds the prize-list length, and the child index adds it to reach
            // past rows still waiting for `Destroy`: the first row read is the one above the
            // player's, the second the player's own. The bot-level indices below use this new
            // value too.
            var playersRow = tourWind_tableParent.GetChild(playerIdx + avatarCount - 1);
            var botsRow = tourWind_tableParent.GetChild(playerIdx + avatarCount);
            TextMeshProUGUI playerNameText = playersRow.GetChild(0).GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI playerMoneyText = playersRow.GetChild(1).GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI botNameText = botsRow.GetChild(0).GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI botMoneyText = botsRow.GetChild(1).GetComponent<TextMeshProUGUI>();

            // Each row shrinks to zero height, swaps its text and colour while flat, then grows
            // back, so the exchange looks like the player moving up one rank.
            LeanTween.scaleY(playersRow.gameObject, 0f, 0.6f).setDelay(animationDelay).setOnComplete(() =>
            {
                playerNameText.text = playerName;
                playerMoneyText.text = botMoneyS;
                playerNameText.color = Color.yellow;
                playerMoneyText.color = Color.yellow;
                LeanTween.scaleY(playersRow.gameObject, 1f, 0.5f);
            });

            LeanTween.scaleY(botsRow.gameObject, 0f, 0.6f).setDelay(animationDelay).setOnComplete(() =>
            {
                botNameText.text = botName;
                botMoneyText.text = playerMoneyS;            
                botNameText.color = Color.white;
                botMoneyText.color = Color.white;
                LeanTween.scaleY(botsRow.gameObject, 1f, 0.5f);
            });

            // `playerMoney` now holds the prize of the rank just reached; this is the amount the
            // claim text shows and the claim pays.
            playerMoney = oldMoney;
        }

        //set bot level
        if (playerIdx > 1 && gameWon)
        {
            tourWind_AIAvatarFill.fillAmount = 1f;
            tourWind_AIAvatarFill.sprite = avatarSprites[LAST_AVATAR_IDX - avatarCount + playerIdx];
            tourWind_AIAvatar.sprite = avatarSprites[LAST_AVATAR_IDX - avatarCount + (playerIdx - 1)];
            ingGameUI_AIAvatar.sprite = avatarSprites[LAST_AVATAR_IDX - avatarCount + (playerIdx - 1)];
            // The AI level is looked up through the tournament's avatar index list, at position
            // `playerIdx - 2`.
            gameController.AI_level = GameProperties.aiDifficultyTournament[idx][GameProperties.tournamentAvatarIdxs[idx][playerIdx - 2]];
            LeanTween.value(1f, 0f, 0.6f).setOnUpdate((float fill) =>
            {
                tourWind_AIAvatarFill.fillAmount = fill;
            }).setDelay(animationDelay);
            LeanTween.scaleY(tourWind_nextAvatarNameText.gameObject, 0f, 0.6f).setDelay(animationDelay).setOnComplete(() =>
            {
                tourWind_nextAvatarNameText.text = GameProperties.avatarNames[LAST_AVATAR_IDX - avatarCount + (playerIdx - 1)];
                LeanTween.scaleY(tourWind_nextAvatarNameText.gameObject, 1f, 0.5f);
            });

        }
        else if (!gameWon && playerIdx != 0)
        {           
            tourWind_AIAvatarFill.fillAmount = 0f;
            tourWind_nextAvatarNameText.text = GameProperties.avatarNames[LAST_AVATAR_IDX - avatarCount + (playerIdx - 1)];
            tourWind_AIAvatar.sprite = avatarSprites[LAST_AVATAR_IDX - avatarCount + (playerIdx - 1)];
            ingGameUI_AIAvatar.sprite = avatarSprites[LAST_AVATAR_IDX - avatarCount + (playerIdx - 1)];
            gameController.AI_level = GameProperties.aiDifficultyTournament[idx][GameProperties.tournamentAvatarIdxs[idx][playerIdx - 1]];
        }


        // A finished tournament hides the next-opponent panel and shows the win or loss text, plus
        // the prize to claim.
        if (isTournamentLost || isTournamentWon)
        {
            //chagne texts
            tourWind_nextOponentHolder.SetActive(false);
            tourWind_WLTournamentTextsHolder.SetActive(true);
            // Result text is placed at y 87, leaving room for the prize line; it drops to y 5 when
            // there is no prize.
            tourWind_winLostText.GetComponent<RectTransform>().anchoredPosition = new Vector2(tourWind_winLostText.gameObject.transform.position.x, 87f);
            if (isTournamentLost)
            {
                tourWind_winLostText.text = textManager.GetText(LString.TOURNAMENTLOST);
            }
            if (isTournamentWon)
            {
                tourWind_winLostText.text = textManager.GetText(LString.TOURNAMENTWIN);
                trophyShine.gameObject.SetActive(true);
                StartShineAnimation();
            }
            //hide claim reward text when player lost turnament with 0 money prize
            if (isTournamentLost && playerMoney == 0)
            {
                tourWind_rewardTextHolder.SetActive(false);
                tourWind_claimRewardText.text = string.Empty;
                tourWind_winLostText.GetComponent<RectTransform>().anchoredPosition = new Vector2(tourWind_winLostText.gameObject.transform.position.x, 5f);
            }
            else
            {
                tourWind_claimRewardText.text = textManager.GetText(LString.PRIZE);
                tourWind_rewardTextHolder.SetActive(true);
                tourWind_rewardToClaimValueText.text = playerMoney.ToString();
            }
        }
        else
        {
            tourWind_nextOponentHolder.SetActive(true);
            tourWind_WLTournamentTextsHolder.SetActive(false);
        }

        //set button active
        if (wonGames == 0 && lostGames == 0 && GameProperties.tournamentEntered[idx] == 0)
		{
            int fee = GameProperties.tournamentFee[gameController.casinoIdx];
            if (GameProperties.IsEnoughMoney(fee))
            {
                tourWind_EnterButtonImg.sprite = greenActiveButtonSprite;
            }
            else
            {
                tourWind_EnterButtonImg.sprite = grayDisabledButtonSprite;
            }
            tourWind_EnterButton.SetActive(true);
            tourWind_PlayButton.SetActive(false);
        }
		else
		{
            // The single play button has three roles: claim a nonzero prize, start over after a
            // loss with nothing to claim, or play the next match. `canClaimReward` and
            // `canPlayTournament` tell `TournamentRewardButtonClick` which role applies.
            if ((isTournamentLost == true || isTournamentWon == true) && playerMoney != 0)
            {
                tourWind_EnterButton.SetActive(false);
                tourWind_PlayButton.SetActive(true);
                tourWind_PlayButtonText.text = textManager.GetText(LString.CLAIM);
                canClaimReward = true;
            }
            else if (isTournamentLost == true && playerMoney == 0)
            {
                tourWind_EnterButton.SetActive(false);
                tourWind_PlayButton.SetActive(true);
                tourWind_PlayButtonText.text = textManager.GetText(LString.NEWTOURNAMENT);
            }
            else
            {
                tourWind_EnterButton.SetActive(false);
                tourWind_PlayButton.SetActive(true);
                tourWind_PlayButtonText.text = textManager.GetText(LString.PLAY);
                canPlayTournament = true;
            }
		}
        // The in-match AI picture ends up the same as the window's opponent picture.
        ingGameUI_AIAvatar.sprite = tourWind_AIAvatar.sprite;
    }

    /// <summary>
    /// Builds the tournament window without animation when a map marker is clicked. It produces the
    /// same table, loss slots, texts and buttons as the animated version, with the trophy fill set
    /// straight to wins divided by games to win.
    /// </summary>
    private void SetUpTournamentWindow(int idx)
    {
        tourWind_playerAvatarNameText.text = GameProperties.avatarName;
        trophyShine.gameObject.SetActive(false);
        tourWind_AIAvatarFill.fillAmount = 0f;
        canPlayTournament = false;
        canClaimReward = false;
        gameController.casinoIdx = idx;
        gameController.playing1vs1Game = false;
        // The fee is formatted by `Utils.FormatNumber`, unlike the prize, which is shown as a
        // plain integer.
        tourWind_feeValueText.text = Utils.FormatNumber(GameProperties.tournamentFee[idx]);
        tourWin_CasinoNameText.text = GameProperties.tournamentCityNames[idx];
		//set this tournament trophy
		tourWind_Trophy.sprite = trophySprites[idx];
		//set trophy fill image
		tourWind_TrophyFillImg.sprite = trophySprites[idx];
		//get reward money amount
		float moneyAmount = GameProperties.tournamentPrize[idx];
		//bonus amount
		moneyAmount += moneyAmount * cueBallController.moneyBonusCoef;
		moneyAmount = Mathf.RoundToInt(moneyAmount);
		tourWind_prizeValueText.text = ((int)moneyAmount).ToString();
		tourWind_winsCountText.text = textManager.GetText(LString.WINS) + " " + GameProperties.tournamentWonGames[idx] +
									  "/" + GameProperties.tournamentGamesToWin[idx];

		int avatarCount = GameProperties.tournamentAvatarIdxs[idx].Length;
		int wonGames = GameProperties.tournamentWonGames[idx];
		int gamestoWin = GameProperties.tournamentGamesToWin[idx];
		int lostGames = GameProperties.tournamentLostGames[idx];

        playerMoney = 0;

        // 2 wins of 5 fills the trophy to 0.4.
        tourWind_TrophyFillImg.fillAmount = (float)wonGames / (float)gamestoWin;
        for (int i = 0; i < 3; i++)
		{
			tourWind_lostMatchImgAnim[i].SetActive(false);
            if (i < lostGames)
			{
                tourWind_lostMatchImgs[i].sprite = tourWind_lostWinMathSprites[1];
            }
			else
			{
                tourWind_lostMatchImgs[i].sprite = tourWind_lostWinMathSprites[0];
            }
		}

		isTournamentWon = false;
		if (wonGames == gamestoWin)
		{
			isTournamentWon = true;
		}

		bool isTournamentLost = false;
		if (lostGames == 3)
		{
			isTournamentLost = true;
		}

		bool insertPlayerRow = true;
		int currentIdx = 0;

		//clear table
		for (int i = 0; i < tourWind_tableParent.childCount; i++)
		{
			Destroy(tourWind_tableParent.GetChild(i).gameObject);
		}

		for (var i = 0; i < avatarCount; i++)
		{
			// Player row placement uses the same rule as in the animated setup, with `i--` so no
			// bot index is skipped.
			if (gamestoWin - wonGames == i && insertPlayerRow)
			{
				//spawn player row
				GameObject row = Instantiate(tourWind_tableRow, tourWind_tableParent);
				row.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
					(currentIdx + 1) + ". " + GameProperties.avatarName;
				row.transform.GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.yellow;
                playerMoney = GameProperties.tournamentPrizesByAvatars[idx][currentIdx];
                playerMoney += playerMoney*cueBallController.moneyBonusCoef;
                playerMoney = Mathf.RoundToInt(playerMoney);
                row.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = playerMoney.ToString();
                row.transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = Color.yellow;
                // When the player is not at the top, the bot just above is the next opponent. Its
                // name and window picture use index `9 - avatarCount + i`, while the in-match
                // picture and AI level go through the tournament's avatar index list at `i - 1`.
                if (i != 0)
                {
                    tourWind_nextAvatarNameText.text = GameProperties.avatarNames[9 - avatarCount + i];
                    tourWind_AIAvatar.sprite = avatarSprites[9 - avatarCount + i];
				    ingGameUI_AIAvatar.sprite = avatarSprites[GameProperties.tournamentAvatarIdxs[idx][i - 1]];
				    gameController.AI_level = GameProperties.aiDifficultyTournament[idx][GameProperties.tournamentAvatarIdxs[idx][i - 1]];
                }
				insertPlayerRow = false;
				i--;
			}
			else
			{
				//spawn row
				GameObject row = Instantiate(tourWind_tableRow, tourWind_tableParent);
				string avatarName = GameProperties.avatarNames[LAST_AVATAR_IDX - avatarCount + i];
				tournamentPrize = GameProperties.tournamentPrizesByAvatars[idx][currentIdx];
				tournamentPrize += tournamentPrize * cueBallController.moneyBonusCoef;
				tournamentPrize = Mathf.RoundToInt(tournamentPrize);
				row.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
					(currentIdx + 1) + ". " + avatarName;
				row.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text =
					((int)tournamentPrize).ToString();
			}

			currentIdx++;
		}

		// With no wins the player is last and the opponent is the bottom bot, read at `9 -
		// avatarCount + currentIdx`.
		if (wonGames == 0)
		{
			GameObject row = Instantiate(tourWind_tableRow, tourWind_tableParent);
			row.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
					(currentIdx + 1) + ". " + GameProperties.avatarName;
			row.transform.GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.yellow;
            playerMoney = GameProperties.tournamentPrizesByAvatars[idx][currentIdx];
            playerMoney += playerMoney*cueBallController.moneyBonusCoef;
            playerMoney = Mathf.RoundToInt(playerMoney);
            row.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = playerMoney.ToString();
            row.transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = Color.yellow;
            tourWind_nextAvatarNameText.text = GameProperties.avatarNames[9 - avatarCount + currentIdx];
            tourWind_AIAvatar.sprite = avatarSprites[9 - avatarCount + currentIdx];
			ingGameUI_AIAvatar.sprite = avatarSprites[GameProperties.tournamentAvatarIdxs[idx][currentIdx - 1]];
			gameController.AI_level = GameProperties.aiDifficultyTournament[idx][GameProperties.tournamentAvatarIdxs[idx][currentIdx - 1]];
		}

		if (isTournamentLost || isTournamentWon)
		{
			//chagne texts
			tourWind_nextOponentHolder.SetActive(false);
			tourWind_WLTournamentTextsHolder.SetActive(true);
            tourWind_winLostText.GetComponent<RectTransform>().anchoredPosition = new Vector2(tourWind_winLostText.gameObject.transform.position.x, 87f);
            if (isTournamentLost)
			{
				tourWind_winLostText.text = textManager.GetText(LString.TOURNAMENTLOST);
			}
			if (isTournamentWon)
			{
				tourWind_winLostText.text = textManager.GetText(LString.TOURNAMENTWIN);
                trophyShine.gameObject.SetActive(true);
                StartShineAnimation();
            }
            //hide claim reward text when player lost turnament with 0 money prize
            if (isTournamentLost && playerMoney == 0)
			{
				tourWind_rewardTextHolder.SetActive(false);
				tourWind_claimRewardText.text = string.Empty;
                tourWind_winLostText.GetComponent<RectTransform>().anchoredPosition = new Vector2(tourWind_winLostText.gameObject.transform.position.x, 5f);
            }
            else
			{
				tourWind_claimRewardText.text = textManager.GetText(LString.PRIZE);
				tourWind_rewardTextHolder.SetActive(true);
				tourWind_rewardToClaimValueText.text = playerMoney.ToString();
			}
		}
		else
		{
			tourWind_nextOponentHolder.SetActive(true);
			tourWind_WLTournamentTextsHolder.SetActive(false);
		}

		//set button active
		if (wonGames == 0 && lostGames == 0 && GameProperties.tournamentEntered[idx] == 0)
		{
			int fee = GameProperties.tournamentFee[gameController.casinoIdx];
			if (GameProperties.IsEnoughMoney(fee))
			{
				tourWind_EnterButtonImg.sprite = greenActiveButtonSprite;
			}
			else
			{
				tourWind_EnterButtonImg.sprite = grayDisabledButtonSprite;
			}
			tourWind_EnterButton.SetActive(true);
			tourWind_PlayButton.SetActive(false);
		}
		else
		{
			if ((isTournamentLost == true || isTournamentWon == true) && playerMoney != 0)
			{
				tourWind_EnterButton.SetActive(false);
				tourWind_PlayButton.SetActive(true);
				tourWind_PlayButtonText.text = textManager.GetText(LString.CLAIM);
				canClaimReward = true;
			}
			else if (isTournamentLost == true && playerMoney == 0)
			{
				tourWind_EnterButton.SetActive(false);
				tourWind_PlayButton.SetActive(true);
				tourWind_PlayButtonText.text = textManager.GetText(LString.NEWTOURNAMENT);
			}
			else
			{
				tourWind_EnterButton.SetActive(false);
				tourWind_PlayButton.SetActive(true);
				tourWind_PlayButtonText.text = textManager.GetText(LString.PLAY);
				canPlayTournament = true;
			}
		}
        // Overrides the in-match AI picture set in the loop with the window's opponent picture.
        ingGameUI_AIAvatar.sprite = tourWind_AIAvatar.sprite;
    }

	/// <summary>
	/// From the quit window opened in settings, on the menu or in a match, the app exits. From the
	/// pause window's quit, the match is abandoned and the menu returns.
	/// </summary>
	public void QuitGame()
	{
        if(currentScreen == QUIT_WINDOW || currentScreen == QUIT_WINDOW_INGAME)
		{
            Application.Quit();
        }
		else
		{
            HideQuitWindow(0f);
            BackToMenuAnimation(0.3f);
        }
        

    }

    /// <summary>
    /// Acts on the flags set by the window setup. Play starts the next match; claim pays the prize
    /// and resets the tournament; otherwise the finished tournament is reset so it can be entered
    /// again.
    /// </summary>
    public void TournamentRewardButtonClick()
    {
        //tournament play button
        if (canPlayTournament)
        {
            // The table look must be set before the match starts; the prize label uses the same
            // bonus and rounding as the window.
            SetTable(gameController.casinoIdx);
            gameController.StartGame();
            float winnerPrize = GameProperties.tournamentPrize[gameController.casinoIdx];
            //bonus amount
            winnerPrize += winnerPrize * cueBallController.moneyBonusCoef;
            winnerPrize = Mathf.RoundToInt(winnerPrize);
            inGameUI_winnerPrizeValueText.text = ((int)winnerPrize).ToString();
            TournamentWindowOut(0f);
            // Exit and entry overlap through their delays: the window closes at once, the map
            // leaves at 0.25 s, the match bars arrive at 0.5 s and the table at 0.75 s.
            MoneyBarOut(0f);
            MapOut(0.25f);
            GameUIIn(0.5f);
            GameIn(0.75f);
        }//tournament claim money button
        else if (canClaimReward)
        {
            canClaimReward = false;
            // The label animates before `AddMoney`, because `UpdateMoneyBarText` counts from the
            // stored balance.
            UpdateMoneyBarText( (int)playerMoney);
            GameProperties.AddMoney((int)playerMoney);
            GameProperties.AddMoneyToTotalWins((int)playerMoney);
            currentScreen = MAP_SCREEN;
            TournamentWindowOut(0f);
            // A won tournament is marked, the next one unlocked and the map markers redrawn before
            // the progress is reset.
            if (isTournamentWon)
            {
                GameProperties.TournamentWon(gameController.casinoIdx);
                GameProperties.UnlockNextTournament(gameController.casinoIdx);
                StopShineAnimation();
                SetUpMap();
            }
            GameProperties.ResetTournament(gameController.casinoIdx);
            GameProperties.TournamentEntered(false, gameController.casinoIdx);
        }
        else//proceed to next game click
        {
			
			// After a loss with nothing to claim, the results and the entered flag are cleared so
			// the enter button returns next time.
			GameProperties.ResetTournament(gameController.casinoIdx);
            GameProperties.TournamentEntered(false, gameController.casinoIdx);
            currentScreen = MAP_SCREEN;
			TournamentWindowOut(0f);
		}
    }

    public void TournamentButtonClick()
    {
        currentScreen = MAP_SCREEN;
        MainMenuOut(0f);
        MapIn(0.3f);
    }

    /// <summary>
    /// Charges the fee, marks the tournament entered and starts the first match. Without enough
    /// money it returns after `SetTable` has already restyled the table.
    /// </summary>
    public void TournamentEnterButtonClick()
    {
        SetTable(gameController.casinoIdx);
        int fee = GameProperties.tournamentFee[gameController.casinoIdx];
		if (GameProperties.IsEnoughMoney(fee))
		{
			// The label animation reads the balance before `BuySomething` lowers it, so it counts
			// down by the fee.
			UpdateMoneyBarText(-fee);
			GameProperties.BuySomething(fee);
			GameProperties.TournamentEntered(true, gameController.casinoIdx);
		}
		else
		{
			return;
		}     
        gameController.StartGame();
        float winnerPrize = GameProperties.tournamentPrize[gameController.casinoIdx];
        //bonus amount
        winnerPrize += winnerPrize * cueBallController.moneyBonusCoef;
        winnerPrize = Mathf.RoundToInt(winnerPrize);
        inGameUI_winnerPrizeValueText.text = ((int)winnerPrize).ToString();
        TournamentWindowOut(0f);
        MoneyBarOut(0f);
        MapOut(0.25f);
        GameUIIn(0.5f);
        GameIn(0.75f);
    }

    public void OneOnOneButtonClick()
    {
        MainMenuOut(0f);
        OneOnOneScreenIn(0.3f);
        currentScreen = ONE_ON_ONE_SCREEN;
    }

    /// <summary>
    /// The scroll cell's `idx` picks the stake: fee, prize, cushion sprite, felt colour and AI
    /// level range. The method returns before any change when the fee cannot be paid.
    /// </summary>
    public void OneOnOnePlayButtonClick(WindowsScrollCell wsc)
    {
        int idx = wsc.idx;
        int fee = GameProperties.fee1vs1[idx];
        if (!GameProperties.IsEnoughMoney(fee))
        {
            return;
        }
            
        for (int i = 0; i < tableCushionSR.Length; i++)
        {
            tableCushionSR[i].sprite = oneOnOneCushionSprites[idx];
        }
        float winnerPrize = GameProperties.prize1vs1[idx];
        //bonus amount
        winnerPrize += winnerPrize * cueBallController.moneyBonusCoef;
        winnerPrize = Mathf.RoundToInt(winnerPrize);
        inGameUI_winnerPrizeValueText.text = winnerPrize.ToString();
        tableLogoSR.sprite = oneOnOneTableLogoSprite;
        tableSpriteSR.color = ontOnOneTableColors[idx];
        UpdateMoneyBarText(-fee);
        GameProperties.BuySomething(fee);
        gameController.casinoIdx = idx;
        gameController.playing1vs1Game = true;                                  
        int minLevel = GameProperties.aiDifficulty1vs1[idx][0];
        int maxLevel = GameProperties.aiDifficulty1vs1[idx][1];
        // `Random.Range` excludes the upper bound for ints, hence the `+ 1`: min 2 and max 4 can
        // give 2, 3 or 4. The level also picks the opponent's avatar sprite.
        int actualLevel = UnityEngine.Random.Range(minLevel, maxLevel + 1);
        gameController.AI_level = actualLevel;
        ingGameUI_AIAvatar.sprite = avatarSprites[actualLevel];
        gameController.StartGame();
        MoneyBarOut(0f);
        OneOnOneScreenOut(0f);
        GameUIIn(0.3f);
        GameIn(0.45f);
    }

    /// <summary>
    /// Counts a played game and clears the win streak; in a tournament it also records the loss
    /// before the lost window shows.
    /// </summary>
    public void GameLost()
    {
        GameProperties.AddGameToStats();
        GameProperties.ResetWinStreak();
        if (gameController.playing1vs1Game)
        {
            ResultWindowIn(0f, false);
        }
        else
        {
            GameProperties.TournamentGameLost(gameController.casinoIdx);
            ResultWindowIn(0f, false);
        }
    }

    /// <summary>
    /// The `casinoIdx` argument is not read; `gameController.casinoIdx` is used. Both modes update
    /// the streak and game statistics.
    /// </summary>
    public void GameWin(int casinoIdx)
    {
        GameProperties.AddWinStreak();
        GameProperties.AddWinToStats();
        GameProperties.AddGameToStats();
        if (gameController.playing1vs1Game)
        {           
            float basicPrize = GameProperties.prize1vs1[gameController.casinoIdx];
            // One-on-one prize adds the cue's fourth property as a fraction of the base prize: 500
            // with 0.2 gives 600, paid at once.
            basicPrize += (GameProperties.prize1vs1[gameController.casinoIdx] * GameProperties.cueProperties[GameProperties.cueInUseIdx][3]);
            basicPrize = Mathf.RoundToInt(basicPrize);
            winWindow_winnerPrizeValueText.text = ((int)basicPrize).ToString();
			winWindow_rewardHolder.SetActive(true);
            // With a reward line the win text sits at y 116; without one, at y 37.
            winWindow_winText.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 116, 0);
            ResultWindowIn(0f, true);
            GameProperties.OneOnOneGameWon(gameController.casinoIdx);
			GameProperties.AddMoney((int)basicPrize);
			GameProperties.AddMoneyToTotalWins((int)basicPrize);
		}
        else
        {            
            // In a tournament only the win is recorded here; money waits for the claim in the
            // tournament window.
            winWindow_winText.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 37, 0);
            winWindow_rewardHolder.SetActive(false);
            GameProperties.TournamentGameWon(gameController.casinoIdx);
            ResultWindowIn(0f, true);
        }

    }

    /// <summary>
    /// Hides the result window using the stored `gameWon`, then removes the match. One-on-one
    /// returns to the menu. A tournament returns to the map with the animated window: the window
    /// scales in from 0.95 s, and its setup animations wait until 1.3 s.
    /// </summary>
    public void ResultWindowContinueButtonClick()
    {
        ResultWindowOut(0f, gameWon);
        GameUIOut(0.3f);
        GameOut(0.3f);
        if (gameController.playing1vs1Game)
        {            
            currentScreen = MAIN_MENU;      
            UpdateMoneyBarText(0);
            MainMenuIn(0.6f);
        }
        else
        {
            currentScreen = TOURNAMENT_WINDOW;
            SetUpTournamentWindowAnimation(gameController.casinoIdx, 1.3f);
            MoneyBarIn(0.75f);
            MapIn(0.75f);
            TournamentWindowIn(0.95f);
        }
    }

	public void TournamentWindowsClose()
	{
        TournamentWindowOut(0f);
        currentScreen = MAP_SCREEN;
	}

    /// <summary>
    /// `money` is a change, not a balance. A value of 0 shows `GameProperties.money` at once. Any
    /// other value counts the label from the stored balance to balance plus change over 1 s, so
    /// callers pass it before changing the stored money; balance 500 with -200 counts 500 down to
    /// 300.
    /// </summary>
    public void UpdateMoneyBarText(int money)
    {
        if (money == 0)
        {
            comEl_moneyBarText.text = GameProperties.money.ToString();
        }
        else
        {
            int actualMoney = GameProperties.money;
            int moneyAfterUpdate = actualMoney + money;
            LeanTween.value(actualMoney, moneyAfterUpdate, 1f).setOnUpdate((float shownMoney) => {
                comEl_moneyBarText.text = ((int)shownMoney).ToString();
            }).setOnComplete(() => {
                comEl_moneyBarText.text = moneyAfterUpdate.ToString();
            });
        }
    }

    public void OnCueButtonClik()
    {
        MainMenuOut(0f);
        CueWindowIn(0.3f);
        currentScreen = CUE_SHOP;
    }

    /// <summary>
    /// The same close button serves both contexts: in a match the shop hides over the paused game,
    /// otherwise the menu returns.
    /// </summary>
    public void CloseCueWindow()
    {
        if(currentScreen == CUE_SHOP_INGAME)
		{
            HideCueWindowFromGame(0f);
        }
		else
		{
            CueWindowOut(0f);
            MainMenuIn(0.3f);
            currentScreen = MAIN_MENU;
        }     
    }

    /// <summary>
    /// Does not set `currentScreen` itself; `MainMenuIn` sets it to `MAIN_MENU`.
    /// </summary>
    public void BackButtonClick()
    {
        if (currentScreen == MAP_SCREEN)
        {
            MapOut(0f);
            MainMenuIn(0.4f);
        }
        else if(currentScreen == ONE_ON_ONE_SCREEN)
        {
            OneOnOneScreenOut(0f);
            MainMenuIn(0.3f);
        }
    }

    /// <summary>
    /// `rotationPaused` is cleared so an old freeze cannot restart a spin when focus returns.
    /// </summary>
    public void LuckyWheelButtonPressed()
    {
        currentScreen = LUCKY_WHEEL;
        rotationPaused = false;
        MainMenuOut(0f);
        ShowLuckyWheel(0.35f);
    }

    /// <summary>
    /// Closes only after the wheel controller reports the rotation stopped.
    /// </summary>
    public void CloseLuckyWheel()
    {

        if (luckyWheelController.stoppedRotation)
        {
            currentScreen = MAIN_MENU;
            HideLuckyWheel(0f);
            MainMenuIn(0.35f);
        }
    }
    
    public void SpinLuckyWheel()
    {
        luckyWheelController.StartRotation();
    }

    /// <summary>
    /// First entry to the menu. Buttons pop in with an overshoot ease (tournament and cues at 0.1
    /// s, one-on-one at 0.2 s after the delay) while the side holders and top bar slide in. The
    /// objects are activated when the settings button's tween starts; when it completes, the button
    /// shine starts, and the countdown coroutine starts if the wheel is on cooldown.
    /// </summary>
    public void MainMenuFirstStart(float delay)
    {
        LeanTween.scale(main_TournamentBtnGO, Vector3.one, 0.4f).setDelay(0.1f + delay).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(main_1vs1BtnGO, Vector3.one, 0.4f).setDelay(0.2f + delay).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(main_cuesBtnGO, Vector3.one, 0.4f).setDelay(0.1f + delay).setEase(LeanTweenType.easeOutBack);
        LeanTween.move(main_TrophyHolder.GetComponent<RectTransform>(), main_TrophiesIn_V3, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint);
        // The lucky-wheel holder mirrors the trophy holder horizontally by negating x.
        Vector3 luckyWheelHolderPos = new Vector3(-main_TrophiesIn_V3.x, main_TrophiesIn_V3.y, main_TrophiesIn_V3.z);
        LeanTween.move(main_luckyWheelHolder.GetComponent<RectTransform>(), luckyWheelHolderPos, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint);
        LeanTween.move(comEl_moneyBar.GetComponent<RectTransform>(), coinBarIn_V3, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint);
        LeanTween.move(comEl_settingsBtn.GetComponent<RectTransform>(), topRightElementIn_V3, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint)
        .setOnStart(() =>
        {
            main_TournamentBtnGO.SetActive(true);
            main_1vs1BtnGO.SetActive(true);
            main_cuesBtnGO.SetActive(true);
            main_TrophyHolder.SetActive(true);
            main_luckyWheelHolder.SetActive(true);
            comEl_moneyBar.SetActive(true);
            comEl_settingsBtn.SetActive(true);
        }).setOnComplete(() =>
        {
            StartButtonShineAnim();
            if (luckyWheel_TimerBg.activeInHierarchy)
            {
                StartCoroutine(LuckyWheelTime());
            }
        });
        currentScreen = MAIN_MENU;
        ShowBackgroundSplash(delay + 0.2f);
    }

    /// <summary>
    /// Scales the buttons to zero and slides the holders out; the objects are deactivated and the
    /// shine stopped when the tournament button's tween ends. The money bar is left in place.
    /// </summary>
    public void MainMenuOut(float delay)
    {
        LeanTween.scale(main_TournamentBtnGO, Vector3.zero, 0.2f).setDelay(delay).setOnComplete(() =>
        {
            main_TournamentBtnGO.SetActive(false);
            main_1vs1BtnGO.SetActive(false);
            main_cuesBtnGO.SetActive(false);
            main_TrophyHolder.SetActive(false);
            main_luckyWheelHolder.SetActive(false);
            comEl_settingsBtn.SetActive(false);
            StopButtonShineAnim();
        });
        LeanTween.scale(main_1vs1BtnGO, Vector3.zero, 0.2f).setDelay(delay);
        LeanTween.scale(main_cuesBtnGO, Vector3.zero, 0.2f).setDelay(delay);
        LeanTween.move(main_TrophyHolder.GetComponent<RectTransform>(), main_TrophiesOut_V3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear);
        Vector3 luckyWheelHolderPos = new Vector3(-main_TrophiesOut_V3.x, main_TrophiesOut_V3.y, main_TrophiesOut_V3.z);
        LeanTween.move(main_luckyWheelHolder.GetComponent<RectTransform>(), luckyWheelHolderPos, 0.35f).setDelay(delay).setEase(LeanTweenType.linear);
        LeanTween.move(comEl_settingsBtn.GetComponent<RectTransform>(), toprRightElementOut_V3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear);
        HideBackgroundSplash(delay);
    }

    /// <summary>
    /// Same animation as `MainMenuFirstStart`, but the wheel cooldown is read again when the tween
    /// starts, so coming back after 4 hours shows the wheel button.
    /// </summary>
    public void MainMenuIn(float delay)
    {
        LeanTween.scale(main_TournamentBtnGO, Vector3.one, 0.4f).setDelay(0.1f + delay).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(main_1vs1BtnGO, Vector3.one, 0.4f).setDelay(0.2f + delay).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(main_cuesBtnGO, Vector3.one, 0.4f).setDelay(0.1f + delay).setEase(LeanTweenType.easeOutBack);
        LeanTween.move(main_TrophyHolder.GetComponent<RectTransform>(), main_TrophiesIn_V3, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint);
        Vector3 luckyWheelHolderPos = new Vector3(-main_TrophiesIn_V3.x, main_TrophiesIn_V3.y, main_TrophiesIn_V3.z);
        LeanTween.move(main_luckyWheelHolder.GetComponent<RectTransform>(), luckyWheelHolderPos, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint);
        LeanTween.move(comEl_moneyBar.GetComponent<RectTransform>(), coinBarIn_V3, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint);
        LeanTween.move(comEl_settingsBtn.GetComponent<RectTransform>(), topRightElementIn_V3, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint)
        .setOnStart(() =>
        {
            main_TournamentBtnGO.SetActive(true);
            main_1vs1BtnGO.SetActive(true);
            main_cuesBtnGO.SetActive(true);
            main_TrophyHolder.SetActive(true);
            main_luckyWheelHolder.SetActive(true);
            comEl_moneyBar.SetActive(true);
            comEl_settingsBtn.SetActive(true);
            DateTime dateTimeNow = DateTime.Now;
            DateTime lastDate = DateTime.ParseExact(PlayerPrefs.GetString("LastDateSpin", "01/01/01 00:00:01"), "MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture);
            TimeSpan ts = dateTimeNow - lastDate;
            double totalHours = ts.TotalMinutes / 60;
            if (totalHours >= 4)
            {
                luckyWheel_Alert.SetActive(true);
                luckyWheel_Button.SetActive(true);
                luckyWheel_TimerBg.SetActive(false);
            }
            else
            {
                luckyWheel_Alert.SetActive(false);
                luckyWheel_Button.SetActive(false);
                luckyWheel_TimerBg.SetActive(true);
            }
        }
        ).setOnComplete(() =>
        {
            StartButtonShineAnim();
            if (luckyWheel_TimerBg.activeInHierarchy)
            {
                StartCoroutine(LuckyWheelTime());
            }
        });
        currentScreen = MAIN_MENU;
        ShowBackgroundSplash(delay);
    }

    /// <summary>
    /// Ping-pongs the alpha of the three shine images between 1 and 0.4 every 0.25 s. The tween is
    /// keyed to shine1's object, which is what `StopButtonShineAnim` cancels.
    /// </summary>
    public void StartButtonShineAnim()
    {
        Color shineColor = Color.white;
        LeanTween.value(shine1.gameObject, shineColor.a, 0.4f, 0.25f).setRecursive(true).setLoopPingPong().setOnUpdate((float a) =>
        {
            shineColor.a = a;
            shine1.color = shineColor;
            shine2.color = shineColor;
            shine3.color = shineColor;
        });
    }

    public void StopButtonShineAnim()
    {
        LeanTween.cancel(shine1.gameObject);
    }

    public void OneOnOneScreenIn(float delay)
    {
        LeanTween.move(_1vs1_Screen.GetComponent<RectTransform>(), Vector3.zero, 0.45f).setDelay(delay).setEase(LeanTweenType.easeOutQuint)
        .setOnStart(() =>
        {
            _1vs1_Screen.SetActive(true);
            comEl_backBtn.SetActive(true);
        });
        // Back button target is the top-right in-position with y negated, placing it at the
        // opposite vertical edge.
        Vector3 backBtnPos = new Vector3(topRightElementIn_V3.x, -topRightElementIn_V3.y, topRightElementIn_V3.z);
        LeanTween.move(comEl_backBtn.GetComponent<RectTransform>(), backBtnPos, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint);
        currentScreen = ONE_ON_ONE_SCREEN;
    }
    public void OneOnOneScreenOut(float delay)
    {
        LeanTween.move(_1vs1_Screen.GetComponent<RectTransform>(), _1vs1_ScreenOutV3, 0.4f).setDelay(delay).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            _1vs1_Screen.SetActive(false);
            comEl_backBtn.SetActive(false);
        });
        Vector3 backBtnPos = new Vector3(toprRightElementOut_V3.x, -toprRightElementOut_V3.y, toprRightElementOut_V3.z);
        LeanTween.move(comEl_backBtn.GetComponent<RectTransform>(), backBtnPos, 0.35f).setDelay(delay).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Fades the map in over 0.45 s and pops the markers in 0.03 s apart: with delay 0.3, the fifth
    /// marker starts at 0.52 s.
    /// </summary>
    public void MapIn(float delay)
    {
        Vector3 backBtnPos = new Vector3(topRightElementIn_V3.x, -topRightElementIn_V3.y, topRightElementIn_V3.z);
        LeanTween.move(comEl_backBtn.GetComponent<RectTransform>(), backBtnPos, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint).setOnStart
        (() =>
        {
            comEl_backBtn.SetActive(true);
            map_img.gameObject.SetActive(true);
        });
        Color color = map_img.color;
        LeanTween.value(0, 1f, 0.45f).setOnUpdate((float a) =>
        {
            color.a = a;
            map_img.color = color;
        }).setDelay(delay);
        for(int i = 0; i < map_CityMarkers.Length; i++)
        {
            LeanTween.scale(map_CityMarkers[i].gameObject, Vector3.one, 0.3f).setDelay(delay + 0.1f + (i * 0.03f)).setEase(LeanTweenType.easeOutBack);
        }
        currentScreen = MAP_SCREEN;

    }
    public void MapOut(float delay)
    {
        Vector3 backBtnPos = new Vector3(toprRightElementOut_V3.x, -toprRightElementOut_V3.y, toprRightElementOut_V3.z);
        LeanTween.move(comEl_backBtn.GetComponent<RectTransform>(), backBtnPos, 0.35f).setDelay(delay).setEase(LeanTweenType.linear).setOnComplete
        (() =>
        {
            comEl_backBtn.SetActive(false);
            map_img.gameObject.SetActive(false);
        });
        for (int i = 0; i < map_CityMarkers.Length; i++)
        {
            LeanTween.scale(map_CityMarkers[i].gameObject, Vector3.zero, 0.35f).setDelay(delay).setEase(LeanTweenType.linear);
        }
        Color color = map_img.color;
        LeanTween.value( 1f,0,0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            map_img.color = color;
        }).setDelay(delay + 0.05f);
    }

    /// <summary>
    /// Resets the window to the centre first, because `TournamentWindowOut` leaves it at the marker
    /// position. It then scales up while the backdrop fades to half alpha.
    /// </summary>
    public void TournamentWindowIn(float delay)
    {
        tourWind_Window.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        LeanTween.scale(tourWind_Window, Vector3.one, 0.4f).setDelay(delay).setEase(LeanTweenType.easeOutBack);
        Color color = tourWind_fader.color;
        LeanTween.value(0f, 0.5f, 0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            tourWind_fader.color = color;
        }).setOnStart(() =>
        {
            tourWind_fader.gameObject.SetActive(true);
            tourWind_Window.SetActive(true);
        }).setDelay(delay);
        currentScreen = TOURNAMENT_WINDOW;
    }
    /// <summary>
    /// Stops the trophy shine, shrinks the window toward the clicked marker and fades the backdrop;
    /// both objects deactivate when the fade ends.
    /// </summary>
    public void TournamentWindowOut(float delay)
    {
        StopShineAnimation();
        LeanTween.scale(tourWind_Window, Vector3.zero, 0.25f).setDelay(delay).setEase(LeanTweenType.linear);
        LeanTween.move(tourWind_Window.GetComponent<RectTransform>(), actualMarkerPos, 0.25f).setDelay(delay).setEase(LeanTweenType.linear);
        Color color = tourWind_fader.color;
        LeanTween.value(0.5f, 0f, 0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            tourWind_fader.color = color;
        }).setOnComplete(() =>
        {
            tourWind_fader.gameObject.SetActive(false);
            tourWind_Window.SetActive(false);
        }).setDelay(delay);
    }

    public void CueWindowIn(float delay)
    {
        LeanTween.move(cueShop_Window.GetComponent<RectTransform>(), cueShop_WindowInV3, 0.2f).setDelay(delay).setEase(LeanTweenType.linear)
        .setOnStart(() =>
        {
            cueShop_Window.SetActive(true);
        });
    }

    public void CueWindowOut(float delay)
    {
        LeanTween.move(cueShop_Window.GetComponent<RectTransform>(), cueShop_WindowOutV3, 0.2f).setDelay(delay).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            cueShop_Window.SetActive(false);
        });
    }

    /// <summary>
    /// The top bar slides first, the side bars and buttons 0.25 s later, and the top bar sides 0.35
    /// s later; all these objects are activated when the top bar's tween starts.
    /// </summary>
    public void GameUIIn(float delay)
    {
        LeanTween.move(comEl_pauseBtn.GetComponent<RectTransform>(), topRightElementIn_V3, 0.35f).setDelay(delay+0.25f).setEase(LeanTweenType.easeOutQuint);
        // The cue button uses the pause button's position mirrored on x.
        Vector3 cuesBtnPos = new Vector3(-topRightElementIn_V3.x, topRightElementIn_V3.y, topRightElementIn_V3.z);
        LeanTween.move(comeEl_cuesBtn.GetComponent<RectTransform>(), cuesBtnPos, 0.35f).setDelay(delay+0.25f).setEase(LeanTweenType.easeOutQuint);
        LeanTween.move(inGameUI_TopBar.GetComponent<RectTransform>(), inGame_TopBarInV3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear).setOnStart(() =>
        {
            comEl_pauseBtn.SetActive(true);
            comeEl_cuesBtn.SetActive(true);
            inGameUI_TopBar.SetActive(true);
            inGameUI_TopBarLeftSide.SetActive(true);
            inGameUI_TopBarRightSide.SetActive(true);
            inGameUI_LeftBar.SetActive(true);
            inGameUI_RightBar.SetActive(true);
        });
        LeanTween.move(inGameUI_TopBarLeftSide.GetComponent<RectTransform>(), inGame_TopBarSidesInV3, 0.25f).setDelay(delay + 0.35f).setEase(LeanTweenType.linear);
        Vector3 topBarRightSidePos = new Vector3(-inGame_TopBarSidesInV3.x, inGame_TopBarSidesInV3.y, inGame_TopBarSidesInV3.z);
        LeanTween.move(inGameUI_TopBarRightSide.GetComponent<RectTransform>(), topBarRightSidePos, 0.25f).setDelay(delay + 0.35f).setEase(LeanTweenType.linear);
        LeanTween.move(inGameUI_LeftBar.GetComponent<RectTransform>(), inGame_LeftBarInV3, 0.35f).setDelay(delay +0.25f).setEase(LeanTweenType.linear);
        LeanTween.move(inGameUI_RightBar.GetComponent<RectTransform>(), ingGame_RightBarInV3, 0.35f).setDelay(delay+0.25f).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Slides the match bars and buttons out; all of them are deactivated when the pause button's
    /// tween completes.
    /// </summary>
    public void GameUIOut(float delay)
    {
        LeanTween.move(comEl_pauseBtn.GetComponent<RectTransform>(), toprRightElementOut_V3, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint).setOnComplete( () =>
        {
            comEl_pauseBtn.SetActive(false);
            comeEl_cuesBtn.SetActive(false);
            inGameUI_TopBar.SetActive(false);
            inGameUI_TopBarLeftSide.SetActive(false);
            inGameUI_TopBarRightSide.SetActive(false);
            inGameUI_LeftBar.SetActive(false);
            inGameUI_RightBar.SetActive(false);
        });
        Vector3 cuesBtnPos = new Vector3(-toprRightElementOut_V3.x, toprRightElementOut_V3.y, toprRightElementOut_V3.z);
        LeanTween.move(comeEl_cuesBtn.GetComponent<RectTransform>(), cuesBtnPos, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutQuint);
        LeanTween.move(inGameUI_TopBar.GetComponent<RectTransform>(), inGame_TopBarOutV3, 0.35f).setDelay(delay + 0.3f).setEase(LeanTweenType.linear);
        LeanTween.move(inGameUI_TopBarLeftSide.GetComponent<RectTransform>(), inGame_TopBarSidesOutV3, 0.25f).setDelay(delay).setEase(LeanTweenType.linear);
        Vector3 topBarRightSidePos = new Vector3(-inGame_TopBarSidesOutV3.x, inGame_TopBarSidesOutV3.y, inGame_TopBarSidesOutV3.z);
        LeanTween.move(inGameUI_TopBarRightSide.GetComponent<RectTransform>(), topBarRightSidePos, 0.25f).setDelay(delay).setEase(LeanTweenType.linear);
        LeanTween.move(inGameUI_LeftBar.GetComponent<RectTransform>(), inGame_LeftBarOutV3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear);
        LeanTween.move(inGameUI_RightBar.GetComponent<RectTransform>(), inGame_RightBarOutV3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Adds 0.25 s to the given delay, so callers pass `delay - 0.25` to start together with other
    /// tweens.
    /// </summary>
    public void MoneyBarIn(float delay)
    {
        LeanTween.move(comEl_moneyBar.GetComponent<RectTransform>(), coinBarIn_V3, 0.35f).setDelay(delay+0.25f).setEase(LeanTweenType.linear).setOnStart(() =>
        {
            comEl_moneyBar.SetActive(true);
        });
    }

    public void MoneyBarOut(float delay)
    {
        LeanTween.move(comEl_moneyBar.GetComponent<RectTransform>(), coinBarOut_V3, 0.35f).setDelay(delay+0.25f).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            comEl_moneyBar.SetActive(false);
        });
    }

    /// <summary>
    /// Slides the table to the origin; once there, the match begins after a 2 s wait and
    /// `currentScreen` becomes `IN_GAME`.
    /// </summary>
    public void GameIn(float delay)
    {
        LeanTween.move(game, Vector3.zero, 0.35f).setDelay(delay).setEase(LeanTweenType.linear).setOnStart(() =>
        {
            game.SetActive(true);
        }).setOnComplete(() =>
        {
            StartCoroutine(WaitForGameStart(2f));
            currentScreen = IN_GAME;
        });
    }

    /// <summary>
    /// When the tween starts, the match is marked not started and the aiming lines and cue are
    /// hidden, so they stop updating while the table slides away.
    /// </summary>
    public void GameOut(float delay)
    {
        LeanTween.move(game, game_OutV3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear).setOnStart(() =>
        {
            //command to stop lines movemnet
            gameController.isGameStarted = false;
            cueBallController.TurnOnLineRenderers(false);
            cueBallController.cue.gameObject.SetActive(false);
        }).setOnComplete(() =>
        {
            game.SetActive(false);
        });
    }

    /// <summary>
    /// Stores `gameWon` for `ResultWindowOut` and `ResultWindowContinueButtonClick`, pops the
    /// matching window and dims the match behind it to half alpha.
    /// </summary>
    public void ResultWindowIn(float delay, bool gameWon)
    {
        currentScreen = RESULT_WINDOW;
        this.gameWon = gameWon;
        if (gameWon)
        {
            LeanTween.scale(winWindow, Vector3.one, 0.3f).setDelay(delay).setEase(LeanTweenType.easeOutBack);
        }
        else
        {
            LeanTween.scale(lostWindow, Vector3.one, 0.3f).setDelay(delay).setEase(LeanTweenType.easeOutBack);
        }

        Color color = inGameUI_PauseFader.color;
        LeanTween.value(0f, 0.5f, 0.3f).setOnUpdate((float a) =>
        {
            color.a = a;
            inGameUI_PauseFader.color = color;
        }).setOnStart(() =>
        {
            if (gameWon)
            {
                winWindow.SetActive(true);
            }
            else
            {
                lostWindow.SetActive(true);
            }   
            inGameUI_PauseFader.gameObject.SetActive(true);
        }).setDelay(delay);
    }

    public void ResultWindowOut(float delay, bool gameWon)
    {
        this.gameWon = gameWon;
        if (gameWon)
        {
            LeanTween.scale(winWindow, Vector3.zero, 0.3f).setDelay(delay).setEase(LeanTweenType.linear);
        }
        else
        {
            LeanTween.scale(lostWindow, Vector3.zero, 0.3f).setDelay(delay).setEase(LeanTweenType.linear);
        }

        Color color = inGameUI_PauseFader.color;
        LeanTween.value(0.5f, 0f, 0.3f).setOnUpdate((float a) =>
        {
            color.a = a;
            inGameUI_PauseFader.color = color;           
        }).setOnComplete(() =>
        {
            if (gameWon)
            {
                winWindow.SetActive(false);
            }
            else
            {
                lostWindow.SetActive(false);
            }
            inGameUI_PauseFader.gameObject.SetActive(false);
        }).setDelay(delay);
    }

    /// <summary>
    /// Freezes time at once and again when the fade starts, pauses the turn timer, and shows the
    /// cue shop with the money bar over the match.
    /// </summary>
    public void ShowCueWindowFromGame(float delay)
	{
        currentScreen = CUE_SHOP_INGAME;
        Time.timeScale = 0f;
        MoneyBarIn(delay - 0.25f);
        CueWindowIn(delay);
        Color color = inGameUI_PauseFader.color;
        LeanTween.value(0f, 0.5f, 0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            inGameUI_PauseFader.color = color;
        }).setOnStart(() =>
        {
            Time.timeScale = 0f;
            PauseTimer();
            inGameUI_PauseFader.gameObject.SetActive(true);
        }).setDelay(delay);
    }

    /// <summary>
    /// Time scale 1 and the turn timer return only when the fade-out completes.
    /// </summary>
    public void HideCueWindowFromGame(float delay)
    {
        currentScreen = IN_GAME;
        MoneyBarOut(delay - 0.25f);
        CueWindowOut(delay);
        Color color = inGameUI_PauseFader.color;
        LeanTween.value(0.5f, 0f, 0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            inGameUI_PauseFader.color = color;
        }).setOnComplete(() =>
        {       
            inGameUI_PauseFader.gameObject.SetActive(false);
            Time.timeScale = 1f;
            ContinueTimer();
        }).setDelay(delay);
    }

    /// <summary>
    /// Slides the message in, holds it for 0.9 s, then fades it over 0.4 s. Position and alpha are
    /// reset at the end so the next call starts from the same state.
    /// </summary>
    public void ShowInfoWindow(string infoWindowText, float delay)
    {
        infoWindow_Text.text = infoWindowText;
        LeanTween.move(infoWindow_Window.GetComponent<RectTransform>(), infoWindow_InV3, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutBack).setOnStart(() =>
        {
            infoWindow_Window.SetActive(true);
        }).setOnComplete(() =>
        {
            LeanTween.value(1f, 0f, 0.4f).setOnUpdate((float a) =>
            {
                infoWindow_CanvasGroup.alpha = a;
            }).setDelay(0.9f).setOnComplete(() =>
            {
                infoWindow_Window.GetComponent<RectTransform>().anchoredPosition = infoWindow_OutV3;
                infoWindow_CanvasGroup.alpha = 1f;
                infoWindow_Window.SetActive(false);
            });
        });
    }

	/// <summary>
	/// `currentScreen` changes at once, but time freezes and the turn timer pauses only when the
	/// fade starts, after `delay`.
	/// </summary>
	public void ShowPauseWindow(float delay)
	{
        currentScreen = PAUSE_WINDOW;
        LeanTween.move(pauseWindow_Window.GetComponent<RectTransform>(), pauseWindow_InV3, 0.35f).setDelay(delay).setEase(LeanTweenType.easeOutBack);
        Color color = inGameUI_PauseFader.color;
        LeanTween.value(0f, 0.5f, 0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            inGameUI_PauseFader.color = color;
        }).setOnStart(() =>
        {
            Time.timeScale = 0f;
            PauseTimer();
            inGameUI_PauseFader.gameObject.SetActive(true);
            pauseWindow_Window.SetActive(true);
        }).setDelay(delay);
    }

    /// <summary>
    /// The match resumes, with time scale 1 and the turn timer continuing, only when the fade-out
    /// completes.
    /// </summary>
    public void HidePauseWindow(float delay)
    {
        currentScreen = IN_GAME;
        LeanTween.move(pauseWindow_Window.GetComponent<RectTransform>(), pauseWindow_OutV3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear);
        Color color = inGameUI_PauseFader.color;
        LeanTween.value(0.5f, 0f, 0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            inGameUI_PauseFader.color = color;
        }).setOnComplete(() =>
        {
            inGameUI_PauseFader.gameObject.SetActive(false);
            pauseWindow_Window.SetActive(false);
            Time.timeScale = 1f;
            ContinueTimer();
        }).setDelay(delay);
    }

    /// <summary>
    /// Leaves a match: the pause window closes, the match bars go at 0.3 s, the table at 0.6 s and
    /// the menu returns at 0.9 s. The running turn timer is cancelled so its timeout cannot record
    /// a foul after the match is gone.
    /// </summary>
    public void BackToMenuAnimation(float delay)
	{
        LeanTween.move(pauseWindow_Window.GetComponent<RectTransform>(), pauseWindow_OutV3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear);
        Color color = inGameUI_PauseFader.color;
        LeanTween.value(0.5f, 0f, 0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            inGameUI_PauseFader.color = color;
        }).setOnComplete(() =>
        {
            inGameUI_PauseFader.gameObject.SetActive(false);
            pauseWindow_Window.SetActive(false);
            Time.timeScale = 1f;
        }).setDelay(delay);
        GameUIOut(0.3f);
        GameOut(0.6f);
        MainMenuIn(0.9f);
        if (leftTimerStarted)
        {
            StopLeftTimer();
        }
        else if (rightTimerStarted)
        {
            StopRightTimer();
        }        
        currentScreen = MAIN_MENU;
    }

    /// <summary>
    /// The wheel is set up when the window starts moving in.
    /// </summary>
    public void ShowLuckyWheel(float delay)
	{
        LeanTween.move(luckyWheel_Window.GetComponent<RectTransform>(), luckyWheel_InV3, 0.25f).setDelay(delay).setEase(LeanTweenType.linear).setOnStart(() =>
        {
            luckyWheel_Window.SetActive(true);
            luckyWheelController.SetupWheel();
        });
    }

    public void HideLuckyWheel(float delay)
	{
        if (luckyWheelController.rotationStatus == LuckyWheelController.ROT_STARTED) //prevent wheel closing while rot started
        {
            return;
        }
        LeanTween.move(luckyWheel_Window.GetComponent<RectTransform>(), luckyWheel_OutV3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            // The wheel is reset before the window deactivates; `ShowLuckyWheel` sets it up again
            // on opening.
            luckyWheelController.SetupWheel();
            luckyWheel_Window.SetActive(false);
        });
    }

    /// <summary>
    /// The calling screen picks the holder and decides whether closing returns to the pause window
    /// or the menu; from any other screen `currentScreen` is kept. `SetSettingsWindow` runs when
    /// the fade starts, to sync the icons.
    /// </summary>
    public void ShowSettingsWindow(float delay)
    {
        if (currentScreen == PAUSE_WINDOW)
        {
            currentScreen = SETTINGS_WINDOW_INGAME;
			settingsWin_HOLDER1.SetActive(false);
			settingsWin_HOLDER0.SetActive(true);
		}
        else if (currentScreen == MAIN_MENU)
        {
            currentScreen = SETTINGS_WINDOW;
			settingsWin_HOLDER0.SetActive(false);
			settingsWin_HOLDER1.SetActive(true);
		}
  

        Color color = settingsWin_fader.color;
        LeanTween.value(0.0f, 0.5f, 0.25f).setOnUpdate((float a) =>
        {
            color.a = a;
            settingsWin_fader.color = color;
        }).setOnStart(() =>
        {
            settingsWin_fader.gameObject.SetActive(true);
            SetSettingsWindow();
            settingsWin_Window.SetActive(true);
        }).setDelay(delay);
        LeanTween.move(settingsWin_Window.GetComponent<RectTransform>(), settingsWindow_InV3, 0.25f).setDelay(delay).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Returns `currentScreen` to the screen that opened the window, then slides it out and fades
    /// the backdrop.
    /// </summary>
    public void HideSettingsWindow(float delay)
    {
        if (currentScreen == SETTINGS_WINDOW_INGAME)
        {
            currentScreen = PAUSE_WINDOW;
        }
        else if(currentScreen == SETTINGS_WINDOW)
        {
            currentScreen = MAIN_MENU;
        }
        LeanTween.move(settingsWin_Window.GetComponent<RectTransform>(), settingsWindow_OutV3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear);
        Color color = settingsWin_fader.color;
        LeanTween.value(0.5f, 0f, 0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            settingsWin_fader.color = color;
        }).setOnComplete(() =>
        {
            settingsWin_fader.gameObject.SetActive(false);
            settingsWin_Window.SetActive(false);
        }).setDelay(delay);
        
    }

    /// <summary>
    /// Toggles music. Turning it off fades the volume to 0 over 0.5 s and then stops playback;
    /// turning it on starts playback when the tween starts and fades the volume up to 1. Only the
    /// off marker of the open settings context is updated.
    /// </summary>
    public void MusicButtonPressed()
    {
        if (GameProperties.isMusicEnabled)
        {
            GameProperties.SetMusic(false);

            LeanTween.value( gameController.soundManager.musicSource.volume, 0, 0.5f).setOnUpdate((float volume) => {
                gameController.soundManager.musicSource.volume = volume;
            }).setOnComplete( () => {
                gameController.soundManager.StopBackgroundMusic();
			});

			if(currentScreen == SETTINGS_WINDOW)
			{
				settingsWin_musicOffGO.SetActive(true);
			}
			else if(currentScreen == SETTINGS_WINDOW_INGAME)
			{
				settingsWin_musicOffGOPause.SetActive(true);
			}

        }
		else
		{
            GameProperties.SetMusic(true);

            LeanTween.value(gameController.soundManager.musicSource.volume, 1f, 0.5f).setOnUpdate((float volume) => {
                gameController.soundManager.musicSource.volume = volume;
            }).setOnStart(() => {
                gameController.soundManager.PlayBackgroundMusic();
            });

			if (currentScreen == SETTINGS_WINDOW)
			{
				settingsWin_musicOffGO.SetActive(false);
			}
			else if (currentScreen == SETTINGS_WINDOW_INGAME)
			{
				settingsWin_musicOffGOPause.SetActive(false);
			}
		}
    }

    /// <summary>
    /// Toggles sound effects and shows or hides the off marker of the open settings context.
    /// </summary>
    public void SoundButtonPressed()
    {
		if (GameProperties.isSoundEnabled)
		{
            GameProperties.SetSound(false);

			if (currentScreen == SETTINGS_WINDOW)
			{
				settingsWin_soundOffGO.SetActive(true);
			}
			else if (currentScreen == SETTINGS_WINDOW_INGAME)
			{
				settingsWin_soundOffGOPause.SetActive(true);
			}
		}
		else
		{
            GameProperties.SetSound(true);

			if (currentScreen == SETTINGS_WINDOW)
			{
				settingsWin_soundOffGO.SetActive(false);
			}
			else if (currentScreen == SETTINGS_WINDOW_INGAME)
			{
				settingsWin_soundOffGOPause.SetActive(false);
			}
		}
    }

    /// <summary>
    /// Syncs both the menu and pause copies of the music and sound markers to the saved settings,
    /// and the language icon of the open context.
    /// </summary>
    public void SetSettingsWindow()
    {
        SetLanguageIcon();
        if (GameProperties.isMusicEnabled)
        {
            settingsWin_musicOffGO.SetActive(false);
            settingsWin_musicOffGOPause.SetActive(false);
        }
        else
        {
            settingsWin_musicOffGO.SetActive(true);
            settingsWin_musicOffGOPause.SetActive(true);
        }
        if (GameProperties.isSoundEnabled)
        {
            settingsWin_soundOffGO.SetActive(false);
            settingsWin_soundOffGOPause.SetActive(false);
        }
        else
        {
            settingsWin_soundOffGO.SetActive(true);
            settingsWin_soundOffGOPause.SetActive(true);
        }
    }

    /// <summary>
    /// After the wait, the side to move gets its turn timer. For the human, the ghost ball is cast
    /// from `Vector2.zero` and the aiming lines turn on first. `isGameStarted` is set last, and
    /// `SetCueSprite` checks it.
    /// </summary>
    IEnumerator WaitForGameStart(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (gameController.actualPlayer == Utils.PLAYER_HUMAN)
        {
            cueBallController.RayCastGhostBall(Vector2.zero);
        }
        if (gameController.actualPlayer == Utils.PLAYER_HUMAN)
        {
            cueBallController.TurnOnLineRenderers(true);
            StartLeftTimer();
        }
        else
        {
            StartRightTimer();
        }
        gameController.isGameStarted = true;
    }

    /// <summary>
    /// Pauses the tween of the side flagged as running; the right side is checked first.
    /// </summary>
    void PauseTimer()
    {
        if (rightTimerStarted)
        {
            LeanTween.pause(rightTimerBar.gameObject);
        }
        else if (leftTimerStarted)
        {
            LeanTween.pause(leftTimerBar.gameObject);
        }
    }
    /// <summary>
    /// Resumes the tween paused by `PauseTimer`, using the same right-first order.
    /// </summary>
    public void ContinueTimer()
	{
        if (rightTimerStarted)
        {
            LeanTween.resume(rightTimerBar.gameObject);
        }
        else if (leftTimerStarted)
        {
            LeanTween.resume(leftTimerBar.gameObject);
        }
    }

    /// <summary>
    /// Styles the table for a tournament by casino index: the cushion sprite on each cushion
    /// renderer, the felt colour and the logo.
    /// </summary>
    public void SetTable(int casinoIdx)
	{
        for(int i = 0; i < tableCushionSR.Length; i++)
		{
            tableCushionSR[i].sprite = tableCushions[casinoIdx];
        }
        tableSpriteSR.color = tableColors[casinoIdx];
        tableLogoSR.sprite = tableLogos[casinoIdx];
    }
	
	public void SetLanguageIconByIdx(int index)
	{
        settingsWin_languageIcon.sprite = languages[index];
        settingsWin_languageIconPause.sprite = languages[index];
    }

    /// <summary>
    /// Updates only the icon of the open settings context; from other screens nothing changes.
    /// </summary>
    private void SetLanguageIcon()
    {
        if(currentScreen == SETTINGS_WINDOW)
		{
            settingsWin_languageIcon.sprite = languages[GameProperties.languageIdx];
        }
        else if (currentScreen == SETTINGS_WINDOW_INGAME)
        {
            settingsWin_languageIconPause.sprite = languages[GameProperties.languageIdx];
        }
    }

    /// <summary>
    /// Cycles six languages, 0 to 5, with 5 wrapping to 0. The choice is saved, texts are reloaded
    /// and the icon is updated.
    /// </summary>
    public void ScrollLanguageRight()
    {
        if (GameProperties.languageIdx < 5)
        {
            GameProperties.languageIdx++;
        }
        else
        {
            GameProperties.languageIdx = 0;
        }
        GameProperties.SaveLanguageIdx();
        textManager.ChangeLanguage(GameProperties.languageIdx);
        SetLanguageIcon();
    }

    /// <summary>
    /// Moves left through the same six languages, with 0 wrapping to 5.
    /// </summary>
    public void ScrollLanguageLeft()
    {
        if (GameProperties.languageIdx > 0)
        {
            GameProperties.languageIdx--;
        }
        else
        {
            GameProperties.languageIdx = 5;
        }
        GameProperties.SaveLanguageIdx();
        textManager.ChangeLanguage(GameProperties.languageIdx);
        SetLanguageIcon();
    }

    public void TrophyWIndowButtonPressed()
    {
        MainMenuOut(0f);
        ShowTrophyWindow(0.25f);
        currentScreen = TROPHY_WINDOW;
    }

    public void CloseTrophyWindow()
    {
        HideTrophyWindow(0);
        MainMenuIn(0.35f);
        currentScreen = MAIN_MENU;
    }

    public void ShowTrophyWindow(float delay)
    {
        LeanTween.move(trophyWindow_Window.GetComponent<RectTransform>(), trophyWindow_InV3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear).setOnStart(() =>
        {
            SetUpTrophyWindow();
            trophyWindow_Window.SetActive(true);
        });
    }

    public void HideTrophyWindow(float delay)
    {
        LeanTween.move(trophyWindow_Window.GetComponent<RectTransform>(), trophyWindow_OutV3, 0.35f).setDelay(delay).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            trophyWindow_Window.SetActive(false);
        });
    }

    /// <summary>
    /// Ring progress is 1vs1 wins over the wins needed, so 3 of 10 fills 0.3. Trophies of won
    /// tournaments get full alpha; the others get alpha 100 of 255.
    /// </summary>
    public void SetUpTrophyWindow()
    {
        Color wonColor = new Color32(255, 255, 255, 255);
        Color notWonColor = new Color32(255, 255, 255, 100);
        //rings
        for(int i = 0; i < trophyWindow_Rings.Length; i++)
        {
            float percenetage = (float)GameProperties.wins1vs1[i]/(float)GameProperties.winsToTrophy1vs1[i];
            trophyWindow_Rings[i].fillAmount = percenetage;
            trophyWindow_RingNames[i].text = GameProperties.ringNames[i];
        }
        //trophies
        for(int i = 0; i < trophyWindow_Trophies.Length; i++)
        {
            if(GameProperties.tournamentWon[i] == 1)
			{
                trophyWindow_Trophies[i].color = wonColor;
			}
			else
			{
                trophyWindow_Trophies[i].color = notWonColor;
			}
            trophyWindow_TrophyNames[i].text = GameProperties.tournamentCityNames[i];
        }
        //stats
        trophyWindow_GamesWonValue.text = GameProperties.statistics[0].ToString();
        // `statistics[1]` is the divisor; when it is 0 the percentage stays 0 instead of dividing
        // by zero. 12 of 30 shows "40.00%", since the "F" format gives two decimals.
        float winPercentageFloat = 0;
        if(GameProperties.statistics[1] != 0)
		{
            winPercentageFloat =(float)GameProperties.statistics[0] / (float)GameProperties.statistics[1];
		}
        winPercentageFloat *= 100f;
        trophyWindow_WinPercentageValue.text = winPercentageFloat.ToString("F") + "%";
        trophyWindow_WinStreakValue.text = GameProperties.statistics[2].ToString();
        trophyWindow_TotalWinningsValue.text = GameProperties.statistics[3].ToString();
        trophyWindow_BallsPottedValue.text = GameProperties.statistics[4].ToString();
    }

    public void HideBackgroundSplash(float delay)
    {
        Color color = main_bgSplash.color;
        LeanTween.value(1f, 0f, 0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            main_bgSplash.color = color;
        }).setDelay(delay).setOnComplete(() =>
        {
            main_bgSplash.gameObject.SetActive(false);
        });
    }

    public void ShowBackgroundSplash(float delay)
    {
        Color color = main_bgSplash.color;
        LeanTween.value(0f, 1f, 0.35f).setOnUpdate((float a) =>
        {
            color.a = a;
            main_bgSplash.color = color;
        }).setDelay(delay).setOnStart(() =>
        {
            main_bgSplash.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Fades the shared backdrop from 0 up to `fade`. The instruction, about and quit windows use
    /// 0.3; the reward window uses 0.55.
    /// </summary>
    public void ShowAboutInstructionFader(float delay, float fade)
    {
        Color color = instAboutFader.color;
        LeanTween.value(0f, fade, 0.3f).setOnUpdate((float a) =>
        {
            color.a = a;
            instAboutFader.color = color;
        }).setDelay(delay).setOnStart(() =>
        {
            instAboutFader.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Marks which settings context opened the instructions, so closing returns there.
    /// </summary>
    public void ShowIntructionWindow(float delay)
    {
        if (currentScreen == SETTINGS_WINDOW)
        {
            currentScreen = INSTRUCTION_WINDOW;
        }
        else if (currentScreen == SETTINGS_WINDOW_INGAME)
        {
            currentScreen = INSTRUCTION_WINDOW_INGAME;
        }
        LeanTween.move(instrWindow_Window.GetComponent<RectTransform>(), Vector2.zero, 0.3f).setDelay(delay).setEase(LeanTweenType.linear).setOnStart(() =>
        {
            instrWindow_Window.SetActive(true);
        });
        ShowAboutInstructionFader(0f, 0.3f);
    }

    public void HideIntructionWindow(float delay)
    {
        if (currentScreen == INSTRUCTION_WINDOW)
        {
            currentScreen = SETTINGS_WINDOW;
        }
        else if (currentScreen == INSTRUCTION_WINDOW_INGAME)
        {
            currentScreen = SETTINGS_WINDOW_INGAME;
        }
        // `pauseWindow_OutV3` also serves as the off-screen position for the instruction, about,
        // quit, reward and avatar windows.
        LeanTween.move(instrWindow_Window.GetComponent<RectTransform>(), pauseWindow_OutV3, 0.3f).setDelay(delay).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            instrWindow_Window.SetActive(false);
        });
        HideAboutInstructionFader(0f, 0.3f);
    }

    public void HideAboutInstructionFader(float delay, float fade)
    {
        Color color = instAboutFader.color;
        LeanTween.value(fade, 0f, 0.3f).setOnUpdate((float a) =>
        {
            color.a = a;
            instAboutFader.color = color;
        }).setDelay(delay).setOnComplete(() =>
        {
            instAboutFader.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// From the pause window the text warns that the match will be lost and the button reads quit;
    /// from settings it asks for confirmation. `QuitGame` later reads the id set here.
    /// </summary>
    public void ShowQuitWindow(float delay)
    {
        if (currentScreen == PAUSE_WINDOW)
        {
            currentScreen = QUIT_WINDOW_PAUSE;
            quitWindow_Text.text = textManager.GetText(LString.AREYOUSURELOST);
            quitWindow_ButtonText.text = textManager.GetText(LString.QUIT);
        }
        else if (currentScreen == SETTINGS_WINDOW)
        {
            currentScreen = QUIT_WINDOW;
            quitWindow_Text.text = textManager.GetText(LString.AREYOUSURE);
            quitWindow_ButtonText.text = textManager.GetText(LString.YES);
        }
        else if (currentScreen == SETTINGS_WINDOW_INGAME)
        {
            currentScreen = QUIT_WINDOW_INGAME;
            quitWindow_Text.text = textManager.GetText(LString.AREYOUSURE);
            quitWindow_ButtonText.text = textManager.GetText(LString.YES);
        }
        LeanTween.move(quitWindow_Window.GetComponent<RectTransform>(), Vector2.zero, 0.3f).setDelay(delay).setEase(LeanTweenType.linear).setOnStart(() =>
        {
            quitWindow_Window.SetActive(true);
        });
        ShowAboutInstructionFader(0f, 0.3f);
    }

    /// <summary>
    /// Returns `currentScreen` to the screen that opened the quit window before sliding it out.
    /// </summary>
    public void HideQuitWindow(float delay)
    {
        if (currentScreen == QUIT_WINDOW_PAUSE)
        {
            currentScreen = PAUSE_WINDOW;
        }
        else if (currentScreen == QUIT_WINDOW)
        {
            currentScreen = SETTINGS_WINDOW;
        }
        else if (currentScreen == QUIT_WINDOW_INGAME)
        {
            currentScreen = SETTINGS_WINDOW_INGAME;
        }
        LeanTween.move(quitWindow_Window.GetComponent<RectTransform>(), pauseWindow_OutV3, 0.3f).setDelay(delay).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            quitWindow_Window.SetActive(false);
        });
        HideAboutInstructionFader(0f, 0.3f);
    }

    /// <summary>
    /// Product name and version are read from the build settings through `Application` when the
    /// window starts moving in.
    /// </summary>
    public void ShowAboutWindow(float delay)
    {
        if (currentScreen == SETTINGS_WINDOW)
        {
            currentScreen = ABOUT_WINDOW;
        }
        else if (currentScreen == SETTINGS_WINDOW_INGAME)
        {
            currentScreen = ABOUT_WINDOW_INGAME;
        }
        LeanTween.move(aboutWindow_Window.GetComponent<RectTransform>(), Vector2.zero, 0.3f).setDelay(delay).setEase(LeanTweenType.linear).setOnStart(() =>
        {
            aboutWindow_GameNameText.text = Application.productName;
            aboutWindow_GameVersionText.text = Application.version;
            aboutWindow_Window.SetActive(true);
        });
        ShowAboutInstructionFader(0f, 0.3f);
    }

    public void HideAboutWindow(float delay)
    {
        if (currentScreen == ABOUT_WINDOW)
        {
            currentScreen = SETTINGS_WINDOW;
        }
        else if (currentScreen == ABOUT_WINDOW_INGAME)
        {
            currentScreen = SETTINGS_WINDOW_INGAME;
        }
        LeanTween.move(aboutWindow_Window.GetComponent<RectTransform>(), pauseWindow_OutV3, 0.3f).setDelay(delay).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            aboutWindow_Window.SetActive(false);
        });
        HideAboutInstructionFader(0f, 0.3f);
    }

    public void SetUpRewardWindow()
    {
        rewardWind_RewardText.text = GameProperties.rewardValue.ToString();
    }

    public void HideRewardWindow(float delay)
    {
        HideAboutInstructionFader(0f, 0.55f);
        LeanTween.move(rewardWindow_Window.GetComponent<RectTransform>(), pauseWindow_OutV3, 0.3f).setDelay(delay).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            rewardWindow_Window.SetActive(false);
        });


    }

    /// <summary>
    /// The reward text is filled when the tween starts, so it shows the current `rewardValue`.
    /// </summary>
    public void ShowRewardWindow(float delay)
    {
        LeanTween.move(rewardWindow_Window.GetComponent<RectTransform>(), Vector2.zero, 0.3f).setDelay(delay).setEase(LeanTweenType.easeInElastic).setOnStart(() =>
        {
            SetUpRewardWindow();
            rewardWindow_Window.SetActive(true);
        });
        ShowAboutInstructionFader(0f, 0.55f);
    }

    /// <summary>
    /// Splash sequence: the logo fades in after 1 s over 0.6 s, grows to 1.2 from 1.6 s, fades out
    /// from 5 s over 0.4 s, and then the menu starts.
    /// </summary>
    private void DallefenLogoIn()
    {
        Color color = dallefenLogoImg.color;
        LeanTween.value(0f, 1f, 0.6f).setOnUpdate((float a) =>
        {
            color.a = a;
            dallefenLogoImg.color = color;
        }).setDelay(1f);
        LeanTween.scale(dallefenLogoImg.gameObject, Vector3.one * 1.2f, 1f).setDelay(1.6f);
        LeanTween.value(1f, 0f, 0.4f).setOnUpdate((float a) =>
        {
            color.a = a;
            dallefenLogoImg.color = color;
        }).setOnComplete(() =>
        {
            MainMenuFirstStart(0f);
            currentScreen = MAIN_MENU;
        }).setDelay(5f);
    }

    /// <summary>
    /// The label animates before the reward is added, since `UpdateMoneyBarText` counts from the
    /// stored balance.
    /// </summary>
    public void RewardButtonClick()
    {
        HideRewardWindow(0f);
        UpdateMoneyBarText(GameProperties.rewardValue);
        GameProperties.AddMoney(GameProperties.rewardValue);
    }

    /// <summary>
    /// Targets the next 12:00 local time. At 09:15 that is today, 2 h 45 min away; at 15:30 it is
    /// tomorrow, 20 h 30 min away. A previously scheduled id is cancelled, the new id saved, and
    /// the target stored under RewardDate for `OnApplicationFocus` to compare.
    /// </summary>
    private void SetRewardNotifikation()
    {
        // Parsing the formatted clock drops fractions of a second.
        DateTime DateNow = System.DateTime.ParseExact(System.DateTime.Now.ToString("MM/dd/yy HH:mm:ss", CultureInfo.InvariantCulture), "MM/dd/yy HH:mm:ss", CultureInfo.InvariantCulture);
        DateTime DateNext = new DateTime(DateNow.Year, DateNow.Month, DateNow.Day, 12, 0, 0);
        TimeSpan ts;
        if (DateNow <= DateNext)
        {
            ts = DateNext - DateNow;
        }
        else
        {
            DateNext = DateNext.AddDays(1);
            ts = DateNext - DateNow;
        }
        if(GameProperties.rewardNotificationID != 0)
		{
            NotificationManager.Cancel(GameProperties.rewardNotificationID);
        }       
        ScheduleCustom(ts);
        GameProperties.SaveRewardNotifID();
        print(System.DateTime.Now + ts);
        PlayerPrefs.SetString("RewardDate", DateNext.ToString("MM/dd/yy HH:mm:ss", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Counts down, once per second while the timer is visible, to four hours after the last spin.
    /// The remaining TimeSpan becomes a DateTime only for `HH:mm:ss` formatting: 1 h 2 min 3 s
    /// shows "01:02:03". At zero the timer hides and the button and alert appear, which ends the
    /// loop at its next check.
    /// </summary>
    private IEnumerator LuckyWheelTime()
    {
        DateTime dtNextSpin = DateTime.ParseExact(PlayerPrefs.GetString("LastDateSpin", "01/01/01 00:00:01"), "MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture).AddHours(4);
        DateTime dtNow = DateTime.Now;
        while (luckyWheel_TimerBg.activeInHierarchy)
        {
            var ts = dtNextSpin - dtNow;
            if (ts > TimeSpan.Zero)
            {
                var dt = new DateTime(ts.Ticks);
                luckyWheel_TimerText.text = dt.ToString("HH:mm:ss");
                dtNow = DateTime.Now;
            }
            else
            {
                luckyWheel_TimerBg.SetActive(false);
                luckyWheel_Alert.SetActive(true);
                luckyWheel_Button.SetActive(true);
            }
            yield return new WaitForSeconds(1f);
        }

    }

    /// <summary>
    /// Ping-pongs the trophy glow's alpha between 1 and 0.45 and its scale down to 0.85, both every
    /// 0.7 s on the glow's object. `StopShineAnimation` cancels these and restores full alpha and
    /// scale.
    /// </summary>
    private void StartShineAnimation()
	{
        isShineAnimationPlaying = true;
        Color color = trophyShine.color;
        LeanTween.value(trophyShine.gameObject, 1f, 0.45f, 0.7f).setRecursive(true).setLoopPingPong().setOnUpdate((float a) =>
        {
            color.a = a;
            trophyShine.color = color;
        });

        LeanTween.scale(trophyShine.gameObject, Vector3.one * 0.85f, 0.7f).setRecursive(true).setLoopPingPong();
    }

    private void StopShineAnimation()
	{
        LeanTween.cancel(trophyShine.gameObject);
        Color color = new Color32(255, 255, 255, 255);
        trophyShine.color = color;
        trophyShine.gameObject.transform.localScale = Vector3.one;
        isShineAnimationPlaying = false;
    }

    /// <summary>
    /// Opens with submit disabled until `ControlText` accepts the name; the preview shows the
    /// sprite at `selectedAvatarID`.
    /// </summary>
    public void AvatarSelectIn()
    {
        LeanTween.move(avSel_window.GetComponent<RectTransform>(), Vector2.zero, 0.3f).setEase(LeanTweenType.linear).setOnStart(() =>
        {
            avSel_submitBtnImg.sprite = grayDisabledButtonSprite;
            canSubmitAvatar = false;
            avSel_avatarImg.sprite = avatarSprites[selectedAvatarID];
            avSel_window.SetActive(true);
        });
    }

    public void AvatarSelectOut()
    {
        LeanTween.move(avSel_window.GetComponent<RectTransform>(), pauseWindow_OutV3, 0.3f).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            avSel_window.SetActive(false);
        });
    }

    /// <summary>
    /// Saves the name and avatar. The chosen sprite then moves into slot 10 (LAST_AVATAR_IDX)
    /// and the sprite from slot 10 into the chosen index; the bot rows read indices 10 -
    /// avatarCount up to 9. On the first run the menu intro starts from here.
    /// </summary>
    public void AvatarSubmitPressed()
    {
        if (!canSubmitAvatar)
        {
            return;
        }

        // The name is uppercased and trimmed before saving; `ControlText` has already limited it
        // to letters.
        string name = avSel_inputField.text;
        name = name.ToUpper();
        name = name.Trim();

        GameProperties.SavePlayerAvatarName(name);
        GameProperties.SavePlayerAvatarSpriteIdx(selectedAvatarID);

        // The avatar images are set before the swap, while the chosen index still holds the picked
        // sprite.
        tourWind_PlayerAvatar.sprite = avatarSprites[selectedAvatarID];
        ingGameUI_playerAvatar.sprite = avatarSprites[selectedAvatarID];

        Sprite tempSprite = avatarSprites[LAST_AVATAR_IDX];
        avatarSprites[LAST_AVATAR_IDX] = avatarSprites[selectedAvatarID];
        avatarSprites[selectedAvatarID] = tempSprite;

        AvatarSelectOut();
        MainMenuFirstStart(0.5f);

        // Same renaming of the odd indices as in Start, applied to the newly chosen index.
        if (selectedAvatarID == 1 ||
            selectedAvatarID == 3 ||
            selectedAvatarID == 5 ||
            selectedAvatarID == 7 ||
            selectedAvatarID == 9)
        {
            GameProperties.avatarNames[selectedAvatarID] = GameProperties.manName;
        }
    }

    /// <summary>
    /// Accepts only ASCII letters A to Z in either case, at least one: "Ann" enables submit, while
    /// "Ann B" or "Zoë" keep it gray.
    /// </summary>
    public void ControlText()
    {
        if (Regex.IsMatch(avSel_inputField.text, @"^[a-zA-Z]+$") && avSel_inputField.text != string.Empty)
        {
            avSel_submitBtnImg.sprite = greenActiveButtonSprite;
            canSubmitAvatar = true;
        }
        else
        {
            avSel_submitBtnImg.sprite = grayDisabledButtonSprite;
            canSubmitAvatar = false;
        }
    }

    /// <summary>
    /// The avatar choice wraps over 0 to 10 (LAST_AVATAR_IDX), so avatarSprites needs at least
    /// 11 entries.
    /// </summary>
    public void AvatarSelectLeft()
    {
        if (selectedAvatarID > 0)
        {
            selectedAvatarID--;
        }
        else
        {
            selectedAvatarID = LAST_AVATAR_IDX;
        }

        avSel_avatarImg.sprite = avatarSprites[selectedAvatarID];
    }

    /// <summary>
    /// Steps right through the avatars, wrapping from `LAST_AVATAR_IDX` back to 0.
    /// </summary>
    public void AvatarSelectRight()
    {
        if (selectedAvatarID < LAST_AVATAR_IDX)
        {
            selectedAvatarID++;
        }
        else
        {
            selectedAvatarID = 0;
        }
        avSel_avatarImg.sprite = avatarSprites[selectedAvatarID];
    }
}
