/*
 * Drives the game through a World that takes typed commands (clicks, mouse events, keys, waits,
 * show and table dumps) and returns what they print, then asserts on that text and on the static
 * state of GameProperties, Scene and Game. Small helpers turn intentions into command arrays: Turn
 * and Shot build the aiming and power-bar drags, OneOnOne opens a match, and PotTheBlack stages a
 * one-shot win or loss. Each test builds its own World in a using block, some seeded with
 * PlayerPrefs text of key=value lines, and Restart starts the game again on the saved prefs.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;
using static GameProperties;

/// <summary>
/// One test per job of shared/JOBS.md, driven with the start's typed commands. A match is set up only
/// right after the click that racks it (who won the coin flip, where a ball lies, a player's group).
/// </summary>
public class JobTests
{
    /// <summary>
    /// Used throughout as the sign that a show dump was taken on the main menu.
    /// </summary>
    const string Menu = "mm_tournamentBtnText: TOURNAMENT";
    /// <summary>
    /// These shortcuts read Scene on every access, so after world.Restart they reach the new
    /// scene's objects rather than the old ones.
    /// </summary>
    static GameController Game => Scene.Game;
    static CueBallController Cue => Scene.Game.cueBallController;
    static Rigidbody2D CueBody => Scene.Table.cueRigidbody2D;

    /// <summary>Runs the commands ("UI M" clicks UIController's M; arrays are spread) and returns what they print.</summary>
    static string Do(World world, params object[] commands) => world.Run(commands.SelectMany(c => c as string[] ?? new[] { (string)c })
        .Select(c => c.StartsWith("UI ") ? "click UIController " + c.Substring(3) : c).ToArray());

    /// <summary>
    /// Asserts that each text occurs in the output and returns the output, so further checks such
    /// as Assert.DoesNotContain can run on the same dump.
    /// </summary>
    static string Shows(string output, params string[] texts)
    {
        foreach (string text in texts) Assert.Contains(text, output);
        return output;
    }

    /// <summary>
    /// Number 0 is the cue ball; 1 to 15 index balls[number - 1], so the black, 8, is balls[7].
    /// </summary>
    static Transform Ball(int number) => (number == 0 ? Scene.Table.cueBall : Scene.Table.balls[number - 1]).transform;

    /// <summary>
    /// Sets the local x and y and keeps the ball's current z; Place(8, 0, 2) puts the black at
    /// local (0, 2).
    /// </summary>
    static void Place(int number, float x, float y) => Ball(number).localPosition = new Vector3(x, y, Ball(number).localPosition.z);

    /// <summary>The human won the coin flip and breaks.</summary>
    static void HumanBreaks() => Game.actualPlayer = Game.playerBeforeShot = Utils.PLAYER_HUMAN;

    /// <summary>Drags on the table from beside the cue ball round by DEGREES anticlockwise.</summary>
    static string[] Turn(float degrees)
    {
        // The target lies one unit from the cue ball's centre at the given angle: Turn(90) gives c
        // + (0, 1), straight up. The press starts at c + (1, 0), the angle-0 point, so the drag
        // sweeps from there to the target.
        Vector2 c = Ball(0).position, to = c + (Vector2)(Quaternion.Euler(0, 0, degrees) * Vector3.right);
        // FormattableString.Invariant writes the coordinates with a dot as decimal separator under
        // any culture.
        return new[] { FormattableString.Invariant($"mouse down aimArea {c.x + 1} {c.y}"), FormattableString.Invariant($"mouse drag aimArea {to.x} {to.y}") };
    }

    /// <summary>Pulls the power bar to Y (1.85: none, -1.85: full) and lets go.</summary>
    static string[] Shot(string y) => new[] { "mouse down powerBar", "mouse drag powerBar 7.5 " + y, "mouse up powerBar" };

    /// <summary>
    /// The last click racks the match, so callers set the player, groups or ball positions only
    /// after these commands have run.
    /// </summary>
    static string[] OneOnOne(string room = "room0") => new[] { "UI OneOnOneButtonClick", "wait 1", "UI OneOnOnePlayButtonClick " + room };

    /// <summary>In a match just racked, the human (in GROUP) is to move with the black at (0, 2) below the top
    /// middle pocket and the cue ball under it; he turns the cue up and pots it at half power.</summary>
    static string PotTheBlack(World world, int group = Utils.BLACK_BALL)
    {
        HumanBreaks();
        // The group decides what potting the black means: with BLACK_BALL the human wins, with
        // FULL_BALL he loses, as two tests below check.
        Game.userBallType = group;
        Place(8, 0, 2);
        // The cue ball sits straight below the black, so a cue turned to 90 degrees sends it up
        // the y axis into it.
        Place(0, 0, 0.5f);
        Do(world, "wait 4");
        // Shot("0") pulls the bar to y 0, midway between 1.85 and -1.85, hence half power; the
        // five-second wait lets the balls settle before the dump.
        return Do(world, Turn(90), Shot("0"), "wait 5", "show");
    }

    static void WaitUntil(World world, Func<bool> done, float seconds)
    {
        // Steps 0.034 s at a time, 30 steps per second of budget, stopping early once done is
        // true: seconds 3 gives at most 90 steps, about 3.06 s of game time. The Assert then fails
        // the test if the budget ran out first.
        for (int frame = 0; frame < seconds * 30 && !done(); frame++) world.Run("wait 0.034");
        Assert.True(done());
    }

    [Fact]
    public void AvatarNameWithSpaceDigitOrAccentKeepsSubmitDisabledAndValidNameStartsMenuAndIsKept()
    {
        using var world = new World(null);
        Shows(Do(world, "show"), "avatarSel_selectAvatarText: SELECT YOUR AVATAR");
        // Left from the first avatar wraps to the last one, and two rights wrap back past the
        // start; the dumps give sprite names, not indices.
        Shows(Do(world, "UI AvatarSelectLeft", "show avSel_avatarImg"), "sprite avatarSprites10,");
        Shows(Do(world, "UI AvatarSelectRight", "UI AvatarSelectRight", "show avSel_avatarImg"), "sprite avatarSprites1,");
        // A name with a space, a digit or an accent, or no name at all, leaves the submit button
        // grey, and pressing it anyway keeps the avatar screen.
        foreach (string name in new[] { "Anna B", "Anna1", "Annà", "" })
            Shows(Do(world, "type avSel_inputField " + name, "UI AvatarSubmitPressed", "wait 1", "show avSel_submitBtnImg", "show"), "sprite grayDisabledButtonSprite", "SELECT YOUR AVATAR");
        Shows(Do(world, "type avSel_inputField Anna", "show avSel_submitBtnImg"), "sprite greenActiveButtonSprite");
        Assert.DoesNotContain("SELECT YOUR AVATAR", Shows(Do(world, "UI AvatarSubmitPressed", "wait 3", "show"), Menu));
        // The typed name is saved upper-cased, ANNA, with the chosen sprite index.
        Assert.Equal(("ANNA", 1), (PlayerPrefs.GetString("avatarName"), PlayerPrefs.GetInt("avatarSpriteIdx")));
        // Restart keeps PlayerPrefs, so the second start skips avatar selection and shows the
        // saved avatar in the game UI.
        world.Restart();
        Assert.DoesNotContain("SELECT YOUR AVATAR", Shows(Do(world, "show", "show ingGameUI_playerAvatar"), Menu, "sprite avatarSprites1,"));
        // Entry 10 of avatarSprites is named avatarSprites1, so the names in the dumps do not
        // match positions in the array one to one.
        Assert.Equal("avatarSprites1", Scene.UI.avatarSprites[10].name);
    }

    [Fact]
    public void MenuButtonsOpenEachScreenAndBackOrEscapeReturnsToMenuWhereEscapeQuits()
    {
        using var world = new World();
        // Each tuple is the button that opens a screen, text that proves the screen is up, and the
        // way back; every screen is left both by Back or by Escape.
        foreach (var (open, shown, back) in new[]
        {
            ("TournamentButtonClick", "marker0Name: LISBON", "UI BackButtonClick"), ("OneOnOneButtonClick", "_1vs1_Screen: active True", "UI BackButtonClick"),
            ("TournamentButtonClick", "marker0Name: LISBON", "key Escape"), ("OneOnOneButtonClick", "_1vs1_Screen: active True", "key Escape"),
            ("OnCueButtonClik", "cueWd_headerText: CUES", "key Escape"), ("LuckyWheelButtonPressed", "lw_headerText: SPIN AND WIN", "key Escape"),
            ("TrophyWIndowButtonPressed", "cs_headerText: TROPHIES", "key Escape"), ("ShowSettingsWindow 0", "sett_headerText: SETTINGS", "key Escape"),
        })
        {
            Shows(Do(world, "UI " + open, "wait 1", "show", "show _1vs1_Screen"), shown);
            // The back step must remove the opened screen's text and show the menu; the one-on-one
            // screen is checked through its active line.
            Assert.DoesNotContain(shown, Shows(Do(world, back, "wait 1.5", "show", "show _1vs1_Screen"), Menu));
        }
        // Escape on an open tournament window returns to the map, not the menu; a second Escape
        // reaches the menu, and only a third, on the menu itself, requests quitting.
        string map = Do(world, "UI TournamentButtonClick", "wait 1", "UI MarkerClick 0", "wait 1", "key Escape", "wait 1", "show");
        Assert.DoesNotContain("tourWin_CasinoNameText", Shows(map, "marker0Name: LISBON"));
        Shows(Do(world, "key Escape", "wait 1.5", "show"), Menu);
        Assert.False(Application.quitRequested);
        Do(world, "key Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TournamentNeedsUnlockedCityAndFeeAndThreeWinsClaimPrizeMarkTrophyAndUnlockNextCity()
    {
        // money=400 is 100 short of Lisbon's fee of 500, so the first Enter must take nothing and
        // start no match.
        using var world = new World(prefs: "money=400\n");
        // Marker 1 is still locked, so clicking it opens no tournament window.
        Assert.DoesNotContain("tourWin_CasinoNameText", Do(world, "UI TournamentButtonClick", "wait 1", "UI MarkerClick 1", "wait 1", "show"));
        Assert.DoesNotMatch("YOU WIN|CLAIM|winLostText", Shows(Do(world, "UI MarkerClick 0", "wait 1", "show"), "tourWin_CasinoNameText: LISBON", "tourWind_feeValueText: 500",
            "tourWind_prizeValueText: 2000", "tourWind_winsCountText: WINS 0/3", "tw_nextRoundText: NEXT ROUND", "name: 1. SAM", "name: 4. ANNA", "tw_enterBtnText: ENTER"));
        Do(world, "UI TournamentEnterButtonClick", "wait 4");
        Assert.Equal((400, false), (money, Game.isGameStarted));
        // AddMoney(100) makes exactly the 500 fee, which Enter then takes, leaving 0.
        AddMoney(100);
        Do(world, "UI TournamentEnterButtonClick");
        Assert.Equal(0, money);
        string window = "";
        // Three rounds of one win each; every later round starts from the reward button, and each
        // win lifts Anna one place: 4 - won gives 3., 2., then 1.
        for (int won = 1; won <= 3; won++)
        {
            if (won > 1) Do(world, "UI TournamentRewardButtonClick");
            Shows(PotTheBlack(world), "ww_youWinText: YOU WIN!");
            window = Shows(Do(world, "UI ResultWindowContinueButtonClick", "wait 5", "show"), "WINS " + won + "/3", "name: " + (4 - won) + ". ANNA");
        }
        // After the third win the same button reads CLAIM and shows the 2000 prize.
        Shows(window, "tourWind_PlayButtonText: CLAIM", "tourWind_rewardToClaimValueText: 2000");
        Do(world, "UI TournamentRewardButtonClick", "wait 2");
        // Claiming pays 2000 onto 0, marks Lisbon won, unlocks the next city and resets Lisbon's
        // win count to 0.
        Assert.Equal((2000, 1, 1, 0), (money, tournamentWon[0], tournamentUnlocked[1], tournamentWonGames[0]));
        // The won marker changes sprite, and marker 1, Prague, now opens.
        Shows(Do(world, "show marker0Image", "UI MarkerClick 1", "wait 1", "show"), "sprite map_markerSprites1,", "tourWin_CasinoNameText: PRAGUE");
    }

    [Fact]
    public void OneOnOneNeedsRoomFeeAndWinPaysPrizeRaisedByCueBonusAndCountsTowardRing()
    {
        // Cue 2 is bought and in use; its 0.1 money bonus turns the room1 prize of 1000 into the
        // 1100 shown.
        using var world = new World(prefs: "boughtCues=1,0,1,0,0,0\ncueInUseIdx=2\n");
        // The room3 fee is more than the starting 1000, so nothing is taken and no match starts.
        Do(world, OneOnOne("room3"), "wait 4");
        Assert.Equal((1000, false), (money, Game.isGameStarted));
        Shows(Do(world, "UI OneOnOnePlayButtonClick room1", "wait 1", "show"), "inGameUI_winnerPrizeValueText: 1100");
        Assert.Equal(500, money);
        Assert.InRange(Game.AI_level, 1, 2);
        Shows(PotTheBlack(world), "winWindow_winnerPrizeValueText: 1100");
        // The win pays the full 1100 onto the 500 left after the fee, making 1600, and counts one
        // win for room 1.
        Assert.Equal((1600, 1), (money, wins1vs1[1]));
        Shows(Do(world, "UI ResultWindowContinueButtonClick", "wait 2", "show"), Menu, "comEl_moneyBarText: 1600");
    }

    [Fact]
    public void HumanAimsByDragTapAndFineButtonsGuidesFadeOnBlackLeavingBarCancelsTimeoutIsFoul()
    {
        using var world = new World();
        Do(world, OneOnOne());
        HumanBreaks();
        // The black goes straight below the cue ball, which racks at (-2.80, 0.00), so turning to
        // -90 degrees aims at it and the guide fades.
        Place(8, -2.8f, -1.5f);
        Shows(Do(world, "wait 4", "show circleLR"), "circleLR: active True");
        Assert.Same(Cue.whiteGradient, Cue.cueBallGhostBallLR.colorGradient);
        // The ghost-ball circle sits on the line below the cue ball, short of the black's centre.
        Shows(Do(world, Turn(-90), "show circleLR"), "position (-2.80, -1.16");
        Assert.Equal(-90, Cue.cueAngle, 1);
        Assert.Same(Cue.fadedGradient, Cue.cueBallGhostBallLR.colorGradient);
        // A press on the black does not retarget the cue, unlike the press on ball 1 below.
        Do(world, "mouse down ball8");
        Assert.Equal(-90, Cue.cueAngle, 1);
        Do(world, "click cueBall PrecisionUp 30", "click cueBall Up");
        // The fine button with argument 30 and Up together turn the cue by 1 + 2/30 degrees, from
        // -90 to about -88.93.
        Assert.Equal(-90 + 1 + 2 / 30f, Cue.cueAngle, 2);
        Vector2 toBall1 = Ball(1).position - Ball(0).position;
        Do(world, "mouse down ball1");
        // Pressing ball 1 aims straight at it: the angle is atan2 of the offset from the cue ball,
        // in degrees.
        Assert.Equal(Mathf.Atan2(toBall1.y, toBall1.x) * Mathf.Rad2Deg, Cue.cueAngle, 1);
        Assert.Same(Cue.whiteGradient, Cue.cueBallGhostBallLR.colorGradient);
        // The pointer leaves the bar before release, so the full pull is cancelled: the cue ball
        // stays on its spot and the turn is still the human's.
        Shows(Do(world, "mouse down powerBar", "mouse drag powerBar 7.5 -1.85", "mouse exit powerBar", "mouse up powerBar", "wait 1", "table"), "ball 0 cue (-2.80, 0.00) on table", "turn: human");
        Assert.DoesNotContain("OUT OF TIME", Do(world, "wait 18", "show"));
        // The shot clock has not run out 18 s later but has 2 s after that; running out is a foul
        // and hands the turn to the AI.
        Shows(Do(world, "wait 2", "show", "table"), "infoWindow_Text: OUT OF TIME", "foul: yes");
        Assert.Equal(Utils.PLAYER_AI, Game.actualPlayer);
        // A tap on the bar without a drag is a stroke with no power, not one with the cancelled pull's.
        Do(world, "key Escape", "wait 0.5", "UI ShowQuitWindow 0", "UI QuitGame", "wait 2", OneOnOne());
        HumanBreaks();
        Shows(Do(world, "wait 4", "mouse down powerBar", "mouse up powerBar", "wait 0.5", "table"), "ball 0 cue (-2.80, 0.00) on table");
    }

    [Fact]
    public void ShotPotsBallCountedInStatsAndCueBallReboundsFromCushionAndStops()
    {
        using var world = new World();
        Do(world, OneOnOne());
        HumanBreaks();
        Place(1, 0, 2);
        Place(0, 0, 0.5f);
        // Pressing ball 1 aims at it; 0.2 s after the half-power shot the balls are rolling and
        // the cue ball has passed y 0.6.
        Shows(Do(world, "wait 4", "mouse down ball1", Shot("0"), "wait 0.2", "table"), "turn: balls rolling");
        Assert.True(Ball(0).localPosition.y > 0.6f);
        string table = Shows(Do(world, "wait 6", "table"), "turn: human");
        Assert.Matches("ball 1 full .* potted", table);
        Assert.Matches("ball 0 cue .* on table", table);
        // Each potted ball counts in statistics[4], the slot the trophy window shows as balls
        // potted.
        Assert.Equal(1, statistics[4]);
        Do(world, Turn(-90), Shot("0"));
        Assert.True(CueBody.velocity.x > 0);
        // After this shot the cue ball first moves with positive x; the wait ends once x velocity
        // turns negative, the rebound off a cushion.
        WaitUntil(world, () => CueBody.velocity.x < 0, 3);
        Do(world, "wait 8");
        Assert.Equal(Vector2.zero, CueBody.velocity);
        // Eight seconds later the ball has stopped fully and lies within x -5.43 to 5.43.
        Assert.InRange(Ball(0).localPosition.x, -5.43f, 5.43f);
    }

    [Fact]
    public void AiWithBallInHandPlacesCueBallThenTurnsCueTowardItsShotAndShoots()
    {
        using var world = new World();
        Do(world, OneOnOne());
        Game.actualPlayer = Game.playerBeforeShot = Utils.PLAYER_AI;
        // The AI to move with a foul pending has ball in hand; isFaul clearing marks that it has
        // placed the cue ball.
        Game.isFaul = true;
        WaitUntil(world, () => !Game.isFaul, 6);
        Vector2 placed = Ball(0).position;
        Assert.DoesNotContain("ball 0 cue (-2.80, 0.00)", Do(world, "table"));
        // Right after placing, the cue is shown at angle 0; it is turned before the stroke.
        Assert.Equal((0f, true), (Cue.cueAngle, Game.cue.activeSelf));
        WaitUntil(world, () => !Game.cue.activeSelf, 4);
        Assert.NotEqual(0f, Cue.cueAngle);
        WaitUntil(world, () => (Vector2)Ball(0).position != placed, 1);
        // Once the cue hides, the cue ball's first motion must lie within 12 degrees of the final
        // cue angle.
        Assert.InRange(Vector2.Angle((Vector2)Ball(0).position - placed, Quaternion.Euler(0, 0, Cue.cueAngle) * Vector3.right), 0, 12);
        Shows(Do(world, "wait 1", "table"), "turn: balls rolling");
        // PLAYER_NOBODY holds while balls roll, so waiting for a player again means every ball has
        // stopped.
        WaitUntil(world, () => Game.actualPlayer != Utils.PLAYER_NOBODY, 20);
        Assert.Equal(Vector2.zero, CueBody.velocity);
    }

    [Fact]
    public void BlackPottedBeforeGroupIsClearedLosesAndSecondMatchRacksAndPlaysLikeFirst()
    {
        using var world = new World();
        // The rack's table dump is kept to compare with the second match.
        string rack = Do(world, OneOnOne(), "table");
        Assert.DoesNotContain("ww_youWinText", Shows(PotTheBlack(world, Utils.FULL_BALL), "lwd_youLostText: YOU LOST"));
        // The first three statistics are games won, played and win streak: a loss gives 0, 1, 0.
        Assert.Equal(new[] { 0, 1, 0 }, statistics.Take(3));
        string second = Do(world, "UI ResultWindowContinueButtonClick", "wait 2", OneOnOne(), "wait 1", "table", "show");
        Shows(second, "groups: human open, ai open", "foul: no", "leftBallsPottedTxt: 0/7", "rightBallPottedTxt: 0/7");
        // All 16 balls, cue ball included, are back on the table.
        Assert.Equal(16, Regex.Matches(second, "on table").Count);
        // Sorted coordinates are compared, so the second rack must use the same spots.
        Assert.Equal(Positions(rack), Positions(second));
        Shows(PotTheBlack(world), "ww_youWinText: YOU WIN!");
        // The win raises them to 1 won of 2 played with a streak of 1.
        Assert.Equal(new[] { 1, 2, 1 }, statistics.Take(3));
    }

    /// <summary>
    /// Takes every "(x, y)" pair in the dump and sorts them, so the order in which balls are listed
    /// does not matter.
    /// </summary>
    static string[] Positions(string table) => Regex.Matches(table, @"\(-?\d+\.\d+, -?\d+\.\d+\)").Select(m => m.Value).OrderBy(p => p).ToArray();

    [Fact]
    public void BallInHandMovesCueBallButNotOntoBallOrOffTableAndReleaseShowsCue()
    {
        using var world = new World();
        Do(world, OneOnOne());
        HumanBreaks();
        Do(world, "wait 4");
        // The AI's turn timer runs out, as UIController.StartRightTimer's expiry handles it.
        Game.actualPlayer = Utils.PLAYER_AI;
        // isFaul is set before OnFaul and SwitchPlayers, as in the timer's expiry path, so the
        // human receives ball in hand.
        Game.isFaul = true;
        Scene.Rules.OnFaul();
        Game.SwitchPlayers();
        // Pressing the hand hides the cue and shows the hand while dragging.
        Shows(Do(world, "wait 0.1", "show cueInHand", "mouse down hand", "show cue", "show cueHand"), "cueInHand: active True", "cue: active False", "cueHand: active True");
        Vector3 black = Ball(8).position;
        // The drags onto the black, to x 5.5 and to y 2.7 are refused, so the cue ball stays at
        // the last allowed spot, (-1, 1).
        Shows(Do(world, "mouse drag hand -1 1", FormattableString.Invariant($"mouse drag hand {black.x} {black.y}"), "mouse drag hand 5.5 1", "mouse drag hand -1 2.7", "table"),
            "ball 0 cue (-1.00, 1.00) on table");
        // Releasing brings the cue back and leaves the ball where it was put.
        Shows(Do(world, "mouse up hand", "show cue", "show cueHand", "wait 0.5", "table"), "cue: active True", "cueHand: active False", "ball 0 cue (-1.00, 1.00) on table");
    }

    [Fact]
    public void CueShopBuysWithMoneyUsesChargesInMatchFallsBackToCueZeroAndRecharges()
    {
        // Cue 1 is not yet bought; cue 2 is bought with a single charge.
        using var world = new World(prefs: "money=2000\nboughtCues=1,0,1,0,0,0\nactualRechargeEnergy=-1,20,1,30,35,40\n");
        // Cue 3's buy button is not interactable with this money.
        Shows(Do(world, "UI OnCueButtonClik", "wait 1", "click cueItem3_button"), "not interactable");
        Shows(Do(world, "click cueItem1_button", "show"), "cueItem1_buttonText: USE");
        // Buying cue 1 takes 1500, from 2000 to 500.
        Assert.Equal((500, 1), (money, boughtCues[1]));
        // A second click on a bought cue puts it in use, and cue 0 drops to USE.
        Shows(Do(world, "click cueItem1_button", "show"), "cueItem1_buttonText: IN USE", "cueItem0_buttonText: USE");
        // In room0 the prize reads 210 with cue 1; cue 2's 0.1 bonus makes it 220 below, so the
        // base prize is 200.
        Shows(Do(world, "UI CloseCueWindow", "wait 1", OneOnOne(), "wait 1", "show"), "inGameUI_winnerPrizeValueText: 210");
        HumanBreaks();
        Do(world, "UI ShowCueWindowFromGame 0", "wait 1");
        // The cue window opened from a match stops time; hiding it sets timeScale back to 1.
        Assert.Equal(0, Time.timeScale);
        Shows(Do(world, "click cueItem2_button", "UI HideCueWindowFromGame 0", "wait 1", "show"), "inGameUI_winnerPrizeValueText: 220");
        Assert.Equal((2, 1f, 0.1f), (cueInUseIdx, Time.timeScale, Cue.moneyBonusCoef));
        Do(world, "wait 3", Shot("-1.85"), "wait 0.5");
        // The full-power shot spends cue 2's one charge, 1 to 0; with no charge its money bonus
        // falls to 0 while shotForceBonusCoef reads 0.2.
        Assert.Equal((0, 0f, 0.2f), (actualRechargeEnergy[2], Cue.moneyBonusCoef, Cue.shotForceBonusCoef));
        string shop = Shows(Do(world, "UI ShowCueWindowFromGame 0", "wait 1", "click cueItem2_rechargeButton", "show"), "cueItem2_bateryImgText: 25/25");
        // Recharging costs 400, from 500 to 100, fills cue 2 to 25 of 25 and restores its 0.1
        // bonus.
        Assert.Equal((100, 25, 0.1f), (money, actualRechargeEnergy[2], Cue.moneyBonusCoef));
        Shows(shop, "cueItem3_bonusText: +20%");
    }

    [Fact]
    public void LuckyWheelPaysPrizeUnderPointerCannotCloseWhileSpinningSchedulesFourRemindersAndCountsDown()
    {
        using var world = new World();
        // The alert shows at start, as a spin is available.
        Shows(Do(world, "show luckyWheel_Alert"), "luckyWheel_Alert: active True");
        // While the wheel spins, neither CloseLuckyWheel nor Escape closes the window.
        Shows(Do(world, "UI LuckyWheelButtonPressed", "wait 1", "click spinButton", "wait 1", "UI CloseLuckyWheel", "key Escape", "wait 1", "show"), "lw_headerText: SPIN AND WIN");
        DateTime spun = DateTime.Now;
        Do(world, "wait 7");
        LuckyWheelController wheel = Scene.UI.luckyWheelController;
        // Each of 15 slots spans 24 degrees, so z / 24 rounded, mod 15, is the slot under the
        // pointer; z 359 gives 15, which wraps to slot 0.
        int slot = Mathf.RoundToInt(wheel.luckyWheel.transform.rotation.eulerAngles.z / 24) % 15;
        // The prize paid is the money above the starting 1000.
        Assert.Equal(wheel.wheelTexts[slot].text, Utils.FormatNumber(money - 1000));
        Assert.Equal(5, NotificationManager.Pending.Count);
        // Five notifications are pending; the last four fall 4, 8, 12 and 16 hours after the spin,
        // rounded to whole hours.
        Assert.Equal(new[] { 4, 8, 12, 16 }, NotificationManager.Pending.Skip(1).Select(n => (int)Math.Round((n.DueTime - spun).TotalHours)));
        Shows(Do(world, "show spinButton"), "interactable False");
        // Back on the menu the wheel timer counts down from four hours.
        Assert.Matches(@"luckyWheel_TimerText: 03:59:\d\d", Shows(Do(world, "UI CloseLuckyWheel", "wait 2", "show"), Menu));
        Shows(Do(world, "UI LuckyWheelButtonPressed", "wait 1", "click spinButton"), "not interactable");
    }

    [Fact]
    public void TrophyWindowShowsRingProgressWonTrophiesAndStats()
    {
        // statistics 3,4,2,5000,17 are games won, played, streak, winnings and balls potted; 3 of
        // 4 gives the 75.00% win rate.
        using var world = new World(prefs: "wins1vs1=2,0,0,0\ntournamentWon=1,0,0,0,0\ntournamentUnlocked=1,1,0,0,0\nstatistics=3,4,2,5000,17\n");
        string window = Do(world, "UI TrophyWIndowButtonPressed", "wait 1", "show", "show trophyWindow_Rings0", "show trophyWindow_Trophies0", "show trophyWindow_Trophies1");
        Shows(window, "GamesWonValue: 3", "WinPercentageValue: 75.00%", "WinStreakValue: 2", "TotalWinningsValue: 5000", "BallsPottedValue: 17", "RingNames0: BRONZE RING");
        // Two room-0 wins show the bronze ring at fill 0.4.
        Assert.Matches(@"Rings0: .*fill 0\.4,", window);
        Assert.Matches(@"Trophies0: .*alpha 1\n", window);
        // A won trophy shows at alpha 1, one unlocked but not won at 0.39.
        Assert.Matches(@"Trophies1: .*alpha 0\.39\n", window);
    }

    [Fact]
    public void SettingsToggleMusicAndSoundChangeEveryCaptionByLanguageShowInstructionsAboutAndQuitOnConfirm()
    {
        using var world = new World();
        // The first press stops the music, the second plays it again at volume 1.
        Shows(Do(world, "UI ShowSettingsWindow 0", "wait 1", "UI MusicButtonPressed", "wait 1", "show"), "music: stopped, volume 0");
        string[] english = Captions(Shows(Do(world, "UI MusicButtonPressed", "wait 1", "show"), "music: playing, volume 1"));
        string[] italian = Captions(Shows(Do(world, "UI ScrollLanguageRight", "show"), "mm_tournamentBtnText: TORNEO"));
        Assert.Equal(english.Length, italian.Length);
        // Both languages have the same number of captions and none is shared, so every caption
        // changes.
        Assert.Empty(english.Intersect(italian));
        // Right from English gives Italian; two lefts from there pass English to the TORNEIO
        // language, and one right returns to English.
        Shows(Do(world, "UI ScrollLanguageLeft", "UI ScrollLanguageLeft", "show"), "mm_tournamentBtnText: TORNEIO");
        Assert.Equal(english, Captions(Do(world, "UI ScrollLanguageRight", "show")));
        Shows(Do(world, "UI ShowIntructionWindow 0", "wait 1", "show"), "ins_headerText: INSTRUCTIONS");
        Shows(Do(world, "UI HideIntructionWindow 0", "UI ShowAboutWindow 0", "wait 1", "show"), "aboutWindow_GameNameText: Pool", "aboutWindow_GameVersionText: 1.0");
        Shows(Do(world, "UI HideAboutWindow 0", "UI ShowQuitWindow 0", "wait 1", "show"), "quitWindow_Text: ARE YOU SURE YOU WANT TO QUIT?");
        // Sound is turned off before the match, so the full-power shot plays no one-shot effect.
        Do(world, "UI HideQuitWindow 0", "wait 1", "UI SoundButtonPressed", "UI HideSettingsWindow 0", "wait 1", OneOnOne());
        Assert.False(Application.quitRequested);
        HumanBreaks();
        Do(world, "wait 4", Shot("-1.85"), "wait 2");
        Assert.Equal(0, Game.soundManager.effectsSource.oneShotCount);
        // Reached through settings, QuitGame ends the app, unlike the quit from the pause window
        // below, which returns to the menu.
        Do(world, "key Escape", "wait 1", "UI ShowSettingsWindow 0", "wait 1", "UI ShowQuitWindow 0", "wait 1", "UI QuitGame");
        Assert.True(Application.quitRequested);
    }

    /// <summary>
    /// Keeps the lines under canvas/ whose text has a capital letter, in dump order, so caption
    /// lists can be compared across languages.
    /// </summary>
    static string[] Captions(string show) => show.Split('\n').Where(l => Regex.IsMatch(l, @"^canvas/\S+: .*[A-Z]")).ToArray();

    [Fact]
    public void EscapeOrAppPauseStopsMatchTimeContinueResumesAndQuitReturnsToMenu()
    {
        using var world = new World();
        Do(world, OneOnOne());
        HumanBreaks();
        // Escape 0.3 s after a full-power shot pauses while the balls still roll.
        Shows(Do(world, "wait 4", Shot("-1.85"), "wait 0.3", "key Escape", "wait 0.5", "show"), "pw_headerText: PAUSE");
        Vector3 cueBall = Ball(0).position;
        Do(world, "wait 2");
        // With timeScale 0 the cue ball does not move over two seconds.
        Assert.Equal((0f, cueBall), (Time.timeScale, Ball(0).position));
        Assert.DoesNotContain("PAUSE", Do(world, "UI HidePauseWindow 0", "wait 0.5", "show"));
        Assert.NotEqual(cueBall, Ball(0).position);
        // An app pause from the host opens the same pause window.
        Shows(Do(world, "pause true", "wait 0.5", "show"), "pw_headerText: PAUSE");
        Assert.Equal(0, Time.timeScale);
        // In a match the quit prompt warns that quitting loses the game.
        Shows(Do(world, "UI ShowQuitWindow 0", "wait 0.5", "show"), "quitWindow_Text: ARE YOU SURE? IF YOU QUIT, YOU LOSE THIS GAME.");
        Shows(Do(world, "UI QuitGame", "wait 2", "show"), Menu);
        // Quitting ends the match and restores timeScale 1 without quitting the app.
        Assert.Equal((false, false, 1f), (Game.isGameStarted, Application.quitRequested, Time.timeScale));
    }

    [Fact]
    public void DailyRewardDueShowsOnFocusClaimAddsItAndNextIsDueAtNoon()
    {
        // A long-past RewardDate makes the daily reward due at start.
        using var world = new World(prefs: "RewardDate=01/01/20 12:00:00\n");
        Shows(Do(world, "show"), "rewardWind_RewardText: 500");
        // The next reward is due at noon today if the hour is before 12, else at noon tomorrow: at
        // 09:00 it is 12:00 today, at 15:00 Today + 36 h, 12:00 tomorrow.
        DateTime noon = DateTime.Today.AddHours(DateTime.Now.Hour < 12 ? 12 : 36);
        // The due time is saved in the same invariant MM/dd/yy HH:mm:ss form as the seeded value.
        Assert.Equal(noon.ToString("MM/dd/yy HH:mm:ss", CultureInfo.InvariantCulture), PlayerPrefs.GetString("RewardDate"));
        string menu = Do(world, "click rewardWind_ClaimBtn", "wait 1.5", "show");
        Assert.DoesNotContain("rewardWind_RewardText", Shows(menu, "bonus is waiting for you! at " + noon.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)));
        // The claim adds 500 to the starting 1000.
        Assert.Equal(1500, money);
        // Regaining focus before the due time does not show the reward again.
        Assert.DoesNotContain("rewardWind_RewardText", Do(world, "focus true", "wait 1", "show"));
        Shows(menu, "comEl_moneyBarText: 1500");
    }

    [Fact]
    public void MoneyCuesChargesTournamentStatsLanguageMusicAndSoundSurviveRestart()
    {
        // 2500 pays cue 1's 1500 and Lisbon's 500, leaving the 500 saved below.
        using var world = new World(prefs: "money=2500\nstatistics=1,2,1,200,3\n");
        Do(world, "UI OnCueButtonClik", "wait 1", "click cueItem1_button");
        // A purchase is written to PlayerPrefs at once.
        Assert.Equal("1,1,0,0,0,0", PlayerPrefs.GetString("boughtCues"));
        Do(world, "click cueItem1_button", "UI CloseCueWindow", "wait 1",
            "UI TournamentButtonClick", "wait 1", "UI MarkerClick 0", "wait 1", "UI TournamentEnterButtonClick");
        HumanBreaks();
        Do(world, "wait 4", Shot("-1.85"), "wait 6", "key Escape", "wait 1", "UI ShowQuitWindow 0", "UI QuitGame", "wait 2", "UI ShowSettingsWindow 0", "wait 1",
            "UI ScrollLanguageRight", "UI MusicButtonPressed", "UI SoundButtonPressed", "UI HideSettingsWindow 0", "wait 1");
        // In Progress order: money 500, cue 1 bought and in use, cue 1's charge down to 19 after
        // one shot, Lisbon entered, then language 1, music and sound off, and the name.
        string saved = Shows(Progress(), "500 1,1,0,0,0,0 1 -1,19,25,", " 1,0,0,0,0 ", " 1 False False ANNA");
        PlayerPrefs.SetString("RewardDate", "01/01/20 12:00:00");
        world.Restart();
        Assert.Equal(saved, Progress());
        Shows(Do(world, "show"), "mm_tournamentBtnText: TORNEO", "comEl_moneyBarText: 500", "music: stopped");
        // The entered Lisbon tournament still offers its play button, now captioned in the saved
        // language.
        Shows(Do(world, "UI TournamentButtonClick", "wait 1", "UI MarkerClick 0", "wait 1", "show"), "tourWind_PlayButtonText: GIOCA");
    }

    /// <summary>
    /// Joins the saved fields in a fixed order, so one string compares them before and after a
    /// restart.
    /// </summary>
    static string Progress() => string.Join(" ", money, string.Join(",", boughtCues), cueInUseIdx, string.Join(",", actualRechargeEnergy),
        string.Join(",", tournamentEntered), string.Join(",", statistics), languageIdx, isMusicEnabled, isSoundEnabled, avatarName);
}
