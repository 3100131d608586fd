using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Eight-ball rules: judges every shot once the balls rest and hands the turn on.
/// </summary>
public class RuleController : MonoBehaviour
{
    public GameController gameController;
    public UIController uiController;
    public CueBallController cueBallController;
    public TableController tableController;

    [Space(5)]
    public bool isBreak;
    public bool isOpenTable;
    public int colliderHitsOnBreak;

    /// <summary>
    /// Set by Pocket during a shot; pottedBalls holds the numbers of the object balls other than
    /// the black.
    /// </summary>
    [Space(5)]
    public bool strippedBallTypeWaSPotted;
    public bool fullBallTypeWasPotted;
    public bool isCuePotted;
    public bool isBlackPotted;
    public List<int> pottedBalls = new List<int>();

    /// <summary>
    /// Every ball potted in this match, in order, and the human's group (FULL_BALL or
    /// STRIPED_BALL; NEUTRAL until groups are set). The group stays here when the player goes on
    /// the black.
    /// </summary>
    private List<int> matchPottedBalls = new List<int>();
    private int humanGroup;

    public void SetNewGame()
    {
        isBreak = true;
        isOpenTable = true;
        colliderHitsOnBreak = 0;
        humanGroup = Utils.NEUTRAL;
        matchPottedBalls.Clear();
        gameController.isFaul = false;
        gameController.isCueBallInPocket = false;
        gameController.cueInHand.SetActive(false);
        ClearShot();
    }

    /// <summary>
    /// A turn timer ran out: the player about to move gets ball in hand where the cue ball lies.
    /// actualPlayer is still the one who ran out of time; the timer switches players next.
    /// </summary>
    public void OnFaul()
    {
        int next = gameController.actualPlayer == Utils.PLAYER_HUMAN ? Utils.PLAYER_AI : Utils.PLAYER_HUMAN;
        uiController.SetActivePlayer(next);
        ShowTurn(next);
    }

    /// <summary>
    /// Judges the shot just ended, then sets up the next turn or ends the match.
    /// </summary>
    public void ApplyRules()
    {
        int shooter = gameController.playerBeforeShot;
        int shooterType = gameController.ActualPlayerBallType();
        int firstHit = cueBallController.firstCollisionBallType;

        bool isFoul = isCuePotted || cueBallController.isFirstCollision;
        if (shooterType == Utils.NEUTRAL)
        {
            isFoul |= firstHit == Utils.BLACK_BALL;
        }
        else
        {
            isFoul |= firstHit != shooterType;
        }
        if (isBreak)
        {
            isFoul |= pottedBalls.Count == 0 && !isBlackPotted && colliderHitsOnBreak < 4;
            isBreak = false;
        }

        matchPottedBalls.AddRange(pottedBalls);
        if (isOpenTable && !isFoul && pottedBalls.Count > 0)
        {
            int group = GroupOf(pottedBalls[0]);
            humanGroup = shooter == Utils.PLAYER_HUMAN ? group : OtherGroup(group);
            gameController.userBallType = humanGroup;
            gameController.aiBallType = OtherGroup(humanGroup);
            isOpenTable = false;
        }
        int shooterGroup = shooter == Utils.PLAYER_HUMAN ? humanGroup : OtherGroup(humanGroup);
        bool pottedOwn = !isFoul && !isOpenTable && pottedBalls.Exists(n => GroupOf(n) == shooterGroup);

        UpdateTopBar();

        if (isBlackPotted)
        {
            bool shooterWins = shooterType == Utils.BLACK_BALL && !isFoul;
            EndGame(shooterWins == (shooter == Utils.PLAYER_HUMAN));
            return;
        }

        int next = shooter;
        if (isFoul || !pottedOwn)
        {
            next = shooter == Utils.PLAYER_HUMAN ? Utils.PLAYER_AI : Utils.PLAYER_HUMAN;
        }
        if (isCuePotted)
        {
            tableController.PlaceCueBall();
        }
        gameController.isFaul = isFoul;
        gameController.actualPlayer = next;
        uiController.SetActivePlayer(next);
        ShowTurn(next);
        ClearShot();
    }

    /// <summary>
    /// Redraws both sides of the top bar from the balls potted so far and puts a player whose seven
    /// balls are all down on the black.
    /// </summary>
    void UpdateTopBar()
    {
        if (humanGroup == Utils.NEUTRAL)
        {
            return;
        }
        int humanCount = 0;
        int aiCount = 0;
        foreach (int n in matchPottedBalls)
        {
            int group = GroupOf(n);
            int imageIdx = group == Utils.FULL_BALL ? n - 1 : n - 9;
            if (group == humanGroup)
            {
                uiController.SetLeftSideBall(imageIdx, humanCount++, group);
            }
            else
            {
                uiController.SetRighSideBall(imageIdx, aiCount++, group);
            }
        }
        uiController.SetBallsPottedText(humanCount, aiCount);
        if (humanCount == 7)
        {
            gameController.userBallType = Utils.BLACK_BALL;
        }
        if (aiCount == 7)
        {
            gameController.aiBallType = Utils.BLACK_BALL;
        }
    }

    /// <summary>
    /// Shows the player to move his cue: the human with his sprite and guide lines, and with ball
    /// in hand the hand (cueInHand) at the cue ball; for the AI with ball in hand
    /// GameController places the ball first and shows the cue itself.
    /// </summary>
    void ShowTurn(int player)
    {
        bool isHuman = player == Utils.PLAYER_HUMAN;
        bool isFaul = gameController.isFaul;
        Transform cueBall = tableController.cueBall.transform;
        cueBall.gameObject.layer = 8;

        gameController.cueInHand.SetActive(isHuman && isFaul);
        if (isHuman && isFaul)
        {
            HandController hand = gameController.handController;
            hand.cueBallInHandPosition.transform.position = new Vector3(cueBall.position.x, cueBall.position.y, hand.cueBallInHandPosition.transform.position.z);
        }

        gameController.cue.GetComponent<SpriteRenderer>().sprite = uiController.cueSprites[isHuman ? GameProperties.cueInUseIdx : gameController.AI_level];
        gameController.cue.SetActive(isHuman || !isFaul);
        cueBallController.RotateCue(cueBallController.cueAngle);
        cueBallController.TurnOnLineRenderers(isHuman);
    }

    /// <summary>
    /// The human won or lost: stops timers, cue and guides, shows the result and stops the game.
    /// actualPlayer stays NOBODY, so no timer starts after this.
    /// </summary>
    void EndGame(bool humanWins)
    {
        gameController.isGameStarted = false;
        gameController.isFaul = false;
        uiController.StopLeftTimer();
        uiController.StopRightTimer();
        gameController.cue.SetActive(false);
        gameController.cueInHand.SetActive(false);
        cueBallController.TurnOnLineRenderers(false);
        ClearShot();
        if (humanWins)
        {
            uiController.GameWin(gameController.casinoIdx);
        }
        else
        {
            uiController.GameLost();
        }
    }

    void ClearShot()
    {
        cueBallController.isFirstCollision = true;
        cueBallController.firstCollisionBallType = -1;
        strippedBallTypeWaSPotted = false;
        fullBallTypeWasPotted = false;
        isCuePotted = false;
        isBlackPotted = false;
        pottedBalls.Clear();
    }

    static int GroupOf(int ballNumber)
    {
        return ballNumber < 8 ? Utils.FULL_BALL : Utils.STRIPED_BALL;
    }

    static int OtherGroup(int group)
    {
        return group == Utils.FULL_BALL ? Utils.STRIPED_BALL : Utils.FULL_BALL;
    }
}
