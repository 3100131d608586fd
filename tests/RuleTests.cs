/*
 * Exercises the pool game's rules, AI, aiming guides, shop, tournaments, saved progress and
 * localisation, each test inside a World that starts the game on its own prefs file. Rule tests
 * start a match with StartMatch, then fake a shot's end with Shot: it writes the shooter, the
 * first ball hit and the potted balls straight into the GameController, RuleController and
 * CueBallController, leaves no player to move, and waits a tenth of a second so the game applies
 * its rules. Assertions then read the state the game left. Tests that need saved data append
 * key=value lines to the prefs file and call Restart before acting.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Utils;

/// <summary>
/// The rules and branches the jobs rest on. A match is started through the host; then the state a
/// shot leaves is set as Pocket and Ball leave it, and the game's own FixedUpdate judges it.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Shortcuts to the static scene objects. They are read on each use, so they follow a Restart
    /// that rebuilds the scene.
    /// </summary>
    static GameController G => Scene.Game;
    static RuleController R => Scene.Rules;
    static CueBallController C => G.cueBallController;
    /// <summary>
    /// Ball numbers map to the table's list offset by one: 0 is the cue ball and ball n is balls[n
    /// - 1]. For example, B(8) is balls[7].
    /// </summary>
    static Ball B(int n) => n == 0 ? Scene.Table.cueBall : Scene.Table.balls[n - 1];
    /// <summary>
    /// Position relative to the ball's parent, which the rack checks compare with the table's head
    /// and foot spots.
    /// </summary>
    static Vector2 L(Ball b) => b.transform.localPosition;
    /// <summary>
    /// Consecutive ball numbers. For example, Balls(9, 7) gives 9 through 15.
    /// </summary>
    static int[] Balls(int from, int count) => Enumerable.Range(from, count).ToArray();

    /// <summary>Table-local x, y to a world point; Put places a ball there.</summary>
    static Vector2 P(float x, float y) => (Vector2)Scene.UI.game.transform.position + new Vector2(x, y);
    /// <summary>
    /// Only x and y move. The ball keeps its current z, so a ball that Pot sank stays at z 2.
    /// </summary>
    static void Put(int n, float x, float y) => B(n).transform.position = (Vector3)P(x, y) + Vector3.forward * B(n).transform.position.z;

    /// <summary>
    /// Passes when the two points are less than 0.002 apart. The message prints both points on
    /// failure.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual) => Assert.True((expected - actual).magnitude < 2e-3f, $"expected {expected}, got {actual}");

    /// <summary>Starts a match (one-on-one, room 0, unless commands are given) and waits for it; then
    /// the break is over, the human is to move and no timer runs.</summary>
    static void StartMatch(World w, params string[] commands)
    {
        // With no commands given, the two menu clicks open a one-on-one match in room 0.
        // Tournament tests pass their own clicks instead.
        w.Run(commands.Length > 0 ? commands : new[] { "click UIController OneOnOneButtonClick", "click UIController OneOnOnePlayButtonClick room0" });
        // Polls for at most 100 waits of 0.1, ten seconds of game time, before the assert below
        // fails.
        for (int i = 0; i < 100 && !G.isGameStarted; i++) w.Run("wait 0.1");
        Assert.True(G.isGameStarted);
        // Timers are stopped, so only the tests that start one see a timeout.
        Scene.UI.StopLeftTimer(); Scene.UI.StopRightTimer();
        // Both the current and the pre-shot player are set to the human, and the break flag is
        // cleared, so the next Shot is judged as an ordinary shot.
        G.actualPlayer = G.playerBeforeShot = PLAYER_HUMAN; R.isBreak = false;
    }

    /// <summary>A ball as Pocket leaves it: shrunk, sunk, on layer BallInPocket and inactive.</summary>
    static void Pot(int n)
    {
        Transform t = B(n).transform;
        t.localScale = Vector3.one * 0.165f;
        t.position = new Vector3(t.position.x, t.position.y, 2);
        // Layer 13 is the BallInPocket layer named in the summary. The ball is also deactivated,
        // as a real pocket leaves it.
        t.gameObject.layer = 13; t.gameObject.SetActive(false);
    }

    /// <summary>A shot's end as Ball and Pocket record it: shooter, type of the first ball hit (-1:
    /// none), balls potted (0 the cue ball, 8 the black); then the game applies the rules.</summary>
    static void Shot(World w, int shooter, int firstHit, params int[] potted)
    {
        G.playerBeforeShot = shooter;
        (C.isFirstCollision, C.firstCollisionBallType) = (firstHit < 0, firstHit);
        foreach (int n in potted)
        {
            Pot(n);
            // The cue ball and the black only raise flags. Every other number goes into
            // pottedBalls, which the rules count per group.
            if (n == 0) R.isCuePotted = true;
            else if (n == 8) R.isBlackPotted = true;
            else R.pottedBalls.Add(n);
        }
        // With nobody to move, the next FixedUpdate in the 0.1 wait treats the shot as over and
        // judges it.
        G.actualPlayer = PLAYER_NOBODY;
        w.Run("wait 0.1");
    }

    /// <summary>The human pots ball 1 on the open table: he plays the full balls, the AI the striped.</summary>
    static void Groups(World w) => Shot(w, PLAYER_HUMAN, FULL_BALL, 1);

    /// <summary>The human pots the black: after clearing his group (a win) or on the open table (a loss).</summary>
    static void EndMatch(World w, bool humanWins)
    {
        // A win first pots all seven full balls, 1 to 7, which puts the human on the black. He
        // then hits the black first and pots it. A loss pots the black after a full ball was hit
        // first on the open table.
        if (humanWins) Shot(w, PLAYER_HUMAN, FULL_BALL, Balls(1, 7));
        Shot(w, PLAYER_HUMAN, humanWins ? BLACK_BALL : FULL_BALL, 8);
        // The extra second lets the game finish ending the match before the caller checks the
        // result.
        w.Run("wait 1");
    }

    [Theory]
    [InlineData(true, PLAYER_HUMAN, FULL_BALL, 0)]      // the cue ball potted
    [InlineData(false, PLAYER_AI, -1, -1)]              // no ball hit
    [InlineData(true, PLAYER_HUMAN, STRIPED_BALL, 2)]   // the other group's ball hit first, though an own ball went down
    [InlineData(false, PLAYER_AI, BLACK_BALL, 9)]       // the black hit first on the open table
    public void FoulGivesTheOtherPlayerBallInHand(bool groups, int shooter, int firstHit, int potted)
    {
        using (var w = new World())
        {
            StartMatch(w);
            if (groups) Groups(w);
            // A negative potted value stands for a shot that pots nothing.
            Shot(w, shooter, firstHit, potted < 0 ? new int[0] : new[] { potted });
            int next = shooter == PLAYER_HUMAN ? PLAYER_AI : PLAYER_HUMAN;
            // After a foul the turn passes, and the cue-in-hand object shows only when the human
            // is the one given ball in hand.
            Assert.True(G.isFaul && G.actualPlayer == next && G.cueInHand.activeSelf == (next == PLAYER_HUMAN));
            // The cue ball is expected to sit at the hand controller's ball-in-hand position.
            if (next == PLAYER_HUMAN) Near(B(0).transform.position, G.handController.cueBallInHandPosition.transform.position);
            // The cue ball must be restored even when it was potted: active, on layer 8 and at
            // unit scale, undoing what Pot set.
            Assert.True(B(0).gameObject.activeSelf && B(0).gameObject.layer == 8 && B(0).transform.localScale == Vector3.one);
            // A foul keeps groups already chosen. On the open table, no group is given.
            Assert.Equal(groups ? FULL_BALL : NEUTRAL, G.userBallType);
            Assert.Equal(!groups, R.isOpenTable);
        }
    }

    [Fact]
    public void TurnTimerRunningOutGivesTheOtherPlayerBallInHand()
    {
        using (var w = new World())
        {
            StartMatch(w);
            Scene.UI.StartLeftTimer();
            // The left timer runs for the human. After 22.2 seconds with no shot, the turn is
            // expected to have passed to the AI as a foul.
            w.Run("wait 22.2");
            // The cue-in-hand object stays hidden, because ball in hand went to the AI.
            Assert.True(G.isFaul && G.actualPlayer == PLAYER_AI && !G.cueInHand.activeSelf);
        }
    }

    [Theory]
    [InlineData(3, 0, false)]    // a ball potted
    [InlineData(-1, 4, false)]   // four balls to a cushion
    [InlineData(-1, 3, true)]    // neither
    public void BreakMustPotABallOrDriveFourToACushion(int potted, int cushionHits, bool foul)
    {
        using (var w = new World())
        {
            StartMatch(w);
            // The cushion count is set directly, as if the break had already driven that many
            // balls to a cushion.
            R.isBreak = true; R.colliderHitsOnBreak = cushionHits;
            Shot(w, PLAYER_HUMAN, FULL_BALL, potted < 0 ? new int[0] : new[] { potted });
            Assert.True(!R.isBreak && G.isFaul == foul);
            // Potting ball 3 lets the human go on. Otherwise the turn passes, whether or not it
            // was a foul.
            Assert.Equal(potted > 0 ? PLAYER_HUMAN : PLAYER_AI, G.actualPlayer);
        }
    }

    [Theory]
    [InlineData(PLAYER_HUMAN, 3, false, FULL_BALL)]
    [InlineData(PLAYER_AI, 3, false, STRIPED_BALL)]
    [InlineData(PLAYER_HUMAN, 12, true, NEUTRAL)]   // potted with the cue ball: a foul sets no group
    public void OpenTableGivesTheShooterTheGroupHeLegallyPots(int shooter, int ball, bool cueToo, int humanGroup)
    {
        using (var w = new World())
        {
            StartMatch(w);
            // The first ball hit is taken from the potted number: below 8 is a full ball, above 8
            // a striped one. cueToo adds the cue ball to the pot, which makes the shot a foul.
            Shot(w, shooter, ball < 8 ? FULL_BALL : STRIPED_BALL, cueToo ? new[] { ball, 0 } : new[] { ball });
            // The AI's expected group is the opposite of the human's, or NEUTRAL while the table
            // is still open.
            int aiGroup = humanGroup == NEUTRAL ? NEUTRAL : humanGroup == FULL_BALL ? STRIPED_BALL : FULL_BALL;
            // The AI's group is checked both in GameController and in its copy in the AI
            // controller.
            Assert.Equal(new[] { humanGroup, aiGroup, aiGroup }, new[] { G.userBallType, G.aiBallType, G.aiController.aiBallType });
            Assert.Equal(humanGroup == NEUTRAL, R.isOpenTable);
        }
    }

    [Theory]
    [InlineData(PLAYER_HUMAN, PLAYER_HUMAN, 2, 9)]   // own ball (and the other's)
    [InlineData(PLAYER_HUMAN, PLAYER_AI, 9)]         // only the other group's ball
    [InlineData(PLAYER_AI, PLAYER_AI, 10)]
    [InlineData(PLAYER_AI, PLAYER_HUMAN)]            // nothing potted
    public void ShooterGoesOnAfterPottingAnOwnBallElseTheTurnPasses(int shooter, int next, params int[] potted)
    {
        using (var w = new World())
        {
            StartMatch(w);
            // The AI level selects the cue sprite expected when the AI is to move.
            G.AI_level = 3;
            Groups(w);
            // Each shooter hits a ball of its own group first, so no shot here is a foul.
            Shot(w, shooter, shooter == PLAYER_HUMAN ? FULL_BALL : STRIPED_BALL, potted);
            Assert.True(!G.isFaul && G.actualPlayer == next && G.cue.activeSelf);
            // The human's cue shows the sprite at cueInUseIdx, the AI's the sprite at its level.
            Assert.Same(Scene.UI.cueSprites[next == PLAYER_HUMAN ? GameProperties.cueInUseIdx : G.AI_level], G.cue.GetComponent<SpriteRenderer>().sprite);
            // The guide circle is shown only when the human is to move.
            Assert.Equal(next == PLAYER_HUMAN, C.circleLR_GO.activeSelf);
            // Once a shot is judged, its per-shot state is reset: the first-collision flag, the
            // potted list and the black flag.
            Assert.True(C.isFirstCollision && R.pottedBalls.Count == 0 && !R.isBlackPotted);
        }
    }

    [Fact]
    public void PlayerWithAllSevenOfHisBallsPottedIsOnTheBlack()
    {
        using (var w = new World())
        {
            StartMatch(w);
            // Six full balls potted on the open table give the human the full group and a count of
            // 6/7.
            Shot(w, PLAYER_HUMAN, FULL_BALL, Balls(1, 6));
            Assert.Equal(FULL_BALL, G.userBallType);
            Assert.Equal("6/7", Scene.UI.leftBallsPottedTxt.text);
            // The seventh potted ball moves the human's target to the black.
            Shot(w, PLAYER_HUMAN, FULL_BALL, 7);
            Assert.Equal(BLACK_BALL, G.userBallType);
            Shot(w, PLAYER_AI, STRIPED_BALL, Balls(9, 7));
            Assert.True(G.aiBallType == BLACK_BALL && G.aiController.aiBallType == BLACK_BALL);
            // The left text counts the human's potted balls and the right text the AI's. Both read
            // 7/7 once all fourteen group balls are down.
            Assert.Equal("7/7 7/7", Scene.UI.leftBallsPottedTxt.text + " " + Scene.UI.rightBallPottedTxt.text);
        }
    }

    [Theory]
    [InlineData(PLAYER_HUMAN, true, false, true)]
    [InlineData(PLAYER_HUMAN, true, true, false)]    // on the black, with the cue ball potted too
    [InlineData(PLAYER_HUMAN, false, false, false)]  // not on the black
    [InlineData(PLAYER_AI, true, false, false)]
    [InlineData(PLAYER_AI, false, false, true)]
    public void BlackPottedWinsForAShooterOnItWithoutAFoulAndLosesOtherwise(int shooter, bool onBlack, bool foul, bool humanWins)
    {
        using (var w = new World())
        {
            StartMatch(w);
            int group = shooter == PLAYER_HUMAN ? FULL_BALL : STRIPED_BALL, first = shooter == PLAYER_HUMAN ? 1 : 9;
            // On the black, the shooter's whole group of seven is potted first. Otherwise only one
            // ball is potted, which just sets the groups.
            Shot(w, shooter, group, Balls(first, onBlack ? 7 : 1));
            // foul adds the cue ball to the black. The first ball hit is the black only when the
            // shooter is on it.
            Shot(w, shooter, onBlack ? BLACK_BALL : group, foul ? new[] { 8, 0 } : new[] { 8 });
            w.Run("wait 1");
            Assert.True(!G.isGameStarted && G.actualPlayer == PLAYER_NOBODY);   // no more rules or timers
            Assert.True(Scene.UI.winWindow.activeSelf == humanWins && Scene.UI.lostWindow.activeSelf == !humanWins);
            // won is 1 or 0, so a human loss expects statistics 0, 1, 0, money 900 and no
            // one-on-one win in room 0.
            int won = humanWins ? 1 : 0;
            Assert.Equal(new[] { won, 1, won }, GameProperties.statistics.Take(3));
            // The expected money is 900 after a loss and 1100 after a win.
            Assert.Equal(900 + 200 * won, GameProperties.money);
            Assert.Equal(won, GameProperties.wins1vs1[0]);
        }
    }

    /// <summary>During a break ball 1 runs into a cushion once: one hit counted.</summary>
    static void CushionHitOnBreak(World w)
    {
        R.isBreak = true;
        // Ball 1 is placed and sent along +y at 3 units per second. The test expects it to reach a
        // cushion within 0.3 seconds.
        Put(1, -3, 2.2f);
        B(1)._rigidBody2D.velocity = new Vector2(0, 3);
        w.Run("wait 0.3");
        Assert.Equal(1, R.colliderHitsOnBreak);
    }

    [Fact]
    public void RackAfterAMatchBringsEveryBallBackInATriangleWithTheBlackInTheMiddle()
    {
        using (var w = new World())
        {
            StartMatch(w);
            CushionHitOnBreak(w);
            // Ball 1 is stopped so it does not keep moving through the shot below.
            B(1)._rigidBody2D.velocity = Vector2.zero;
            // Potting the black on the open table loses the match. Balls 3, 12 and the cue ball go
            // down with it, so the rack must restore potted balls as well.
            Shot(w, PLAYER_HUMAN, FULL_BALL, 3, 12, 0, 8);   // the black on the open table: the match is lost
            // Continuing from the result window and opening the one-on-one screen leaves the table
            // racked.
            w.Run("click UIController ResultWindowContinueButtonClick", "wait 2", "click UIController OneOnOneButtonClick");
            // Balls 3 and 5 are given a velocity before play starts, so the check below shows that
            // starting clears motion too.
            B(3)._rigidBody2D.velocity = B(5)._rigidBody2D.velocity = new Vector2(1, 1);
            // The second click starts the second match.
            w.Run("click UIController OneOnOnePlayButtonClick room0", "wait 0.6");   // the table is back in play

            // Checks all fifteen object balls and the cue ball.
            foreach (Ball b in Scene.Table.balls.Append(B(0)))
            {
                Assert.True(b.gameObject.activeSelf && b.gameObject.layer == 8, "ball " + b.ballNumber);
                Assert.Equal(Vector3.one, b.transform.localScale);
                Assert.Equal(Vector2.zero, b._rigidBody2D.velocity);
            }
            Near(Scene.Table.headSpot.localPosition, L(B(0)));
            // Sorting by x makes the ball with the smallest x the one expected on the foot spot.
            var byX = Scene.Table.balls.OrderBy(b => L(b).x).ToList();
            Near(Scene.Table.footSpot.localPosition, L(byX[0]));
            // The sorted balls are split into rows of 1, 2, 3, 4 and 5. i, the index where each
            // row starts, runs 0, 1, 3, 6, 10, which covers all fifteen balls.
            for (int row = 1, i = 0; row <= 5; i += row++)
            {
                var balls = byX.Skip(i).Take(row).ToList();
                // Each row's balls share an x to two decimal places, so the rows are straight
                // columns.
                Assert.All(balls, b => Assert.Equal(L(balls[0]).x, L(b).x, 2));
                // The black must be in the third row, offsets 3 to 5.
                if (row == 3) Assert.Contains(B(8), balls);
            }
            // The black's y matches the foot spot's y, which puts it in the middle of its row.
            Assert.Equal(Scene.Table.footSpot.localPosition.y, L(B(8)).y, 3);
            // Every pair of balls is at least 0.339 apart, so no two racked balls overlap.
            Assert.All(byX, a => Assert.All(byX.Where(b => b != a), b => Assert.True(Vector2.Distance(L(a), L(b)) >= 0.339f)));

            // The second match counts the break's cushion hits again.
            StartMatch(w, "wait 0");
            // A count of 1 here shows that the break's cushion count restarted from zero.
            CushionHitOnBreak(w);
        }
    }

    [Theory]
    [InlineData(400, false)]
    [InlineData(2000, true)]
    public void PurchasesNeedTheMoney(int money, bool enough)
    {
        using (var w = new World())
        {
            // The saved money line is appended to the prefs and read back on Restart.
            File.AppendAllText(w.PrefsPath, "money=" + money + "\n");
            w.Restart();
            // Opens the cue shop and tries to buy cue 1.
            w.Run("click UIController OnCueButtonClik", "wait 1", "click cueItem1_button");
            Assert.Equal(enough ? 1 : 0, GameProperties.boughtCues[1]);
            w.Run("click UIController CloseCueWindow", "wait 1", "click UIController TournamentButtonClick", "wait 1",
                "click UIController MarkerClick 0", "wait 1", "click UIController TournamentEnterButtonClick", "wait 4");
            // With the cue bought, entering tournament 0 also takes money.
            Assert.Equal(enough ? 1 : 0, GameProperties.tournamentEntered[0]);
            Assert.Equal(enough, G.isGameStarted);
            // 2000 is spent to the last coin on the cue and the entry together. With 400, nothing
            // is spent at all.
            Assert.Equal(enough ? 0 : 400, GameProperties.money);
        }
    }

    /// <summary>
    /// Stored as one string and split at '|' into separate commands where it is used.
    /// </summary>
    const string PlayTournament0 = "click UIController TournamentButtonClick|wait 1|click UIController MarkerClick 0|wait 1|click UIController TournamentRewardButtonClick";

    [Fact]
    public void TournamentCountsALossAndThreeLossesResetIt()
    {
        using (var w = new World())
        {
            // Tournament 0 is already entered with two lost games, so one more loss is the third.
            File.AppendAllText(w.PrefsPath, "tournamentEntered=1,0,0,0,0\ntournamentLostGames=2,0,0,0,0\n");
            w.Restart();
            StartMatch(w, PlayTournament0.Split('|'));
            EndMatch(w, false);
            Assert.Equal(3, GameProperties.tournamentLostGames[0]);
            w.Run("click UIController ResultWindowContinueButtonClick", "wait 3");
            // After three losses the tournament window offers a new tournament.
            Assert.Equal(G.textManager.GetText(LString.NEWTOURNAMENT), Scene.UI.tourWind_PlayButtonText.text);
            w.Run("click UIController TournamentRewardButtonClick", "wait 1");
            // Claiming resets the tournament: wins, losses and entry are all cleared, and the next
            // city stays locked.
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { GameProperties.tournamentWonGames[0], GameProperties.tournamentLostGames[0],
                GameProperties.tournamentEntered[0], GameProperties.tournamentUnlocked[1] });
            // Money is expected to be 1000 once the reset is done.
            Assert.Equal(1000, GameProperties.money);
        }
    }

    [Fact]
    public void WonTournamentPaysItsPrizeAndUnlocksTheNextCity()
    {
        using (var w = new World())
        {
            // Two wins are saved, so this match's win is the third.
            File.AppendAllText(w.PrefsPath, "tournamentEntered=1,0,0,0,0\ntournamentWonGames=2,0,0,0,0\n");
            w.Restart();
            StartMatch(w, PlayTournament0.Split('|'));
            EndMatch(w, true);
            Assert.Equal(3, GameProperties.tournamentWonGames[0]);
            w.Run("click UIController ResultWindowContinueButtonClick", "wait 3", "click UIController TournamentRewardButtonClick", "wait 1");
            // The third win pays tournament 0's prize on top of 1000.
            Assert.Equal(1000 + GameProperties.tournamentPrize[0], GameProperties.money);
            // won, unlocked next, the one after still locked, then reset: wins and entry cleared
            Assert.Equal(new[] { 1, 1, 0, 0, 0 }, new[] { GameProperties.tournamentWon[0], GameProperties.tournamentUnlocked[1],
                GameProperties.tournamentUnlocked[2], GameProperties.tournamentWonGames[0], GameProperties.tournamentEntered[0] });
            w.Run("click UIController MarkerClick 1", "wait 1");
            // Selecting marker 1 shows the city unlocked by the win.
            Assert.Equal("PRAGUE", Scene.UI.tourWin_CasinoNameText.text);
        }
    }

    static string Saved()
    {
        // format is declared first as null so its lambda can call itself for nested arrays.
        Func<object, string> format = null;
        // Arrays print as bracketed, comma-separated lists, and nested arrays recurse. Any other
        // value goes through Convert.ToString.
        format = v => v is Array a ? "[" + string.Join(",", a.Cast<object>().Select(format)) + "]" : Convert.ToString(v);
        // The progress fields, declared from money on, and the language.
        return GameProperties.languageIdx + "\n" + string.Join("\n", typeof(GameProperties).GetFields().SkipWhile(f => f.Name != "money").Select(f => f.Name + "=" + format(f.GetValue(null))));
    }

    [Fact]
    public void SavedProgressSurvivesARestart()
    {
        using (var w = new World())
        {
            // Each call changes a different piece of saved progress, so a round trip that dropped
            // any of them would change the Saved text.
            GameProperties.AddMoney(5000);
            GameProperties.boughtCues[2] = 1;
            GameProperties.BuySomething(GameProperties.cuePrices[2]);
            GameProperties.SetCueIndex(2); GameProperties.UseChargeEnergy(2);
            GameProperties.TournamentEntered(true, 1); GameProperties.TournamentGameWon(1); GameProperties.TournamentGameLost(1);
            GameProperties.TournamentWon(0); GameProperties.UnlockNextTournament(0); GameProperties.OneOnOneGameWon(2);
            GameProperties.AddWinToStats(); GameProperties.AddGameToStats(); GameProperties.AddWinStreak();
            GameProperties.AddMoneyToTotalWins(200); GameProperties.AddPottedBallToStats();
            GameProperties.SetMusic(false); GameProperties.SetSound(false);
            GameProperties.languageIdx = 3;
            GameProperties.SaveLanguageIdx();
            GameProperties.SavePlayerAvatarName("BOB"); GameProperties.SavePlayerAvatarSpriteIdx(4);
            string before = Saved();
            // Restart rebuilds the game from the same prefs file, and the dump taken before must
            // match the one after.
            w.Restart();
            Assert.Equal(before, Saved());
        }
    }

    [Fact]
    public void DatesAreSavedAndReadBackUnderACultureWhoseDateSeparatorIsNotASlash()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes dates with dots, so saving and reading back a date that assumes slashes
        // would differ.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            using (var w = new World())
            {
                // Exactly one notification is expected to be pending after startup.
                Assert.Single(Assets.SimpleAndroidNotifications.NotificationManager.Pending);
                // Spins the wheel and waits eight seconds for the spin to end before closing.
                w.Run("click UIController LuckyWheelButtonPressed", "wait 1", "click spinButton", "wait 8", "click UIController CloseLuckyWheel");
                w.Restart();
                // After the restart, the wheel timer read back from the saved date shows 3 hours
                // 59 minutes and some seconds.
                Assert.Matches(@"luckyWheel_TimerText: 03:59:\d\d", w.Run("show"));
            }
        }
        finally
        {
            // Restores the culture even when an assert fails, because the culture is process-wide
            // and other tests follow.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void DeviceLanguageTheTableLacksStartsInEnglish()
    {
        SystemLanguage device = Application.systemLanguage;
        // Japanese is set as the device language before World starts the game and reads it.
        Application.systemLanguage = SystemLanguage.Japanese;
        try
        {
            using (var w = new World())
            {
                // Joins the text of every TextMeshProUGUI field on the TextManager, so changes to
                // any caption show in the string.
                Func<string> captions = () => string.Join("\n", typeof(TextManager).GetFields().Select(f => f.GetValue(G.textManager)).OfType<TMPro.TextMeshProUGUI>().Select(t => t.text));
                string shown = captions();
                Assert.Equal(0, GameProperties.languageIdx);
                Assert.Contains("ABOUT", shown);
                G.textManager.ChangeLanguage(0);
                // Switching to language 0 leaves the captions unchanged, so the game already
                // started in that language.
                Assert.Equal(captions(), shown);
            }
        }
        finally
        {
            Application.systemLanguage = device;
        }
    }

    [Fact]
    public void AIChoosesAClearPotWhenThereIsOne()
    {
        using (var w = new World())
        {
            StartMatch(w);
            Groups(w);
            // Balls 10 to 15 are potted, leaving 9 as the AI's only striped ball besides the
            // black.
            foreach (int n in Balls(10, 6)) Pot(n);
            // Ball 9 is placed near the top-left pocket with the cue ball behind it. The test
            // expects this to be a clear pot.
            Put(9, -4, 2); Put(0, -2.175f, 1.182f);
            AIGhostBall ghost = G.aiController.GetGhostBall();
            Vector2 ball = B(9).transform.position, spot = G.aiController.topLeft.position;
            Assert.True(G.aiController.isClearShot && ghost.ballNumber == 9);
            Near(spot, ghost.aiAimSpotPosisiton);
            // The ghost ball sits 0.34 behind ball 9 on the line from the pocket through the ball,
            // where the cue ball must be on contact.
            Near(ball - 0.34f * (spot - ball).normalized, ghost.position);
        }
    }

    [Fact]
    public void AIOnTheOpenTablePotsABallStillOnTheTable()
    {
        using (var w = new World())
        {
            StartMatch(w);
            // Pots balls 1 to 7 and 9 to 14, leaving only 15 and the black besides the cue ball.
            foreach (int n in Balls(1, 7).Concat(Balls(9, 6))) Pot(n);
            Put(15, -2, 1); Put(8, 0, -1); Put(0, 2, -1.5f);
            // The choice is checked ten times, so a random pick could not pass by chance.
            for (int i = 0; i < 10; i++)
                Assert.Equal(15, G.aiController.GetGhostBall().ballNumber);
            Assert.True(G.aiController.isClearShot);
        }
    }

    [Fact]
    public void AIBallFirstCushionPotShootsAtTheContactPointNotTheCushionPoint()
    {
        using (var w = new World())
        {
            StartMatch(w);
            Put(0, -4, -1);
            // The cue ball at (-4, -1) and the contact point firstBallPos at (-1.66, -1) share y.
            // A shot at the contact point goes straight along +x, while one at the cushion point
            // (0, 2.65) would not.
            var ghost = new AIGhostBall { ballToHitPosition = P(-2, -1), firstBallPos = P(-1.66f, -1), position = P(-0.5f, 0.5f), aiAimSpotPosisiton = P(0, 2.65f) };
            G.aiController.ballFirstCushionPot = true;
            int seed = 0;
            // Searches for a seed whose first Range(0, 100) draw is at least the level's error
            // occurrence. The seed is then set again, so that draw repeats when the shot is taken.
            do UnityEngine.Random.InitState(++seed); while (UnityEngine.Random.Range(0, 100) < GameProperties.AI_errorOccurence[G.AI_level]);
            UnityEngine.Random.InitState(seed);
            G.aiController.Shoot(ghost);
            w.Run("wait 0.04");
            // A direction within 0.01 degrees of +x shows that the shot went at the contact point.
            Assert.InRange(Vector2.Angle(Vector2.right, Scene.Table.cueRigidbody2D.velocity), 0, 0.01f);
        }
    }

    [Fact]
    public void AIErrorTurnsItsShotByTheLevelsAimOffset()
    {
        using (var w = new World())
        {
            StartMatch(w);
            Put(0, -5, -2.5f);
            // The cue ball and the ghost are both at y -2.5, so an aim with no error would go
            // straight along +x.
            var ghost = new AIGhostBall { position = P(-4, -2.5f) };
            ghost.aiAimSpotPosisiton = ghost.ballToHitPosition = ghost.position;
            G.aiController.isNoAimedShot = true;
            int seed = 0;
            // The opposite search: the draw must fall below the error occurrence, which forces an
            // AI error.
            do UnityEngine.Random.InitState(++seed); while (UnityEngine.Random.Range(0, 100) >= GameProperties.AI_errorOccurence[G.AI_level]);
            UnityEngine.Random.InitState(seed);
            G.aiController.Shoot(ghost);
            w.Run("wait 0.04");
            float[] offset = GameProperties.AI_aimOffset[G.AI_level];
            Assert.True(G.isAIerror);
            // The angle from +x must lie within the level's aim offset range, allowing 0.01
            // degrees either way.
            Assert.InRange(Vector2.Angle(Vector2.right, Scene.Table.cueRigidbody2D.velocity), offset[0] - 0.01f, offset[1] + 0.01f);
        }
    }

    [Fact]
    public void GuidesAfterABallShowTheGhostBallAndBothPathsOfTheCollision()
    {
        using (var w = new World())
        {
            StartMatch(w);
            Put(0, -3, 0); Put(9, -1, 0.2f);
            C.RayCastGhostBall(Vector2.right);
            // Ball 9 is 0.2 above the cue ball's path, so the ghost stops 0.34 from its centre.
            // The x offset is sqrt(0.34² − 0.2²) ≈ 0.275, which puts the ghost at about (-1.275,
            // 0).
            Vector2 ball = B(9).transform.position, ghost = P(-1 - Mathf.Sqrt(0.34f * 0.34f - 0.04f), 0);
            // n is the line of centres at impact. v is the aim direction at the guide length of
            // 0.7 used in the checks below.
            Vector2 n = (ball - ghost).normalized, v = Vector2.right * 0.7f;
            Near(ghost, C.circleLR_GO.transform.position);
            Near(ghost, C.cueBallGhostBallLR.GetPosition(0));
            Assert.True(C.reflectionLR_GO.activeSelf); Near(ball, C.reflectionLR.GetPosition(0));
            // The object ball's guide runs along n, with length equal to v's component along n,
            // scaled up by the aim bonus.
            Near(ball + Vector2.Dot(v, n) * n * (1 + C.bonusAimLength * C.aimBonusCoef), C.reflectionLR.GetPosition(1));
            Near(ghost, C.cueReflectionLR.GetPosition(0));
            // The cue ball's guide leaves the ghost along v's component across n, the part left
            // after the object ball takes its share.
            Near(ghost + v - Vector2.Dot(v, n) * n, C.cueReflectionLR.GetPosition(1));
        }
    }

    [Fact]
    public void GuidesAfterACushionShowTheReflection()
    {
        using (var w = new World())
        {
            StartMatch(w);
            // Aims the cue 45 degrees up from the cue ball at (-4, 0).
            Put(0, -4, 0); C.RotateCue(45);
            // The ghost is expected 2.63 along both x and y from the cue ball, where the 45-degree
            // path first meets a cushion.
            Vector2 ghost = P(-4 + 2.63f, 2.63f);
            Near(ghost, C.circleLR_GO.transform.position);
            // No ball is hit, so the object ball's guide is hidden.
            Assert.False(C.reflectionLR_GO.activeSelf);
            Near(ghost, C.cueReflectionLR.GetPosition(0));
            // The cue ball's guide turns from (1, 1) to (1, -1), the y component flipped by the
            // cushion, with length 0.7.
            Near(ghost + 0.7f * new Vector2(1, -1).normalized, C.cueReflectionLR.GetPosition(1));
        }
    }
}
