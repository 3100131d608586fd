/*
 * Fills the game's on-screen labels with localized, upper-cased text and switches the UI language
 * at runtime. Each public field is a label grouped by window through its Inspector header.
 * ChangeLanguage turns a numeric index into a language name, re-initialises LocalizationManager.i
 * with it, and then calls ReloadTexts. ReloadTexts writes the labels it assigns and overwrites the
 * shared GameProperties ring and cue name arrays. Because of this order, every lookup in the
 * reload uses the newly chosen language.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// ReloadTexts uses each label it assigns without a null check. A label left unassigned in the
/// Inspector makes the reload throw partway, and the labels after it keep their old text.
/// </summary>
public class TextManager : MonoBehaviour
{
    [Space(15)]
    [Header("In Game")]
    public TextMeshProUGUI game_prizeText;


    [Space(15)]
    [Header("Main Menu")]
    public TextMeshProUGUI mm_tournamentBtnText;
    public TextMeshProUGUI mm_1vs1BtnText;
    public TextMeshProUGUI mm_cuesBtnText;
    public TextMeshProUGUI mm_luckyWheelText;
    public TextMeshProUGUI mm_trophiesText;

    [Space(15)]
    [Header("Tournament Window")]
    public TextMeshProUGUI tw_headerText;
    public TextMeshProUGUI tw_nextRoundText;
    public TextMeshProUGUI tw_prizeText;
    public TextMeshProUGUI tw_lostGamesText;
    public TextMeshProUGUI tw_enterBtnText;
    public TextMeshProUGUI tw_youWinText;
    public TextMeshProUGUI tw_feeText;
    public TextMeshProUGUI tw_claimRewardText;
    public TextMeshProUGUI tw_claimBtnText;

    [Space(15)]
    [Header("Lucky Wheel")]
    public TextMeshProUGUI lw_headerText;
    public TextMeshProUGUI lw_spinBtnText;

    [Space(15)]
    [Header("Stats/Trophies Shop")]
    public TextMeshProUGUI cs_headerText;
    public TextMeshProUGUI cs_gamesWonText;
    public TextMeshProUGUI cs_winPercentageText;
    public TextMeshProUGUI cs_winStreakText;
    public TextMeshProUGUI cs_totalWinningsText;
    public TextMeshProUGUI cs_ballsPottedText;

    [Space(15)]
    [Header("Win Window")]
    public TextMeshProUGUI ww_headerText;
    public TextMeshProUGUI ww_youWinText;
    public TextMeshProUGUI ww_prizeText;
    public TextMeshProUGUI ww_continueBtnText;

    [Space(15)]
    [Header("Lost Window")]
    public TextMeshProUGUI lwd_headerText;
    public TextMeshProUGUI lwd_youLostText;
    public TextMeshProUGUI lwd_lostText;
    public TextMeshProUGUI lwd_continueBtnText;

    [Space(15)]
    [Header("Pause Window")]
    public TextMeshProUGUI pw_headerText;
    public TextMeshProUGUI pw_continueBtnText;
    public TextMeshProUGUI pw_settingsBtnText;
    public TextMeshProUGUI pw_menuBtnText;

    [Space(15)]
    [Header("Settings Window")]
    public TextMeshProUGUI sett_headerText;
    public TextMeshProUGUI sett_instructionsBtnText;
    public TextMeshProUGUI sett_aboutBtnText;
    public TextMeshProUGUI sett_quitBtnText;
    public TextMeshProUGUI sett_instructionsBtnPauseText;
    public TextMeshProUGUI sett_aboutBtnPauseText;

    [Space(15)]
    [Header("Instruction Window")]
    public TextMeshProUGUI ins_headerText;
    public TextMeshProUGUI ins_instructionText;

    [Space(15)]
    [Header("About Window")]
    public TextMeshProUGUI abt_headerText;

    [Space(15)]
    [Header("Reward Window")]
    public TextMeshProUGUI rew_claimBtnText;
    public TextMeshProUGUI rew_HeaderText;

    [Space(15)]
    [Header("Cue Shop Window")]
    public TextMeshProUGUI cueWd_headerText;

    [Space(15)]
    [Header("Avatar Select Window")]
    public TextMeshProUGUI avatarSel_selectAvatarText;
    public TextMeshProUGUI avatarSel_enterNameText;

    /// <summary>
    /// Passes the key to LocalizationManager.i and upper-cases the result with the current
    /// culture's rules, so every label shows capitals whatever casing the translation uses.
    /// </summary>
    public string GetText(string id)
    {
        return LocalizationManager.i.GetText(id).ToUpper();
    }

    /// <summary>
    /// Only indexes 0 through 5 read GameProperties.languages. Any other index, such as -1 or 7,
    /// falls back to "English" and does not throw.
    /// </summary>
    private string GetLanguageById(int id)
    {
        if(id>=0 && id <= 5)
        {
            return GameProperties.languages[id];
        }

        return "English";
    }

    /// <summary>
    /// Initialising before reloading is required. With the calls reversed, the labels would refill
    /// with the previous language's strings.
    /// </summary>
    public void ChangeLanguage(int id)
    {
        LocalizationManager.i.init(GetLanguageById(id));

        ReloadTexts();

    }

    /// <summary>
    /// Reads from whatever language LocalizationManager.i currently holds. Calling it again without
    /// a language change only rewrites the labels with the same strings.
    /// </summary>
    public void ReloadTexts()
    {
        game_prizeText.text = GetText(LString.PRIZE);

        // TOURNAMENT also supplies the tournament window header below, so one translation change
        // updates both labels.
        mm_tournamentBtnText.text = GetText(LString.TOURNAMENT);

        mm_1vs1BtnText.text = GetText(LString._1VS1);

        mm_cuesBtnText.text = GetText(LString.CUES);

        mm_luckyWheelText.text = GetText(LString.LUCKYWHEEL);

        mm_trophiesText.text = GetText(LString.TROPHIES);

        tw_headerText.text = GetText(LString.TOURNAMENT);

        tw_nextRoundText.text = GetText(LString.NEXTROUND);

        tw_prizeText.text = GetText(LString.GRANDPRIZE);

        tw_lostGamesText.text = GetText(LString.LOSTGAMES);

        tw_enterBtnText.text = GetText(LString.ENTER);

        tw_youWinText.text = GetText(LString.YOUWIN);

        tw_claimBtnText.text = GetText(LString.CLAIM);

        tw_feeText.text = GetText(LString.FEE);

        lw_headerText.text = GetText(LString.SPINANDWIN);

        lw_spinBtnText.text = GetText(LString.FREESPIN);

        cs_headerText.text = GetText(LString.TROPHIES);

        cs_gamesWonText.text = GetText(LString.GAMESWON);

        cs_winPercentageText.text = GetText(LString.WINPERCENTAGE);

        cs_winStreakText.text = GetText(LString.WINSTREAK);

        cs_totalWinningsText.text = GetText(LString.TOTALWINNINGS);

        cs_ballsPottedText.text = GetText(LString.BALLSPOTTED);



        // The win and lost windows share the RESULT header key and the CONTINUE button key.
        ww_headerText.text = GetText(LString.RESULT);

        ww_youWinText.text = GetText(LString.YOUWIN);

        ww_prizeText.text = GetText(LString.PRIZE);

        ww_continueBtnText.text = GetText(LString.CONTINUE);

        lwd_headerText.text = GetText(LString.RESULT);

        lwd_youLostText.text = GetText(LString.LOSTGAME);

        lwd_continueBtnText.text = GetText(LString.CONTINUE);



        pw_headerText.text = GetText(LString.PAUSE);

        pw_continueBtnText.text = GetText(LString.CONTINUE);

        pw_settingsBtnText.text = GetText(LString.SETTINGS);

        pw_menuBtnText.text = GetText(LString.MENU);




        sett_headerText.text = GetText(LString.SETTINGS);

        sett_instructionsBtnText.text = GetText(LString.INSTRUCTIONS);

        sett_aboutBtnText.text = GetText(LString.ABOUT);
        
        sett_quitBtnText.text = GetText(LString.QUIT);

        // The pause-menu copies of the About and Instructions buttons take the same keys as the
        // settings window buttons, so both menus stay in step.
        sett_aboutBtnPauseText.text = GetText(LString.ABOUT);
        
        sett_instructionsBtnPauseText.text = GetText(LString.INSTRUCTIONS);




        ins_headerText.text = GetText(LString.INSTRUCTIONS);

        ins_instructionText.text = GetText(LString.INSTUCTIONTEXT);

        abt_headerText.text = GetText(LString.ABOUT);

        rew_claimBtnText.text = GetText(LString.CLAIM);

        cueWd_headerText.text = GetText(LString.CUES);

        rew_HeaderText.text = GetText(LString.DAILYBONUS);

        avatarSel_selectAvatarText.text = GetText(LString.SELECTAVATAR);

        avatarSel_enterNameText.text = GetText(LString.ENTERNAME);

        ////gameproperties
        for(int j=0;j<GameProperties.ringNames.Length;j++)
        {
            // Keys are built from the array position, so index 0 reads "RING0" and index 3 reads
            // "RING3". The array length decides how many keys must exist in the localization data.
            string id = "RING" + j;
            // Overwrites the shared array in place, so any code that reads
            // GameProperties.ringNames after a reload sees the new language.
            GameProperties.ringNames[j] = GetText(id);
        }

        for(int j=0;j<GameProperties.cueNames.Length;j++)
        {
            // Follows the same pattern as the ring loop: cue index 2 looks up "CUE2" and replaces
            // GameProperties.cueNames[2] with its upper-cased translation.
            string id = "CUE" + j;
            GameProperties.cueNames[j] = GetText(id);
        }

    }
}
