/*
 * Runs the pool match turn loop. Awake loads the language, game data and music, and caps the frame
 * rate at 30. StartGame resets ball types and the rules, racks the balls and picks the first
 * player at random. FixedUpdate branches on actualPlayer. On an AI turn it waits 0.5 s, then runs
 * coroutines for ball-in-hand placement and for the rotate-and-strike shot. On a human turn it
 * fires the shot flagged by Shot(). Under PLAYER_NOBODY it waits until all balls stop, lets the
 * rule controller pick the next player, and starts that player's timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameController : MonoBehaviour
{
    public int casinoIdx;
    public bool playing1vs1Game;
    public bool isAIerror;
    [Space(20)]
    public int AI_level;

    [Space(5)]
    public TableController tableController;
    public AI aiController;
    public CueBallController cueBallController;
    public RuleController ruleController;
    public UIController uiController;
    public HandController handController;
    public TextManager textManager;
    public SoundManager soundManager;

    [Space(5)]
    public int userBallType;
    public int aiBallType;

    [Space(5)]
    public bool isFaul;

    [Space(5)]
    public GameObject cue;
    [Space(5)]
    public GameObject cueInHand;
    [Space(5)]
    public bool isCueBallInPocket;
    public bool isGameStarted;

    [Space(5)]
    public int actualPlayer = Utils.PLAYER_AI;
    /// <summary>
    /// Who took the last shot. It is kept through the NOBODY phase so ActualPlayerBallType reports
    /// the shooter.
    /// </summary>
    public int playerBeforeShot = Utils.PLAYER_AI;
    /// <summary>
    /// Set when the human breaks; the first human FixedUpdate tick only clears it.
    /// </summary>
    private bool isFirstStart;
    private SpriteRenderer cueSprite;
    /// <summary>
    /// Together with canAIPlay, this gates each AI decision behind a 0.5 s WaitSeconds delay. The
    /// first tick starts the wait, and the tick after it ends runs one decision.
    /// </summary>
    private bool waitActive;
    private bool canAIPlay;
    /// <summary>
    /// canStartAIShot/isAIShotDone and canPlaceCueBall/isCueBallPlaced are the first and second
    /// stages of the AI's normal and ball-in-hand turns; each stage runs once, then hands on to
    /// the next.
    /// </summary>
    bool canStartAIShot = true;
    bool isAIShotDone;
    bool canPlaceCueBall = true;
    bool isCueBallPlaced;
    AIGhostBall ghostBall;
    /// <summary>
    /// Set by Shot() from the UI and consumed on the next human FixedUpdate tick.
    /// </summary>
    private bool shot;


    void Awake()
    {
        GameProperties.LoadLanguage();
        int idx = 0;
        // Uses the saved language if one exists, otherwise the system language, and mirrors the
        // chosen index into GameProperties and the language icon.
        if (PlayerPrefs.HasKey("languageIdx")) {
            LocalizationManager.i.init(GameProperties.languages[GameProperties.languageIdx]);
            idx = GameProperties.languageIdx;
        }
        else { LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
            idx = GameProperties.GetLanguageIndex(LocalizationManager.GetApplicationSystemLanguage().ToString());
        }
        GameProperties.languageIdx = idx;
        uiController.SetLanguageIconByIdx(idx);
        textManager.ReloadTexts();
        GameProperties.LoadGameData();
        soundManager.InitMusic();

        cueBallController.SetCueProperties();
        cueSprite = cue.GetComponent<SpriteRenderer>();

        Application.targetFrameRate = 30;
    }

    public void StartGame()
    {
        cueBallController.SetCueProperties();
        cueBallController.RotateCue(0);
        uiController.ResetTopBarBalls();
        var rnd = new System.Random();
        
        aiController.SetUpShotForce(AI_level);
        
        aiController.aiBallType = Utils.NEUTRAL;
        aiBallType = Utils.NEUTRAL;
        userBallType = Utils.NEUTRAL;

        ruleController.isBreak = true;
        ruleController.isOpenTable = false;
        // A 50/50 choice of who breaks. The AI uses the cue sprite at AI_level, and the human uses
        // the sprite of the cue in use.
        if (rnd.Next(100) < 50)
        {
            actualPlayer = Utils.PLAYER_AI;
            playerBeforeShot = Utils.PLAYER_AI;
            cueSprite.sprite = uiController.cueSprites[AI_level];
        }
        else {
            cueSprite.sprite = uiController.cueSprites[GameProperties.cueInUseIdx];
            actualPlayer = Utils.PLAYER_HUMAN;
            playerBeforeShot = Utils.PLAYER_HUMAN;
            isFirstStart = true;
        }
        cue.SetActive(true);

        uiController.SetActivePlayer(actualPlayer);

        uiController.SetBallsPottedText(0, 0);

        ruleController.SetNewGame();
        tableController.RackBalls();

        Time.timeScale = 1f;
    }


    void FixedUpdate()
    {
        if (!isGameStarted)
            return;

        if (actualPlayer == Utils.PLAYER_AI)
        {
            // A decision runs only once canAIPlay is set. Resetting both flags makes each
            // following tick start a fresh 0.5 s wait, so every later stage is also checked only
            // on delayed ticks.
            if (!waitActive)
                StartCoroutine(WaitSeconds(0.5f));
            else if (canAIPlay) {
                canAIPlay = false;
                waitActive = false;
                bool faulCaseActive = false;
                if (isFaul)
                {
                    // Stage one of ball in hand: take the placement from the AI, copy its target
                    // into firstShotGhost, and start the tween only once.
                    if (canPlaceCueBall)
                    {
                        ghostBall = aiController.GetBallInHandGhostBall();
                        Vector3 position = ghostBall.ballInHandPosition;
                        position.z = -1;
                        cueSprite.sprite = uiController.cueSprites[AI_level];
                        cueBallController.firstShotGhost.ghostBallPos = ghostBall.position;
                        cueBallController.firstShotGhost.ballDirFirstHit = ghostBall.aiAimSpotPosisiton - ghostBall.position;
                        cueBallController.firstShotGhost.ballNumber = ghostBall.ballNumber;

                        // Cleared so that the delayed ticks before isCueBallPlaced is set do not
                        // start another tween.
                        canPlaceCueBall = false;
                        StartCoroutine(WaitForCuePlacing(position));


                    }
                    // Runs on a later tick, after WaitForCuePlacing has set isCueBallPlaced when the
                    // move ends.
                    if (isCueBallPlaced)
                    {
                        cueInHand.SetActive(false);
                        cueBallController.SetCuePosition(0);
                        cue.SetActive(true);

                        // Clearing isFaul sends the next delayed tick into the normal-shot branch
                        // from this placed position.
                        isFaul = false;
                        faulCaseActive = true;
                        canPlaceCueBall = true;
                        isCueBallPlaced = false;
                    }
                }
                else
                {
                    if (canStartAIShot)
                    {
                        if (!faulCaseActive)
                        {
                            // Each shot kind copies different points from the AI's ghost ball into
                            // firstShotGhost; the ball number is copied for all kinds.
                            ghostBall = aiController.GetGhostBall();
                            
                            if (aiController.ballWithBallPot)
                            {
                                cueBallController.firstShotGhost.ghostBallPos = ghostBall.position;
                                cueBallController.firstShotGhost.firstBallPos = ghostBall.firstBallPos;
                                cueBallController.firstShotGhost.secondBallPos = ghostBall.secondBallPos;
                                cueBallController.firstShotGhost.secondBallsGhostPos = ghostBall.ballToHitPosition;
                                cueBallController.firstShotGhost.aiAimSpotPos = ghostBall.aiAimSpotPosisiton;
                                cueBallController.firstShotGhost.ball2Number = ghostBall.ball2number;
                            }
                            else if (aiController.isFromCushion && aiController.potFromCushion)
                            {
                                cueBallController.firstShotGhost.ghostBallPos = ghostBall.position;
                                cueBallController.firstShotGhost.ghostBallOnCushionPos = ghostBall.position;
                                cueBallController.firstShotGhost.ballToHitFromCushionPos = ghostBall.ballToHitPosition;
                                cueBallController.firstShotGhost.aiAimSpotPos = ghostBall.aiAimSpotPosisiton;

                            }
                            else if (aiController.isFromCushion)
                            {
                                cueBallController.firstShotGhost.ghostBallPos = ghostBall.position;
                                cueBallController.firstShotGhost.ghostBallOnCushionPos = ghostBall.position;
                                cueBallController.firstShotGhost.ballToHitFromCushionPos = ghostBall.ballToHitPosition;

                            }
                            else if (aiController.ballFirstCushionPot)
                            {
                                cueBallController.firstShotGhost.ghostBallOnCushionPos = ghostBall.position;
                                cueBallController.firstShotGhost.firstBallPos = ghostBall.firstBallPos;
                                cueBallController.firstShotGhost.ghostBallPos = ghostBall.ballToHitPosition;
                                cueBallController.firstShotGhost.aiAimSpotPos = ghostBall.aiAimSpotPosisiton;
                                
                            }
                            else {
                                cueBallController.firstShotGhost.ghostBallPos = ghostBall.position;
                                cueBallController.firstShotGhost.ballDirFirstHit = ghostBall.aiAimSpotPosisiton-ghostBall.position;
                            }
                            cueBallController.firstShotGhost.ballNumber = ghostBall.ballNumber;
                        }

                        
                        // Aims at ballToHitPosition for a ball-first cushion pot, otherwise at the
                        // ghost position, measured from the cue ball.
                        Vector2 direction = (aiController.ballFirstCushionPot ? ghostBall.ballToHitPosition : ghostBall.position) - (Vector2)tableController.cueBall.transform.position;
                        Vector2 v1 = Vector2.right, v2 = direction;
                        // The perpendicular of +x is (0,1), so the sign follows direction.y. For
                        // example, a direction of (0,-1) gives 90 × -1 = -90, and y = 0 counts as
                        // positive.
                        Vector2 perpendicular = new Vector2(-v1.y, v1.x);
                        float sign = ((Vector2.Dot(perpendicular, v2) < 0) ? -1.0f : 1.0f);
                        float angle = Vector2.Angle(v1, v2) * sign;
                        
                        
                        float prevAngle = cueBallController.cueAngle;

                        // Prevents another rotation from starting while WaitForRotation runs; it
                        // is re-armed after isAIShotDone.
                        canStartAIShot = false;
                        StartCoroutine(WaitForRotation(prevAngle, angle, ghostBall));
                    }
                    if (isAIShotDone)
                    {
                        // Once the AI has struck, the turn passes to NOBODY with the AI recorded
                        // as the shooter, and the AI's timer stops.
                        actualPlayer = Utils.PLAYER_NOBODY;
                        playerBeforeShot = Utils.PLAYER_AI;
                        uiController.StopRightTimer();
                        canStartAIShot = true;
                        isAIShotDone = false;
                    }
                }
                
            }
        }
        else if (actualPlayer == Utils.PLAYER_HUMAN) {
            if (isFirstStart)
            {
                isFirstStart = false;
            }
            else {
                if (shot)
                {
                    // On a ball-in-hand turn the hand marker is hidden before the strike.
                    if (isFaul)
                    {
                        cueInHand.SetActive(false);
                    }
                    shot = false;
                    isFaul = false;
                    cueBallController.Shot();
                    actualPlayer = Utils.PLAYER_NOBODY;
                    playerBeforeShot = Utils.PLAYER_HUMAN;
                }
                
            }
        }
        else if (actualPlayer == Utils.PLAYER_NOBODY)
        {  
            // Rules are applied only when every active ball and the cue ball have exactly zero
            // velocity, and the cue ball is not pocketed. ApplyRules may change actualPlayer, so
            // the timer is started for the resulting player. If it stays NOBODY, this check
            // repeats on the next tick.
            if (!IsBallsAreMoving() && !isCueBallInPocket)
            {

                ruleController.ApplyRules();
                aiController.aiBallType = aiBallType;
                if (actualPlayer == Utils.PLAYER_HUMAN)
                {
                    uiController.StartLeftTimer();
                }
                else if (actualPlayer == Utils.PLAYER_AI)
                {
                    uiController.StartRightTimer();
                }
            }



        }

    }


    /// <summary>
    /// Moves the cue ball and the hand marker to the AI's chosen spot over 0.5 s. The ball stays on
    /// layer 0 during the move and returns to layer 8 afterwards.
    /// </summary>
    IEnumerator WaitForCuePlacing(Vector2 newPosition) {
        tableController.cueBall.gameObject.layer = 0;

        // Stays true while the tween runs; the completion callback clears it so the loop can end.
        bool isMoveEnded = true;
        LeanTween.move(tableController.cueBall.gameObject, newPosition, 0.5f).setOnComplete(() => {
            isMoveEnded = false;
        });
        LeanTween.move(handController.cueBallInHandPosition.gameObject, newPosition, 0.5f);
        while (isMoveEnded)
        {
            yield return null;
        }
        tableController.cueBall.gameObject.layer = 8;

        isCueBallPlaced = true;
    }

    /// <summary>
    /// Tweens the cue to the target angle over 1.5 s, pulls it back by the shot distance, then
    /// strikes and marks the shot done.
    /// </summary>
    IEnumerator WaitForRotation(float prevAngle, float targetAngle, AIGhostBall ghostBall)
    {
        float rotationTime = 1.5f;

        //Cue Rotation
        if (targetAngle > 180) {
            targetAngle -= 360;
        }
        if (prevAngle > 180) {
            prevAngle -= 360;
        }
        bool isMoveEnded = true;
        LeanTween.value(prevAngle, targetAngle, rotationTime).setOnUpdate((float val) =>
        {

            cueBallController.RotateCueNoRaycast(val);
        }).setOnComplete(() => { isMoveEnded = false; });
        while (isMoveEnded)
        {
            yield return null;
        }

        isMoveEnded = true;
        float distance = aiController.CalculateDistance(ghostBall);
        distance = Mathf.Clamp01(distance);
        // The pull-back time is (1 - distance) clamped to 0.21 to 0.4. A distance of 0.9 gives
        // 0.21, and 0.5 gives 0.4. The forward stroke takes a fifth of that time.
        float timeTo = Mathf.Clamp(1f - distance, 0.1f+0.11f, 0.4f);
        LeanTween.value(0, distance, timeTo).setOnUpdate((float val) =>
        {

            cueBallController.SetCuePosition(val);
        })
            .setOnComplete(() => {
                LeanTween.value(distance, 0, timeTo*0.2f ).setOnUpdate((float val) =>
                {

                    cueBallController.SetCuePosition(val);
                }).setOnComplete(() => { isMoveEnded = false; });
            });

        while (isMoveEnded)
        {
            yield return null;
        }





        // The strike comes only after both tweens finish; the cue is then hidden and FixedUpdate
        // hands the turn over.
        aiController.Shoot(ghostBall);
        cue.SetActive(false);
        isAIShotDone = true;
    }

    /// <summary>
    /// Returns 1 for angles from 0 up to (not including) 180, and 2 for anything else, including
    /// negatives.
    /// </summary>
    int SectionNo(float angle)
    {
        int section;
        if (angle >= 0 && angle < 180)
            section = 1;
        else
            section = 2;
        
        return section;
    }

    IEnumerator WaitSeconds(float seconds)
    {
        waitActive = true;
        yield return new WaitForSeconds(seconds);
        canAIPlay = true;
    }

    /// <summary>
    /// Only flags the human strike and hides the cue, the aiming lines and the timer. The ball is
    /// actually hit on the next FixedUpdate tick.
    /// </summary>
    public void Shot()
    {
        shot = true;
        cue.SetActive(false);
        cueBallController.TurnOnLineRenderers(false);
        uiController.StopLeftTimer();
    }

    /// <summary>
    /// Inactive balls are skipped, and the cue ball is always checked. Any non-zero velocity,
    /// however small, counts as moving.
    /// </summary>
    bool IsBallsAreMoving()
    {
        bool areAnyMoving = false;
        for (int i = 0; i < tableController.balls.Length; i++)
        {
            if (tableController.balls[i].gameObject.activeInHierarchy)
            {
                float ballMagnitude = tableController.ballRigidBodies[i].velocity.magnitude;
                if (ballMagnitude != 0)
                {
                    areAnyMoving = true;
                }
            }
        }
        float magnitude = tableController.cueRigidbody2D.velocity.magnitude;
        if (magnitude != 0)
        {
            areAnyMoving = true;
        }
        return areAnyMoving;
    }

    /// <summary>
    /// Uses playerBeforeShot rather than actualPlayer, so it still names the shooter's type while
    /// actualPlayer is NOBODY.
    /// </summary>
    public int ActualPlayerBallType()
    {
        if (playerBeforeShot == Utils.PLAYER_AI)
        {
            return aiController.aiBallType;
        }
        else {
            return userBallType;
        }
    }

    /// <summary>
    /// Any value other than PLAYER_AI, including NOBODY, hands the turn to the AI.
    /// </summary>
    public void SwitchPlayers() {
        if (actualPlayer == Utils.PLAYER_AI)
        {
            actualPlayer = Utils.PLAYER_HUMAN;
            uiController.StartLeftTimer();
        }
        else {
            actualPlayer = Utils.PLAYER_AI;
            uiController.StartRightTimer();
        }
    }

}
