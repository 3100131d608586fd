/*
 * Picks and plays the computer player's shot in a 2D pool game. GetGhostBall builds lists of
 * AIGhostBall candidates from the active balls the AI may target, trims them with angle tests and
 * circle casts, and takes a random entry from the first non-empty list in a fixed priority order.
 * It also sets one of the shot-kind flags. Shoot later reads those flags through CalculateDistance
 * to scale the force, so a shot must be chosen on this instance before Shoot runs. Start must run
 * first, because it builds the layer masks and aim-spot array that the cushion-first search uses.
 * GetBallInHandGhostBall separately samples random cue-ball placements behind target balls for
 * ball-in-hand turns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class AI : MonoBehaviour
{
    // ************** Game Controller ****************
    [Header("Game Controller")]
    public GameController gameController;
    // ************** Cue Ball ****************
    [Header("Cue Ball")]
    public Ball cueBall;
    // ************** Balls ****************
    [Space(5)]
    [Header("Balls")]
    public Ball[] balls;
    // ************** Pocket Aim Spot ****************
    [Space(5)]
    [Header("Pocket Aim Spots")]
    public Transform[] pocketAimSpots;
    // ************** AI Ball Type ****************
    [Space(5)]
    [Header("AI Ball Type")]
    public int aiBallType;
    // ************** Cushion Markers ****************
    [Space(5)]
    [Header("AI Cushion Markers")]
    public Transform topCushionMarkerTransform;
    /// <summary>
    /// GetBallInHandGhostBall reads these four markers on every call. Only the top marker's y, the
    /// bottom's y, the left's x and the right's x matter: together they form the rectangle a placed
    /// cue ball must stay inside.
    /// </summary>
    public Transform bottomCushionMarkerTransform;
    public Transform leftCushionMarkerTransform;
    public Transform rightCushionMarkerTransform;

    // ************** AI Aim spot positions ****************
    [Space(5)]
    [Header("AI Aim spot positions")]
    public Transform topLeft;
    /// <summary>
    /// Start packs these six into aiAimSpotPositions as indices 0 to 5, in declaration order.
    /// GetBallsCloseToHoles uses the four corner ones as thresholds: a ball counts as near a corner
    /// hole when it lies beyond the spot on both axes.
    /// </summary>
    public Transform topMiddle;
    public Transform topRight;
    public Transform bottomLeft;
    public Transform bottomMiddle;
    public Transform bottomRight;

    // ************** Position of the holes ****************
    [Space(5)]
    [Header("hole positions")]
    public Transform topLeftHole;
    /// <summary>
    /// The four corner holes are the aim targets GetBallsCloseToHoles assigns when a ball sits
    /// inside the matching corner region.
    /// </summary>
    public Transform topMiddleHole;
    public Transform topRightHole;
    public Transform bottomLeftHole;
    public Transform bottomMiddleHole;
    public Transform bottomRightHole;

    /// <summary>
    /// Shot-kind flags. GetGhostBall and GetBallInHandGhostBall both clear all six, and
    /// GetGhostBall then sets the ones that match the chosen category. CalculateDistance tests them
    /// in the order isNoAimedShot, isClearShot, isFromCushion, ballFirstCushionPot,
    /// ballWithBallPot, so the earliest set flag decides the force formula. Shoot also reads
    /// ballFirstCushionPot to choose its aim point.
    /// </summary>
    [Space(5)]
    public bool isFromCushion;
    public bool potFromCushion;
    public bool ballWithBallPot;
    public bool isNoAimedShot;
    public bool isClearShot;
    public bool ballFirstCushionPot;

    [HideInInspector]
    public bool showGhostBalls;
    [HideInInspector]
    public bool showGhostBallByAngle;
    [HideInInspector]
    public bool showGhostBallNoCueBlock;
    [HideInInspector]
    public bool showGhostBallNoBlock;
    [HideInInspector]
    public bool showGhostBall;
    [HideInInspector]
    public bool showCushionGhostBalls;

    /// <summary>
    /// Holds the most recently chosen shot; both selection methods assign this field and return it.
    /// GetGhostBall assigns null here, so AIGhostBall is a reference type, and edits made to the
    /// chosen shot also change the list entry it came from.
    /// </summary>
    private AIGhostBall ghostBall = new AIGhostBall();

    private Vector2 ghostBallPostion;

    // ************** Shot Force ****************
    [Space(5)]
    [Header("Shot force properties")]
    public float basicShotForce = 1000f;
    public float bonusShotForce = 650f;
    public float shotForceCoef;

    // ************** AI Shot Coef ****************
    [Space(5)]
    [Header("AI Shot Coefs")]
    public float aiForceCoef = 100f;
    // ************** Cushion Markers Position ****************
    private Vector2 topCushionMarker;
    private Vector2 bottomCushionMarker;
    private Vector2 leftCushionMarker;
    private Vector2 rightCushionMarker;

    // ************** Layer Masks ****************
    LayerMask aiBallCushionPotLM;
    LayerMask aiBallCushionPotIgnoredLM;
    /// <summary>
    /// Index order is fixed by Start: 0 topLeft, 1 topMiddle, 2 topRight, 3 bottomLeft, 4
    /// bottomMiddle, 5 bottomRight. GetGhostBallsFromCushionBallFirstPot picks its cushion
    /// directions by these indices.
    /// </summary>
    private Transform[] aiAimSpotPositions;

    private CueBallController cueBallController;

    void Start()
    {
        print("AI");

        // use ExtendedCollider Layer and only this layer, raycast of the "aiBallCushionPotLM" layer will hit only this layer and ignore all the others
        aiBallCushionPotLM = 1 << LayerMask.NameToLayer("ExtendedCollider");
        // Complement mask covering every layer except ExtendedCollider and BallTouch. The
        // ball-to-cushion cast in the cushion-first pot search uses it, so that cast can stop on
        // any other layer.
        aiBallCushionPotIgnoredLM = ~(1 << LayerMask.NameToLayer("ExtendedCollider") | 1 << LayerMask.NameToLayer("BallTouch"));
        // The order here is what the index-based cushion directions in
        // GetGhostBallsFromCushionBallFirstPot depend on, so reordering this array changes which
        // cushions are tried for each spot.
        aiAimSpotPositions = new Transform[] { topLeft, topMiddle, topRight, bottomLeft, bottomMiddle, bottomRight };

        cueBallController = cueBall.GetComponent<CueBallController>();
    }

    // Listing all possible shots with a ball
    public List<AIGhostBall> GetGhostBalls()
    {
        // Produces one candidate for every pocket aim spot paired with every eligible ball, for
        // example 6 spots × 7 balls = 42 entries. No blocking test is applied here; the filter
        // methods below do that.
        List<AIGhostBall> ghostBalls = new List<AIGhostBall>();
        for (int i = 0; i < pocketAimSpots.Length; i++)
        {
            for (int j = 0; j < balls.Length; j++)
            {
                // search only for AI ball type, if AI has retard balls...
                if ((((balls[j].ballType == aiBallType) && balls[j].gameObject.activeInHierarchy) || (aiBallType == Utils.NEUTRAL && balls[j].ballType != Utils.BLACK_BALL && balls[j].gameObject.activeInHierarchy)))
                {
                    // A ball is eligible when it is active in the hierarchy and either has
                    // aiBallType or, when aiBallType is NEUTRAL, has any type except BLACK_BALL.
                    // Every candidate builder in this class repeats this test.
                    Vector2 ballPos = balls[j].transform.position;
                    // The ghost position is where the cue ball's centre must be at contact: two
                    // ball radii behind the ball, on the line from the aim spot through the ball.
                    // Example: ball at (0,0), radius 0.2, spot at (3,4); the unit direction is
                    // (0.6,0.8), so the ghost sits at (-0.24,-0.32).
                    Vector2 newPos = ballPos - (balls[j].radius * 2) * (((Vector2)pocketAimSpots[i].position - ballPos).normalized);
                    AIGhostBall ghostBall = new AIGhostBall();
                    ghostBall.position = newPos;
                    ghostBall.aiAimSpotPosisiton = pocketAimSpots[i].position;
                    ghostBall.ballToHitPosition = balls[j].transform.position;
                    ghostBall.ballNumber = balls[j].ballNumber;
                    ghostBalls.Add(ghostBall);
                }
            }
        }
        return ghostBalls;
    }

    // Showing shots are only with a certain angle
    public List<AIGhostBall> GetGhostBallsByAngle(float bottomAngle, float topAngle, List<AIGhostBall> ghostBalls)
    {
        List<AIGhostBall> ghostBallsByAngle = new List<AIGhostBall>();
        for (int i = 0; i < ghostBalls.Count; i++)
        {
            // The angle is measured at the ghost position, between the direction back to the cue
            // ball and the direction on to the aim spot. A value of 180 means cue ball, ghost and
            // spot are collinear, which is a straight shot.
            Vector2 cueBallDir = ((Vector2)cueBall.transform.position - ghostBalls[i].position);
            Vector2 ghostBallDir = (ghostBalls[i].aiAimSpotPosisiton - ghostBalls[i].position);
            float angle = Vector2.Angle(cueBallDir.normalized, ghostBallDir.normalized);
            // Vector2.Angle returns an unsigned value from 0 to 180, so with the 140–220 range
            // passed by GetGhostBall only the lower bound filters. A shot passes when the cue path
            // bends at most 40° at the ghost. Example: cue at (-2,0), ghost at (0,0), spot at
            // (3,0) gives 180, so it is kept.
            if (angle >= bottomAngle && angle <= topAngle)
            {
                ghostBallsByAngle.Add(ghostBalls[i]);
            }
        }
        return ghostBallsByAngle;
    }

    // Showing shots are only with no cue ball obstacle
    public List<AIGhostBall> GetGhostBallsNoCueBlock(List<AIGhostBall> ghostBalls)
    {
        // Keeps a shot only when a cue-ball-sized circle cast from the cue ball to the ghost
        // position hits nothing outside the ignored layers. An empty input gives an empty list.
        List<AIGhostBall> ghostBallsNoCueBlock = new List<AIGhostBall>();
        if (ghostBalls.Count != 0)
        {
            for (int i = 0; i < ghostBalls.Count; i++)
            {
                // check if there is any obstacle between cueBall and ghostBall and if true, we continue without adding this shot
                if (IsObstacleBetweenTwoPositionIgnoredLayer(cueBall.transform.position, ghostBalls[i].position))
                {
                    continue;
                }
                // if none of the continue issue has occured, add the shot 
                ghostBallsNoCueBlock.Add(ghostBalls[i]);
            }
        }

        return ghostBallsNoCueBlock;
    }

    // Showing shots are only with no ball obstacle
    public List<AIGhostBall> GetGhostBallsNoBallHoleBlock(List<AIGhostBall> ghostBalls)
    {
        // Same test as the cue-block filter, but along the object ball's own path from its centre
        // to the aim spot.
        List<AIGhostBall> ghostBallsNoBallHoleBlock = new List<AIGhostBall>();
        if (ghostBalls.Count != 0)
        {
            for (int i = 0; i < ghostBalls.Count; i++)
            {
                // check if there is any obstacle between the ball to hit and the aim spot and if true, we continue without adding this shot
                if (IsObstacleBetweenTwoPositionIgnoredLayer(ghostBalls[i].ballToHitPosition, ghostBalls[i].aiAimSpotPosisiton))
                {
                    continue;
                }
                // if none of the continue issue has occured, add the shot 
                ghostBallsNoBallHoleBlock.Add(ghostBalls[i]);
            }
        }

        return ghostBallsNoBallHoleBlock;
    }

    // Showing shots are only with a good lock
    // We need a color verification to know if a ball is blocked with another ball
    public List<AIGhostBall> GetGhostBallsNoCueBlockGoodBallLock(List<AIGhostBall> ghostBallsNoCueBlock)
    {
        // looking for invert color of AI ball and if it's "Black_ball"
        int invertBallType;
        // invertBallType is the group the AI must not touch first. Striped maps to full; every
        // other aiBallType, including BLACK_BALL and NEUTRAL, maps to striped.
        if (aiBallType == Utils.STRIPED_BALL) invertBallType = Utils.FULL_BALL;
        else invertBallType = Utils.STRIPED_BALL;

        List<AIGhostBall> ghostBallsNoBallObstacle = new List<AIGhostBall>();

        for (int i = 0; i < ghostBallsNoCueBlock.Count; i++)
        {
            // Direction from ball to hit to AI aimSpot
            Vector2 ballToHitPos = ghostBallsNoCueBlock[i].ballToHitPosition;
            Vector2 aiAimSpot = ghostBallsNoCueBlock[i].aiAimSpotPosisiton;

            Vector2 relativeDir = (aiAimSpot - ballToHitPos).normalized;
            float relativeDist = Vector2.Distance(ballToHitPos, aiAimSpot);
            // Created a circlecast from ball to hit to AI aimSpot using relative direction and distance
            RaycastHit2D hit = Physics2D.CircleCast(ballToHitPos, cueBall.radius, relativeDir, relativeDist, LayerMask.GetMask("Ball"));
            // Looping the logic if AI's ball type is black ball
            if (aiBallType == Utils.BLACK_BALL)
            {
                // If the hit is not null and the hit's object is not another ball
                if (hit && !hit.transform.GetComponent<Ball>())
                {
                    // For the black ball, the shot is kept only when the cast hits an object that
                    // carries no Ball component.
                    ghostBallsNoBallObstacle.Add(ghostBallsNoCueBlock[i]);
                }
            }
            // If it's not black ball anymore
            else
            {
                // use circlecast only on balls and manage not to touch first AI's ball color
                if (hit)
                {
                    Ball ball = hit.transform.GetComponent<Ball>();
                    if (ball)
                    {
                        int ballType = ball.ballType;
                        // For other types, the shot is kept only when the first ball hit belongs
                        // neither to the opponent's group nor is the black. A cast that hits
                        // nothing adds no entry. GetGhostBall uses these entries as non-potting
                        // contact shots.
                        if (ballType != invertBallType && ballType != Utils.BLACK_BALL)
                        {
                            ghostBallsNoBallObstacle.Add(ghostBallsNoCueBlock[i]);
                        }
                    }
                }
            }

        }

        return ghostBallsNoBallObstacle;
    }

    // Listing all possible shots with no angle but a clear shot
    private List<AIGhostBall> GetGhostBallsNoAngleNoCueBlock(Vector2 cuePosition)
    {
        // Builds up to five contact shots per eligible ball from the given cue position: one
        // straight-on hit and four glancing hits. Every entry stores the ball's own centre as both
        // ballToHitPosition and aiAimSpotPosisiton, so these shots only aim to make contact.
        List<AIGhostBall> ghostBallsNoAngleNoCueBlock = new List<AIGhostBall>();
        float cueBallRadius = cueBall.radius;
        for (int i = 0; i < balls.Length; i++)
        {
            if (((balls[i].ballType == aiBallType) && balls[i].gameObject.activeInHierarchy) || (aiBallType == Utils.NEUTRAL && balls[i].ballType != Utils.BLACK_BALL && balls[i].gameObject.activeInHierarchy))
            {
                // Cue position is the given cue ball position
                Vector2 cueBallPos = cuePosition;
                Vector2 ballPos = balls[i].transform.position;
                // Ghostball position to hit ball with direct collision
                Vector2 newPos = ballPos - (cueBallRadius * 2) * ((ballPos - cueBallPos).normalized);

                if (!IsBallBetweenTwoPosition(cueBallPos, newPos))
                {
                    AIGhostBall ghostBall = new AIGhostBall();
                    ghostBall.position = newPos;
                    ghostBall.ballToHitPosition = balls[i].transform.position;
                    ghostBall.aiAimSpotPosisiton = balls[i].transform.position;
                    ghostBall.ballNumber = balls[i].ballNumber;
                    ghostBallsNoAngleNoCueBlock.Add(ghostBall);
                }


                // Angle perpendicular to cueball in direction of ball
                Vector2 ballDir = ((Vector2)balls[i].transform.position - cueBallPos).normalized;
                // The perpendicular is the ball direction rotated 90° counterclockwise. The four
                // casts below aim at points offset sideways from the ball's centre by -1, -1.5, +1
                // and +1.5 cue radii along it. Example: ball direction (1,0) gives perpendicular
                // (0,1), so the first aim point is (bx, by - r).
                Vector2 perpendicularDir = new Vector2(-ballDir.y, ballDir.x);

                Vector2 newCheckedDir;
                LayerMask LMAll = ~((1 << LayerMask.NameToLayer("BallTouch")));

                newCheckedDir = (((Vector2)balls[i].transform.position + perpendicularDir * (-cueBallRadius)) - cueBallPos).normalized;
                RaycastHit2D hit = Physics2D.CircleCast(cueBallPos, cueBallRadius, newCheckedDir, 100, LMAll);
                // hit.point plus the radius along hit.normal is the cue ball's centre at the
                // moment the cast touches whatever it hit.
                Vector2 ghostBallPos = hit.point + (cueBallRadius * hit.normal);

                // The glancing candidate is accepted only when the cast's first hit is on layer 8,
                // carries a Ball whose type equals aiBallType exactly, and the path to the contact
                // is clear. Under NEUTRAL this compares against NEUTRAL itself, unlike the
                // eligibility test. ballToHitPosition still records balls[i], even if the cast
                // touched another ball of the same type.
                if (hit.transform.gameObject.layer == 8 && hit.transform.gameObject.GetComponent<Ball>().ballType == aiBallType && !IsBallBetweenTwoPosition(cueBallPos, ghostBallPos))
                {
                    AIGhostBall ghostBall = new AIGhostBall();
                    ghostBall.position = ghostBallPos;
                    ghostBall.ballToHitPosition = balls[i].transform.position;
                    ghostBall.aiAimSpotPosisiton = balls[i].transform.position;
                    ghostBall.ballNumber = balls[i].ballNumber;
                    ghostBallsNoAngleNoCueBlock.Add(ghostBall);
                }

                // Angle perpendicular to cueball in opposite direction of ball at 45°
                newCheckedDir = (((Vector2)balls[i].transform.position + perpendicularDir * -cueBallRadius * 1.5f) - cueBallPos).normalized;
                hit = Physics2D.CircleCast(cueBallPos, cueBallRadius, newCheckedDir, 100, LMAll);
                Vector2 ghostBallPos2 = hit.point + (cueBallRadius * hit.normal);
                if (hit.transform.gameObject.layer == 8 && hit.transform.gameObject.GetComponent<Ball>().ballType == aiBallType && !IsBallBetweenTwoPosition(cueBallPos, ghostBallPos2))
                {
                    AIGhostBall ghostBall = new AIGhostBall();
                    ghostBall.position = ghostBallPos2;
                    ghostBall.ballToHitPosition = balls[i].transform.position;
                    ghostBall.aiAimSpotPosisiton = balls[i].transform.position;
                    ghostBall.ballNumber = balls[i].ballNumber;
                    ghostBallsNoAngleNoCueBlock.Add(ghostBall);
                }

                // Angle perpendicular to cueball in opposite direction of ball
                newCheckedDir = (((Vector2)balls[i].transform.position + perpendicularDir * cueBallRadius) - cueBallPos).normalized;
                hit = Physics2D.CircleCast(cueBallPos, cueBallRadius, newCheckedDir, 100, LMAll);
                Vector2 ghostBallPos3 = hit.point + (cueBallRadius * hit.normal);
                if (hit.transform.gameObject.layer == 8 && hit.transform.gameObject.GetComponent<Ball>().ballType == aiBallType && !IsBallBetweenTwoPosition(cueBallPos, ghostBallPos3))
                {
                    AIGhostBall ghostBall = new AIGhostBall();
                    ghostBall.position = ghostBallPos3;
                    ghostBall.ballToHitPosition = balls[i].transform.position;
                    ghostBall.aiAimSpotPosisiton = balls[i].transform.position;
                    ghostBall.ballNumber = balls[i].ballNumber;
                    ghostBallsNoAngleNoCueBlock.Add(ghostBall);
                }

                // Angle perpendicular to cueball in opposite direction of ball at 45°
                newCheckedDir = (((Vector2)balls[i].transform.position + perpendicularDir * cueBallRadius * 1.5f) - cueBallPos).normalized;
                hit = Physics2D.CircleCast(cueBallPos, cueBallRadius, newCheckedDir, 100, LMAll);
                Vector2 ghostBallPos4 = hit.point + (cueBallRadius * hit.normal);
                if (hit.transform.gameObject.layer == 8 && hit.transform.gameObject.GetComponent<Ball>().ballType == aiBallType && !IsBallBetweenTwoPosition(cueBallPos, ghostBallPos4))
                {
                    AIGhostBall ghostBall = new AIGhostBall();
                    ghostBall.position = ghostBallPos4;
                    ghostBall.ballToHitPosition = balls[i].transform.position;
                    ghostBall.aiAimSpotPosisiton = balls[i].transform.position;
                    ghostBall.ballNumber = balls[i].ballNumber;
                    ghostBallsNoAngleNoCueBlock.Add(ghostBall);
                }

            }
        }
        return ghostBallsNoAngleNoCueBlock;
    }

    /// <summary>
    /// Chooses where to place the cue ball on a ball-in-hand turn. The first round samples five
    /// placements per aim spot and eligible ball: one straight behind the ball at 5–8 radii, and
    /// four rotated around the ball by 5–15° or 15–20° in either direction. Samples outside the
    /// shrunk table, on top of a ball, or with a blocked cue or pocket path are dropped. A second,
    /// closer round runs only if nothing survives the first. The returned ballInHandPosition is the
    /// placement.
    /// </summary>
    public AIGhostBall GetBallInHandGhostBall()
    {
        // Reset the boolean
        isFromCushion = false;
        potFromCushion = false;
        ballWithBallPot = false;
        isNoAimedShot = false;
        isClearShot = false;
        ballFirstCushionPot = false;
        // The markers are copied on every call so that the bounds follow the current transform
        // positions.
        topCushionMarker = topCushionMarkerTransform.position;
        bottomCushionMarker = bottomCushionMarkerTransform.position;
        leftCushionMarker = leftCushionMarkerTransform.position;
        rightCushionMarker = rightCushionMarkerTransform.position;
        // The list that will contain the desired shots
        List<AIGhostBall> randomSpotGhostBall = new List<AIGhostBall>();
        // cueball's radius, i will use the same cue ball size to randomize cue position
        float cueBallRadius = cueBall.radius * 1.5f;

        // For every possible aimSpot
        for (int i = 0; i < pocketAimSpots.Length; i++)
        {
            // For every ball
            for (int j = 0; j < balls.Length; j++)
            {
                // search only for AI ball type, if AI has retard balls...
                if ((((balls[j].ballType == aiBallType) && balls[j].gameObject.activeInHierarchy) || (aiBallType == Utils.NEUTRAL && balls[j].ballType != Utils.BLACK_BALL && balls[j].gameObject.activeInHierarchy)))
                {
                    // ghostball is the cue position
                    Vector2 ballPos = balls[j].transform.position;
                    Vector2 ghostBallPosition = ballPos - (balls[j].radius * 2) * (((Vector2)pocketAimSpots[i].position - ballPos).normalized);
                    // Try a ball in hand shot without changing the cue ball's angle
                    Vector2 cueBallPos = ballPos - (balls[j].radius * UnityEngine.Random.Range(5f, 8f)) * (((Vector2)pocketAimSpots[i].position - ballPos).normalized);
                    if (cueBallPos.x < (rightCushionMarker.x - cueBallRadius) && cueBallPos.x > (leftCushionMarker.x + cueBallRadius) && cueBallPos.y < (topCushionMarker.y - cueBallRadius) && cueBallPos.y > (bottomCushionMarker.y + cueBallRadius))
                    {
                        AIGhostBall ghostBall = new AIGhostBall();
                        ghostBall.position = ghostBallPosition;
                        ghostBall.aiAimSpotPosisiton = pocketAimSpots[i].position;
                        ghostBall.ballToHitPosition = balls[j].transform.position;
                        ghostBall.ballInHandPosition = cueBallPos;
                        ghostBall.ballNumber = balls[j].ballNumber;
                        randomSpotGhostBall.Add(ghostBall);
                    }
                    // Try a shot and change the cue ball's angle
                    Vector2 ballPos1 = ballPos - (balls[j].radius * UnityEngine.Random.Range(5f, 8f)) * (((Vector2)pocketAimSpots[i].position - ballPos).normalized);
                    // We rotate around the ball to change the angle then offset it.
                    cueBallPos = RotatePointAroundPivot(ballPos1, ballPos, new Vector3(0, 0, UnityEngine.Random.Range(5f, 15f)));
                    if (cueBallPos.x < (rightCushionMarker.x - cueBallRadius) && cueBallPos.x > (leftCushionMarker.x + cueBallRadius) && cueBallPos.y < (topCushionMarker.y - cueBallRadius) && cueBallPos.y > (bottomCushionMarker.y + cueBallRadius))
                    {
                        AIGhostBall ghostBall1 = new AIGhostBall();
                        ghostBall1.position = ghostBallPosition;
                        ghostBall1.aiAimSpotPosisiton = pocketAimSpots[i].position;
                        ghostBall1.ballToHitPosition = balls[j].transform.position;
                        ghostBall1.ballInHandPosition = cueBallPos;
                        ghostBall1.ballNumber = balls[j].ballNumber;
                        randomSpotGhostBall.Add(ghostBall1);
                    }
                    
                    ballPos1 = ballPos - (balls[j].radius * UnityEngine.Random.Range(5f, 8f)) * (((Vector2)pocketAimSpots[i].position - ballPos).normalized);
                    cueBallPos = RotatePointAroundPivot(ballPos1, ballPos, new Vector3(0, 0, UnityEngine.Random.Range(15, 20f)));
                    if (cueBallPos.x < (rightCushionMarker.x - cueBallRadius) && cueBallPos.x > (leftCushionMarker.x + cueBallRadius) && cueBallPos.y < (topCushionMarker.y - cueBallRadius) && cueBallPos.y > (bottomCushionMarker.y + cueBallRadius))
                    {
                        AIGhostBall ghostBall2 = new AIGhostBall();
                        ghostBall2.position = ghostBallPosition;
                        ghostBall2.aiAimSpotPosisiton = pocketAimSpots[i].position;
                        ghostBall2.ballToHitPosition = balls[j].transform.position;
                        ghostBall2.ballInHandPosition = cueBallPos;
                        ghostBall2.ballNumber = balls[j].ballNumber;
                        randomSpotGhostBall.Add(ghostBall2);
                    }

                    ballPos1 = ballPos - (balls[j].radius * UnityEngine.Random.Range(5f, 8f)) * (((Vector2)pocketAimSpots[i].position - ballPos).normalized);
                    // Negative angles give the clockwise mirror of the two counterclockwise
                    // samples, so every ball gets placements on both sides of its pot line.
                    cueBallPos = RotatePointAroundPivot(ballPos1, ballPos, new Vector3(0, 0, -UnityEngine.Random.Range(5f, 15f)));
                    if (cueBallPos.x < (rightCushionMarker.x - cueBallRadius) && cueBallPos.x > (leftCushionMarker.x + cueBallRadius) && cueBallPos.y < (topCushionMarker.y - cueBallRadius) && cueBallPos.y > (bottomCushionMarker.y + cueBallRadius))
                    {
                        AIGhostBall ghostBall3 = new AIGhostBall();
                        ghostBall3.position = ghostBallPosition;
                        ghostBall3.aiAimSpotPosisiton = pocketAimSpots[i].position;
                        ghostBall3.ballToHitPosition = balls[j].transform.position;
                        ghostBall3.ballInHandPosition = cueBallPos;
                        ghostBall3.ballNumber = balls[j].ballNumber;
                        randomSpotGhostBall.Add(ghostBall3);
                    }

                    ballPos1 = ballPos - (balls[j].radius * UnityEngine.Random.Range(5f, 8f)) * (((Vector2)pocketAimSpots[i].position - ballPos).normalized);
                    cueBallPos = RotatePointAroundPivot(ballPos1, ballPos, new Vector3(0, 0, -UnityEngine.Random.Range(15, 20f)));
                    if (cueBallPos.x < (rightCushionMarker.x - cueBallRadius) && cueBallPos.x > (leftCushionMarker.x + cueBallRadius) && cueBallPos.y < (topCushionMarker.y - cueBallRadius) && cueBallPos.y > (bottomCushionMarker.y + cueBallRadius))
                    {
                        AIGhostBall ghostBall4 = new AIGhostBall();
                        ghostBall4.position = ghostBallPosition;
                        ghostBall4.aiAimSpotPosisiton = pocketAimSpots[i].position;
                        ghostBall4.ballToHitPosition = balls[j].transform.position;
                        ghostBall4.ballInHandPosition = cueBallPos;
                        ghostBall4.ballNumber = balls[j].ballNumber;
                        randomSpotGhostBall.Add(ghostBall4);
                    }
                }
            }
        }

        // To make sure a ball is not all around another ball
        List<AIGhostBall> randomSpotGhostBallNoAround = new List<AIGhostBall>();
        // A sample is dropped when IsBallOnPosition finds any entry of balls within 0.34 of the
        // placement. isAround is set back to true after each sample, so one overlap rejects only
        // that sample.
        bool isAround = true;
        for (int k = 0; k < randomSpotGhostBall.Count; k++)
        {
            for (int l = 0; l < balls.Length; l++)
            {
                if (IsBallOnPosition(randomSpotGhostBall[k].ballInHandPosition, balls[l].transform.position))
                {
                    isAround = false;
                }
            }
            if (isAround)
            {
                randomSpotGhostBallNoAround.Add(randomSpotGhostBall[k]);
            }
            isAround = true;
        }

        // From all the list we keep shots with no blockage between the cue and the ghostball
        List<AIGhostBall> randomSpotGhostBallNoCueBlock = new List<AIGhostBall>();
        // Keeps placements whose circle cast from the placed cue position to the ghost position
        // hits nothing outside the ignored layers.
        for (int k = 0; k < randomSpotGhostBallNoAround.Count; k++)
        {
            if (IsObstacleBetweenTwoPositionIgnoredLayer(randomSpotGhostBallNoAround[k].ballInHandPosition, randomSpotGhostBallNoAround[k].position))
            {
                continue;
            }
            randomSpotGhostBallNoCueBlock.Add(randomSpotGhostBallNoAround[k]);
        }
        // For all of these, we keep those without sticks or balls
        List<AIGhostBall> randomSpotGhostBallNoSTickBallBlock = new List<AIGhostBall>();

        // Keeps, from the previous list, those whose object ball also has a clear path from its
        // centre to the aim spot.
        for (int k = 0; k < randomSpotGhostBallNoCueBlock.Count; k++)
        {
            if (IsObstacleBetweenTwoPositionIgnoredLayer(randomSpotGhostBallNoCueBlock[k].ballToHitPosition, randomSpotGhostBallNoCueBlock[k].aiAimSpotPosisiton))
            {
                continue;
            }
            randomSpotGhostBallNoSTickBallBlock.Add(randomSpotGhostBallNoCueBlock[k]);
        }


        System.Random rand = new System.Random();
        // Pick a random shot from the most valid list first, then from the less valid one
        if (randomSpotGhostBallNoSTickBallBlock.Count != 0)
        {
            // The strictest non-empty list is drawn from first. If every pocket path is blocked,
            // the next check falls back to a placement that can at least reach the ghost position.
            ghostBall = randomSpotGhostBallNoSTickBallBlock[rand.Next(randomSpotGhostBallNoSTickBallBlock.Count)];
            return ghostBall;
        }
        if (randomSpotGhostBallNoCueBlock.Count != 0)
        {
            ghostBall = randomSpotGhostBallNoCueBlock[rand.Next(randomSpotGhostBallNoCueBlock.Count)];
            return ghostBall;
        }

        /*
        Do the same with the cue ball placed closer to the ball, if those still didn't work.
        */
        for (int i = 0; i < pocketAimSpots.Length; i++)
        {
            // The second round appends to the same randomSpotGhostBall list, so the first round's
            // samples are filtered again together with the new ones.
            for (int j = 0; j < balls.Length; j++)
            {
                // search only for AI ball type, if AI has retard balls...
                if ((((balls[j].ballType == aiBallType) && balls[j].gameObject.activeInHierarchy) || (aiBallType == Utils.NEUTRAL && balls[j].ballType != Utils.BLACK_BALL && balls[j].gameObject.activeInHierarchy)))
                {
                    Vector2 ballPos = balls[j].transform.position;
                    Vector2 ghostBallPosition = ballPos - (balls[j].radius * 2) * ((Vector2)pocketAimSpots[i].position - ballPos).normalized;

                    // The placement sits only 2.1–3 ball radii behind the ball. Example: radius
                    // 0.2 puts it 0.42–0.6 behind the ball, which is 0.02–0.2 behind the 0.4-deep
                    // ghost position. No rotated samples are tried in this round.
                    Vector2 cueBallPos = ballPos - (balls[j].radius * UnityEngine.Random.Range(2.1f, 3f)) * ((Vector2)pocketAimSpots[i].position - ballPos).normalized;
                    if (cueBallPos.x < rightCushionMarker.x - cueBallRadius && cueBallPos.x > leftCushionMarker.x + cueBallRadius && cueBallPos.y < topCushionMarker.y - cueBallRadius && cueBallPos.y > bottomCushionMarker.y + cueBallRadius)
                    {
                        AIGhostBall ghostBall = new AIGhostBall();
                        ghostBall.position = ghostBallPosition;
                        ghostBall.aiAimSpotPosisiton = pocketAimSpots[i].position;
                        ghostBall.ballToHitPosition = balls[j].transform.position;
                        ghostBall.ballInHandPosition = cueBallPos;
                        ghostBall.ballNumber = balls[j].ballNumber;
                        randomSpotGhostBall.Add(ghostBall);
                    }
                }
            }
        }

        // To make sure a ball is not all around another ball
        randomSpotGhostBallNoAround = new List<AIGhostBall>();
        // The overlap, cue-path and pocket-path filters repeat exactly as in the first round, over
        // the enlarged list.
        isAround = true;
        for (int k = 0; k < randomSpotGhostBall.Count; k++)
        {
            for (int l = 0; l < balls.Length; l++)
            {
                if (IsBallOnPosition(randomSpotGhostBall[k].ballInHandPosition, balls[l].transform.position))
                {
                    isAround = false;
                }
            }
            if (isAround)
            {
                randomSpotGhostBallNoAround.Add(randomSpotGhostBall[k]);
            }
            isAround = true;
        }

        // From all the list we keep shots with no blockage between the cue and the ghostball
        randomSpotGhostBallNoCueBlock = new List<AIGhostBall>();
        for (int k = 0; k < randomSpotGhostBallNoAround.Count; k++)
        {
            if (IsObstacleBetweenTwoPositionIgnoredLayer(randomSpotGhostBallNoAround[k].ballInHandPosition, randomSpotGhostBallNoAround[k].position))
            {
                continue;
            }
            randomSpotGhostBallNoCueBlock.Add(randomSpotGhostBallNoAround[k]);
        }

        // For all of these, we keep those without sticks or balls
        randomSpotGhostBallNoSTickBallBlock = new List<AIGhostBall>();

        for (int k = 0; k < randomSpotGhostBallNoCueBlock.Count; k++)
        {
            if (IsObstacleBetweenTwoPositionIgnoredLayer(randomSpotGhostBallNoCueBlock[k].ballToHitPosition, randomSpotGhostBallNoCueBlock[k].aiAimSpotPosisiton))
            {
                continue;
            }
            randomSpotGhostBallNoSTickBallBlock.Add(randomSpotGhostBallNoCueBlock[k]);
        }

        if (randomSpotGhostBallNoSTickBallBlock.Count != 0)
        {
            ghostBall = randomSpotGhostBallNoSTickBallBlock[rand.Next(randomSpotGhostBallNoSTickBallBlock.Count)];
            return ghostBall;
        }
        if (randomSpotGhostBallNoCueBlock.Count != 0)
        {
            ghostBall = randomSpotGhostBallNoCueBlock[rand.Next(randomSpotGhostBallNoCueBlock.Count)];
            return ghostBall; 
        }

        // If none work... code 'puts' a blank shot
        ghostBall = new AIGhostBall();
        return ghostBall;
    }


    // Listing potential shots with a ball between cueball and the ball to hit, we only get the shots with no obstacles between
    // LISTING ALL SHOTS WITH 2 BALLS
    private List<AIGhostBall> GetGhostBalls2BallPot()
    {
        // Builds combination shots: the cue ball drives a first AI ball into a second one, which
        // then travels to the pocket. The second ball's pot line comes from the ghost list with a
        // clear pocket path, and its ghost position becomes the point the first ball must reach.
        List<AIGhostBall> ghostBalls = GetGhostBalls();

        List<AIGhostBall> ghostBalls2BallschecketBallHoleBlock = GetGhostBallsNoBallHoleBlock(ghostBalls);

        List<AIGhostBall> ghostBalls2BallsPot = new List<AIGhostBall>();
        for (int i = 0; i < ghostBalls2BallschecketBallHoleBlock.Count; i++)
        {
            for (int j = 0; j < balls.Length; j++)
            {
                // search only for AI ball type, if AI has retard balls...
                if ((((balls[j].ballType == aiBallType) && balls[j].gameObject.activeInHierarchy) || (aiBallType == Utils.NEUTRAL && balls[j].ballType != Utils.BLACK_BALL && balls[j].gameObject.activeInHierarchy)))
                {
                    AIGhostBall ghostBall = new AIGhostBall();
                    ghostBall.position = balls[j].transform.position;
                    // firstBallPos and secondBallPos record the two balls' centres for
                    // CalculateDistance. ballToHitPosition holds the second ball's ghost position,
                    // and the aim spot stays the pocket spot.
                    ghostBall.firstBallPos = balls[j].transform.position;

                    ghostBall.ballToHitPosition = ghostBalls2BallschecketBallHoleBlock[i].position;
                    ghostBall.secondBallPos = ghostBalls2BallschecketBallHoleBlock[i].ballToHitPosition;

                    ghostBall.aiAimSpotPosisiton = ghostBalls2BallschecketBallHoleBlock[i].aiAimSpotPosisiton;

                    ghostBall.ballNumber = balls[j].ballNumber;
                    ghostBall.ball2number = ghostBalls2BallschecketBallHoleBlock[i].ballNumber;

                    Vector2 firstBallPos = ghostBall.position;
                    // The final ghost position is two radii behind the first ball, on the line
                    // from the second ball's ghost through the first ball. This is where the cue
                    // ball must arrive.
                    Vector2 newBallPos = firstBallPos - ((balls[j].radius * 2) * ((ghostBall.ballToHitPosition - firstBallPos).normalized));
                    ghostBall.position = newBallPos;

                    Vector2 firstBallDir = firstBallPos - ghostBall.ballToHitPosition;
                    Vector2 ghostBallDir = ghostBall.aiAimSpotPosisiton - ghostBall.ballToHitPosition;
                    float angle = Vector2.Angle(firstBallDir.normalized, ghostBallDir.normalized);
                    // The first ball must travel nearly straight into the pot line: the angle at
                    // the second ghost between the first ball and the spot must be at least 150°.
                    // Example: first ball at (-1,0), ghost at (0,0), spot at (3,0) gives 180 and
                    // passes; a first ball at (-1,1) gives 135 and fails.
                    if (angle >= (180 - 30) && angle <= (180 + 30) && !IsObstacleBetweenTwoPositionIgnoredLayer(firstBallPos, ghostBall.ballToHitPosition))
                    {
                        ghostBalls2BallsPot.Add(ghostBall);
                    }
                }
            }
        }

        List<AIGhostBall> ghostBallsNoCueBlock = new List<AIGhostBall>();
        for (int i = 0; i < ghostBalls2BallsPot.Count; i++)
        {
            Vector2 ghostBallPos = ghostBalls2BallsPot[i].position;
            // The cue stage then needs a clear cue path and a cue approach within 35° of straight
            // through the cue ghost toward the first ball's contact point.
            if (IsObstacleBetweenTwoPositionIgnoredLayer(cueBall.transform.position, ghostBallPos))
            {
                continue;
            }
            else
            {
                Vector2 cueBallDir = (Vector2)cueBall.transform.position - ghostBallPos;
                Vector2 ghostBallDir = ghostBalls2BallsPot[i].ballToHitPosition - ghostBallPos;
                float angle = Vector2.Angle(cueBallDir.normalized, ghostBallDir.normalized);
                if (angle >= (180 - 35) && angle <= (180 + 35))
                {
                    ghostBallsNoCueBlock.Add(ghostBalls2BallsPot[i]);
                }
            }
        }
        return ghostBallsNoCueBlock;
    }

    // Listing potential shots from a cushion, we only get the shots with no obstacles between
    private List<AIGhostBall> GetGhostBallFromCushion()
    {
        // Builds non-potting kick shots, where the cue ball banks off one cushion into an eligible
        // ball. Each of the four passes casts from the ball toward one side. It turns the cushion
        // hit into a target point for the cue ball, then keeps the shot if the cue ball's own cast
        // reaches a cushion and its path on to the ball is clear.
        List<AIGhostBall> ghostBalls = new List<AIGhostBall>();

        Vector2 cushionToHitOffsetVector2;
        cushionToHitOffsetVector2 = new Vector2();
        Vector2 cushionToHitHitPosVector2 = Vector2.left;
        Vector2 cushionToHitHitPosVector2_2 = Vector2.right;
        // cushionOffsetSign is -1 for the up and down passes and +1 for the left and right passes.
        // It multiplies the perpendicular offset applied below.
        int cushionOffsetSign = 1;

        for (int i = 0; i < 4; i++)
        {
            if (i == 0)
            {
                cushionToHitOffsetVector2 = Vector2.up;
                cushionOffsetSign = -1;
            }
            else if (i == 1)
            {
                cushionToHitOffsetVector2 = Vector2.down;
                cushionOffsetSign = -1;
            }
            else if (i == 2)
            {
                cushionToHitOffsetVector2 = Vector2.left;
                cushionOffsetSign = 1;
                cushionToHitHitPosVector2 = Vector2.up;
                cushionToHitHitPosVector2_2 = Vector2.down;
            }
            else if (i == 3)
            {
                cushionToHitOffsetVector2 = Vector2.right;
                cushionOffsetSign = 1;
                cushionToHitHitPosVector2 = Vector2.up;
                cushionToHitHitPosVector2_2 = Vector2.down;
            }

            for (int j = 0; j < balls.Length; j++)
            {
                // search only for AI ball type, if AI has retard balls...
                if ((((balls[j].ballType == aiBallType) && balls[j].gameObject.activeInHierarchy) || (aiBallType == Utils.NEUTRAL && balls[j].ballType != Utils.BLACK_BALL && balls[j].gameObject.activeInHierarchy)))
                {
                    LayerMask LM = ~(1 << LayerMask.NameToLayer("BallTouch") | 1 << LayerMask.NameToLayer("ExtendedCollider"));
                    RaycastHit2D hit = Physics2D.CircleCast(balls[j].transform.position, cueBall.radius, cushionToHitOffsetVector2, 100, LM);

                    if (hit.transform.gameObject.layer == 9)
                    {
                        // Both vectors receive the same hit.point, so their difference keeps the
                        // starting pair's difference. perpDir is therefore (0,-1) in the up and
                        // down passes and (-1,0) in the left and right passes, whatever was hit
                        // before.
                        cushionToHitHitPosVector2 += hit.point;
                        cushionToHitHitPosVector2_2 += hit.point;

                        Vector2 dir = cushionToHitHitPosVector2 - cushionToHitHitPosVector2_2;
                        Vector2 perpDir = (new Vector2(-dir.y, dir.x)).normalized;

                        float bDist = Vector2.Distance(balls[j].transform.position, hit.point);

                        // The cue ball's target is the cushion hit offset by the ball's distance
                        // from it. Example: in the up pass, a ball at (0,1) hitting at (0,3) gives
                        // bDist 2, and the sign flips the offset to (0,1), so the target is (0,5).
                        Vector2 cushionToHit = hit.point + (perpDir * bDist * cushionOffsetSign);

                        // Calculate pos for White Ball
                        Vector2 hitDir = cushionToHit - (Vector2)cueBall.transform.position;

                        RaycastHit2D hit2 = Physics2D.CircleCast(cueBall.transform.position, cueBall.radius, hitDir, 100, LM);

                        if (hit2.transform.gameObject.layer == 9)
                        {
                            // The cue ball's centre at its cushion contact becomes this shot's
                            // position, which Shoot aims at directly.
                            Vector2 cueBallPos = (hit2.point + cueBall.radius * hit2.normal);

                            // The contact point on the object ball is two cue radii from its
                            // centre, toward the cushion contact. It is stored as the aim spot, so
                            // the shot aims to make contact, not to pot.
                            Vector2 ghostBallPosition = (Vector2)balls[j].transform.position - (((Vector2)balls[j].transform.position - cueBallPos).normalized) * cueBall.radius * 2;

                            // verification between ball and ghostball
                            if (!IsBallBetweenTwoPosition(cueBallPos, ghostBallPosition))
                            {
                                AIGhostBall ghostBall = new AIGhostBall();
                                ghostBall.position = cueBallPos;
                                ghostBall.ballToHitPosition = balls[j].transform.position;
                                ghostBall.aiAimSpotPosisiton = ghostBallPosition;
                                ghostBall.ballNumber = balls[j].ballNumber;
                                ghostBalls.Add(ghostBall);
                            }
                        }
                    }
                }
            }

        }
        return ghostBalls;
    }

    // Listing potential SHOTS FROM A CUSHION to POT a BALL with No Ball obstacles
    private List<AIGhostBall> GetGhostBallsFromCushionPot()
    {
        // Builds pots in which the cue ball banks off a cushion before reaching the ghost
        // position. Only ghost balls with a clear pocket path are considered, and the method
        // returns an empty list as soon as either source list is empty.
        List<AIGhostBall> ghostBalls = GetGhostBalls();

        if (ghostBalls.Count == 0)
        {
            return new List<AIGhostBall>();
        }

        List<AIGhostBall> ghostBallsNoBallObstacle = GetGhostBallsNoBallHoleBlock(ghostBalls);

        if (ghostBallsNoBallObstacle.Count == 0)
        {
            return new List<AIGhostBall>();
        }

        List<AIGhostBall> ghostBallsFromCushionPot = new List<AIGhostBall>();
        Vector2 cushionToHitOffsetVector2;
        cushionToHitOffsetVector2 = new Vector2();
        Vector2 cushionToHitHitPosVector2 = Vector2.left;
        Vector2 cushionToHitHitPosVector2_2 = Vector2.right;

        for (int i = 0; i < 4; i++)
        {
            if (i == 0)
            {
                cushionToHitOffsetVector2 = Vector2.up;
            }
            else if (i == 1)
            {
                cushionToHitOffsetVector2 = Vector2.down;
            }
            else if (i == 2)
            {
                cushionToHitOffsetVector2 = Vector2.left;
                cushionToHitHitPosVector2 = Vector2.up;
                cushionToHitHitPosVector2_2 = Vector2.down;
            }
            else if (i == 3)
            {
                cushionToHitOffsetVector2 = Vector2.right;
                cushionToHitHitPosVector2 = Vector2.up;
                cushionToHitHitPosVector2_2 = Vector2.down;
            }
            // Listing points of cushion
            for (int j = 0; j < ghostBallsNoBallObstacle.Count; j++)
            {
                LayerMask LM = ~(1 << LayerMask.NameToLayer("BallTouch"));

                // The cast starts from the ghost position, not the ball. BallTouch is the only
                // layer excluded, so a hit on a ball or another layer ends this cushion direction
                // for that candidate.
                RaycastHit2D hit = Physics2D.CircleCast(ghostBallsNoBallObstacle[j].position, cueBall.radius, cushionToHitOffsetVector2, 100, LM);

                if ((hit) && hit.transform.gameObject.layer == 9)
                {
                    // As in GetGhostBallFromCushion, the equal additions cancel: perpDir is (0,-1)
                    // for the up and down passes and (-1,0) for the left and right passes. Here no
                    // sign factor is applied.
                    cushionToHitHitPosVector2 += hit.point;
                    cushionToHitHitPosVector2_2 += hit.point;

                    Vector2 dir = cushionToHitHitPosVector2 - cushionToHitHitPosVector2_2;
                    Vector2 perpDir = (new Vector2(-dir.y, dir.x)).normalized;

                    float bDist = Vector2.Distance(ghostBallsNoBallObstacle[j].position, hit.point);

                    Vector2 cushionToHit = hit.point + (perpDir * bDist);

                    // Calculate pos for White Ball
                    Vector2 hitDir = cushionToHit - (Vector2)cueBall.transform.position;

                    RaycastHit2D hit2 = Physics2D.CircleCast(cueBall.transform.position, cueBall.radius, hitDir, 100, LM);

                    if (hit2.transform.gameObject.layer == 9)
                    {
                        // The cue ball's centre at its cushion contact is stored as position, and
                        // the ghost position moves into ballToHitPosition. CalculateDistance's
                        // cushion branch measures both legs of the bank from these fields.
                        Vector2 cueBallPos = hit2.point + (cueBall.radius * hit2.normal);

                        if (!IsBallBetweenTwoPosition(cueBallPos, ghostBallsNoBallObstacle[j].position))
                        {
                            Vector2 cueBallDir = cueBallPos - ghostBallsNoBallObstacle[j].position;
                            Vector2 dirBallToPocket = ghostBallsNoBallObstacle[j].aiAimSpotPosisiton - ghostBallsNoBallObstacle[j].position;
                            float angle = Vector2.Angle(cueBallDir.normalized, dirBallToPocket.normalized);

                            // The bank leg must arrive at the ghost within 35° of the pot line:
                            // the angle at the ghost between the cushion contact and the pocket
                            // spot must be at least 145°.
                            if (angle >= (180 - 35) && angle <= (180 + 35))
                            {
                                AIGhostBall ghostBall = new AIGhostBall();
                                ghostBall.position = cueBallPos;
                                ghostBall.ballToHitPosition = ghostBallsNoBallObstacle[j].position;
                                ghostBall.aiAimSpotPosisiton = ghostBallsNoBallObstacle[j].aiAimSpotPosisiton;
                                ghostBall.ballNumber = ghostBallsNoBallObstacle[j].ballNumber;
                                ghostBallsFromCushionPot.Add(ghostBall);
                            }
                        }
                    }
                }
            }
        }

        return ghostBallsFromCushionPot;
    }


    // Listing potential SHOTS where the BALL hits a CUSHION first to be POTTED
    private List<AIGhostBall> GetGhostBallsFromCushionBallFirstPot()
    {
        // Builds pots in which the object ball, not the cue ball, banks off one cushion into the
        // pocket. For each aim spot it finds a cushion point near that pocket and mirrors the spot
        // across it. It casts each eligible ball toward that mirror point, and keeps shots whose
        // geometry and paths pass the checks.
        List<AIGhostBall> ghostBalls = new List<AIGhostBall>();

        Vector2 cushionToHitOffsetVector2;
        cushionToHitOffsetVector2 = Vector2.zero;
        Vector2 cushionToHitHitPosVector2_2 = Vector2.zero;

        Vector2[] cushionDirection = new Vector2[0];

        // The bank leg must be at least five cue radii long, measured from the cue ghost to the
        // ball's cushion contact. The two radii between the cue ghost and the ball's centre count
        // toward it.
        float minTargetToCushionDist = cueBall.radius * 5;

        // Listing Cushion By hole
        for (int i = 0; i < aiAimSpotPositions.Length; i++)
        {
            // If topRight Hole
            if (i == 5)
            {
                cushionDirection = new Vector2[] { Vector2.up, Vector2.left };
            }
            // If topMiddle Hole
            else if (i == 4)
            {
                cushionDirection = new Vector2[] { Vector2.up};
            }
            // If topLeft Hole
            else if (i == 3)
            {
                cushionDirection = new Vector2[] { Vector2.up, Vector2.right };
            }
            // If BottomRight Hole
            else if (i == 2)
            {
                cushionDirection = new Vector2[] { Vector2.down, Vector2.left };
            }
            // If BottomMiddle Hole
            else if (i == 1)
            {
                cushionDirection = new Vector2[] { Vector2.down };
            }
            // If BottomLeft Hole
            else if (i == 0)
            {
                cushionDirection = new Vector2[] { Vector2.down, Vector2.right };
            }

            //Listing two possible points
            for (int j = 0; j < cushionDirection.Length; j++)
            {
                // This cast sees only the ExtendedCollider layer, through aiBallCushionPotLM, and
                // the hit must report layer 14 before the cushion point is used.
                RaycastHit2D aiHit = Physics2D.Raycast(aiAimSpotPositions[i].position, cushionDirection[j], 100f, aiBallCushionPotLM);

                if (aiHit && aiHit.transform.gameObject.layer == 14)
                {
                    if (cushionDirection[j] == Vector2.up || cushionDirection[j] == Vector2.down)
                    {
                        cushionToHitOffsetVector2 = Vector2.left;
                        cushionToHitHitPosVector2_2 = Vector2.right;

                    }
                    else
                    {
                        cushionToHitOffsetVector2 = Vector2.up;
                        cushionToHitHitPosVector2_2 = Vector2.down;
                    }

                    cushionToHitOffsetVector2 += aiHit.point;
                    cushionToHitHitPosVector2_2 += aiHit.point;

                    // Calculate dir to hit
                    Vector2 dir = cushionToHitOffsetVector2 - cushionToHitHitPosVector2_2;
                    Vector2 perpDir = (new Vector2(-dir.y, dir.x)).normalized;

                    float bDist = Vector2.Distance(aiAimSpotPositions[i].position, aiHit.point);

                    Vector2 cushionToHit;
                    // Up or down cushion directions give perpDir (0,-1); left or right give
                    // (-1,0). Checking each index and direction, this sign choice always moves
                    // away from the aim spot. cushionToHit is therefore the spot reflected across
                    // the cushion point: index 4 casts up, hits at (x, y+d) and yields (x, y+2d).
                    if ((i == 0 && cushionDirection[j] == Vector2.right) ||  (i == 3 || i == 4 || (i == 5 && cushionDirection[j] == Vector2.up)))
                    {
                        cushionToHit = aiHit.point - (perpDir * bDist);
                    }
                    else
                    {
                        cushionToHit = aiHit.point + (perpDir * bDist);
                    }

                    // Listing Balls
                    for (int k = 0; k < balls.Length; k++)
                    {

                        // search only for AI ball type, if AI has retard balls...
                        if ((((balls[k].ballType == aiBallType) && balls[k].gameObject.activeInHierarchy) || (aiBallType == Utils.NEUTRAL && balls[k].ballType != Utils.BLACK_BALL && balls[k].gameObject.activeInHierarchy)))
                        {
                            Vector2 hitDir = cushionToHit - (Vector2)balls[k].transform.position;
                            RaycastHit2D hit = Physics2D.CircleCast(balls[k].transform.position, cueBall.radius, hitDir, 100, aiBallCushionPotIgnoredLM);

                            if (hit.transform.gameObject.layer == 9)
                            {
                                // The ball's centre at the moment it touches the cushion is stored
                                // as position, and the cue ghost two radii behind the ball,
                                // opposite that contact, becomes ballToHitPosition. Shoot aims at
                                // ballToHitPosition when ballFirstCushionPot is set.
                                Vector2 ghostBallPosition = hit.point + (cueBall.radius * hit.normal);
                                Vector2 cueBallPos = (Vector2)balls[k].transform.position - ((ghostBallPosition - (Vector2)balls[k].transform.position).normalized) * cueBall.radius * 2;

                                float distRayCast = Vector2.Distance(cueBallPos, ghostBallPosition);

                                // verification between cue-ghostball and ghostball-aiSpot
                                if (!(IsBallBetweenTwoPosition(cueBall.transform.position, cueBallPos)) && !(IsBallBetweenTwoPosition(ghostBallPosition, aiAimSpotPositions[i].position)) && distRayCast >= minTargetToCushionDist)
                                {
                                    Vector2 targetDir = ghostBallPosition - cueBallPos;
                                    Vector2 cueBallDir = (Vector2)cueBall.transform.position - cueBallPos;
                                    float angle = Vector2.Angle(targetDir.normalized, cueBallDir.normalized);

                                    // The cue ball must reach the cue ghost within 25° of the
                                    // ball's bank direction: the angle at the cue ghost between
                                    // the cushion contact and the cue ball must be at least 155°.
                                    if (angle >= (180 - 25) && angle <= (180 + 25))
                                    {
                                        AIGhostBall ghostBall = new AIGhostBall();
                                        ghostBall.firstBallPos = balls[k].transform.position;
                                        ghostBall.ballToHitPosition = cueBallPos;
                                        ghostBall.position = ghostBallPosition;
                                        ghostBall.aiAimSpotPosisiton = aiAimSpotPositions[i].position;
                                        ghostBall.ballNumber = balls[k].ballNumber;
                                        ghostBalls.Add(ghostBall);
                                    }


                                }
                            }
                        }
                    }
                }
            }
        }
        return ghostBalls;
    }

    // Listing Balls near holes
    private List<AIGhostBall> GetBallsCloseToHoles()
    {
        // Finds eligible balls sitting in one of the four corner regions and assigns the matching
        // corner hole as the aim. The contact point is taken on the cue-to-ball line, so the shot
        // drives the ball straight away from the cue rather than along a pot line.
        List<AIGhostBall> ghostBalls = new List<AIGhostBall>();
        for (int i = 0; i < balls.Length; i++)
        {
            // search only for AI ball type, if AI has retard balls...
            if ((((balls[i].ballType == aiBallType) && balls[i].gameObject.activeInHierarchy) || (aiBallType == Utils.NEUTRAL && balls[i].ballType != Utils.BLACK_BALL && balls[i].gameObject.activeInHierarchy)))
            {
                AIGhostBall ghostBall = new AIGhostBall();
                bool isClose = false;
                // Looking for a ball closed to potentiel hole 
                // topLeft
                if (balls[i].transform.position.x < topLeft.position.x && balls[i].transform.position.y > topLeft.position.y)
                {
                    ghostBall.position = balls[i].transform.position;
                    ghostBall.aiAimSpotPosisiton = topLeftHole.position;
                    ghostBall.ballNumber = balls[i].ballNumber;
                    isClose = true;
                }
                // topRight
                else if (balls[i].transform.position.x > topRight.position.x && balls[i].transform.position.y > topRight.position.y)
                {
                    ghostBall.position = balls[i].transform.position;
                    ghostBall.aiAimSpotPosisiton = topRightHole.position;
                    ghostBall.ballNumber = balls[i].ballNumber;
                    isClose = true;
                }
                // bottomLeft
                else if (balls[i].transform.position.x < bottomLeft.position.x && balls[i].transform.position.y < bottomLeft.position.y)
                {
                    ghostBall.position = balls[i].transform.position;
                    ghostBall.aiAimSpotPosisiton = bottomLeftHole.position;
                    ghostBall.ballNumber = balls[i].ballNumber;
                    isClose = true;
                }
                // bottomRight
                else if (balls[i].transform.position.x > bottomRight.position.x && balls[i].transform.position.y < bottomRight.position.y)
                {
                    ghostBall.position = balls[i].transform.position;
                    ghostBall.aiAimSpotPosisiton = bottomRightHole.position;
                    ghostBall.ballNumber = balls[i].ballNumber;
                    isClose = true;
                }

                if (isClose)
                {
                    Vector2 cueDir = (balls[i].transform.position - cueBall.transform.position).normalized;
                    // The ghost sits a fixed 0.34 before the ball's centre, on the line from the
                    // cue ball. No per-ball radius is used here.
                    Vector2 cueBallPos = (Vector2)balls[i].transform.position - cueDir * 2 * 0.17f;
                    if (!IsObstacleBetweenTwoPositionIgnoredLayer(cueBall.transform.position, cueBallPos))
                    {
                        ghostBall.position = cueBallPos;
                        ghostBalls.Add(ghostBall);
                    }
                }
            }
        }
        return ghostBalls;
    }

    // RETURN TRUE IF A BALL IS OCCUPYING THE SPACE ON POS 1 BECAUSE OF THE RADIUS
    private bool IsBallOnPosition(Vector2 p0, Vector2 p1)
    {
        // Reports overlap when the squared distance is at most 0.34². Example: points (0,0) and
        // (0.3,0.1) give 0.09 + 0.01 = 0.10 ≤ 0.1156, so the result is true.
        float dx = p0.x - p1.x;
        float dy = p0.y - p1.y;
        float rad = 0.34f; // 2 * 0.17;
        return (dx * dx + dy * dy) <= rad * rad;
    }
    // Rotate aroud a point with a angle
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angle)
    {
        // The offset from the pivot is rotated by the Euler angles and then moved back onto the
        // pivot. Example: point (1,0), pivot (0,0) and z = 90 give (0,1).
        return Quaternion.Euler(angle) * (point - pivot) + pivot;
    }

    // Return a desirable ghostball
    public AIGhostBall GetGhostBall()
    {
        ghostBall = null;
        // isAIerror is cleared here and set again in Shoot only when a deliberate aim error is
        // applied.
        gameController.isAIerror = false;
        isFromCushion = false;
        // INIT
        potFromCushion = false;
        ballWithBallPot = false;
        isNoAimedShot = false;
        isClearShot = false;
        ballFirstCushionPot = false;

        // These lists are always computed. The combination, cushion-pot and kick lists are
        // computed only when neither clear pot nor close-to-hole has a candidate.
        List<AIGhostBall> ghostBalls = GetGhostBalls();
        List<AIGhostBall> ghostBallByAngle = GetGhostBallsByAngle(140, 220, ghostBalls);
        List<AIGhostBall> ghostBallNoCueBlock = GetGhostBallsNoCueBlock(ghostBallByAngle);
        List<AIGhostBall> ghostBallNoBallByAngle = GetGhostBallsNoCueBlockGoodBallLock(ghostBallNoCueBlock);
        // Clear pots combine all three filters: the cut is at most 40°, the cue path is clear and
        // the pocket path is clear.
        List<AIGhostBall> ghostBallsNoBallObstacle = GetGhostBallsNoBallHoleBlock(ghostBallNoCueBlock);
        List<AIGhostBall> ghostBallNoAngleNoCueBlock = GetGhostBallsNoAngleNoCueBlock(cueBall.transform.position);
        List<AIGhostBall> ballCloseToHoles = GetBallsCloseToHoles();
        List<AIGhostBall> ghostBallFromCushionBallFirstPot = GetGhostBallsFromCushionBallFirstPot();
        System.Random rand = new System.Random();
        if (ghostBallsNoBallObstacle.Count != 0)
        {
            ghostBall = ghostBallsNoBallObstacle[rand.Next(ghostBallsNoBallObstacle.Count)];
            isClearShot = true;
            Debug.Log("...................... CLEAR POT");
        }
        else if (ballCloseToHoles.Count != 0)
        {
            ghostBall = ballCloseToHoles[rand.Next(ballCloseToHoles.Count)];
            isClearShot = true;
            Debug.Log("...................... CLEAR POT - CLOSE TO HOLE");
        }
        else
        {
            bool noShotFound = true;

            List<AIGhostBall> ghostBalls2BallPot = GetGhostBalls2BallPot();
            // The combination, cushion-pot, ball-first cushion and kick categories are each gated
            // by a per-level flag in GameProperties, indexed by gameController.AI_level.
            if (ghostBalls2BallPot.Count != 0 && GameProperties.AI_canPotWith2Balls[gameController.AI_level])
            {
                ghostBall = ghostBalls2BallPot[rand.Next(ghostBalls2BallPot.Count)];
                ballWithBallPot = true;
                noShotFound = false;
                Debug.Log("...................... TRAIN POT");
            }

            List<AIGhostBall> ghostBalls2FromCushionPot = GetGhostBallsFromCushionPot();
            // The noShotFound checks make the first successful category in this chain win; later
            // lists are still built but their entries are ignored.
            if (ghostBalls2FromCushionPot.Count != 0 && noShotFound && GameProperties.AI_canPlayFromCushion[gameController.AI_level])
            {
                ghostBall = ghostBalls2FromCushionPot[rand.Next(ghostBalls2FromCushionPot.Count)];
                noShotFound = false;
                isFromCushion = true;
                potFromCushion = true;
                Debug.Log("...................... POT FROM CUSHION");
            }

            if (ghostBallFromCushionBallFirstPot.Count != 0 && noShotFound && GameProperties.AI_canPlayFromCushion[gameController.AI_level])
            {
                ghostBall = ghostBallFromCushionBallFirstPot[rand.Next(ghostBallFromCushionBallFirstPot.Count)];
                ballFirstCushionPot = true;
                noShotFound = false;
                Debug.Log("...................... POT FROM CUSHION - BALL FIRST");
            }

            if (ghostBallNoBallByAngle.Count != 0 && noShotFound)
            {
                ghostBall = ghostBallNoBallByAngle[rand.Next(ghostBallNoBallByAngle.Count)];
                // Moving the aim onto the ball's centre edits the shared candidate object. For
                // isNoAimedShot, CalculateDistance uses only the cue-to-ghost distance anyway.
                ghostBall.aiAimSpotPosisiton = ghostBall.ballToHitPosition;
                isNoAimedShot = true;
                noShotFound = false;
                Debug.Log("...................... CLEAR SHOT ON BALL - NO POT - BALL BLOCKED BY ANOTHER BALL - AI's TYPE");
            }

            if (ghostBallNoAngleNoCueBlock.Count != 0 && noShotFound)
            {
                ghostBall = ghostBallNoAngleNoCueBlock[rand.Next(ghostBallNoAngleNoCueBlock.Count)];
                ghostBall.aiAimSpotPosisiton = ghostBall.ballToHitPosition;
                isNoAimedShot = true;
                noShotFound = false;
                Debug.Log("...................... CLEAR SHOT ON BALL - NO POT");
            }

            List<AIGhostBall> ghostBallFromCushion = GetGhostBallFromCushion();
            if (ghostBallFromCushion.Count != 0 && noShotFound && GameProperties.AI_canPlayFromCushion[gameController.AI_level])
            {
                ghostBall = ghostBallFromCushion[rand.Next(ghostBallFromCushion.Count)];
                noShotFound = false;
                isFromCushion = true;
                Debug.Log("...................... CLEAR SHOT ON BALL FROM CUSHION - NO POT");
            }

            if (noShotFound)
            {
                List<Vector2> randPos = new List<Vector2>();
                for (int i = 0; i < balls.Length; i++)
                {
                    if (((balls[i].ballType == aiBallType) && balls[i].gameObject.activeInHierarchy) || (aiBallType == Utils.NEUTRAL && balls[i].ballType != Utils.BLACK_BALL && balls[i].gameObject.activeInHierarchy))
                    {
                        randPos.Add(balls[i].transform.position);
                    }
                }
                int randomIdx = rand.Next(randPos.Count);

                AIGhostBall randomGhostBalll = new AIGhostBall();
                // The last resort picks a random eligible ball and aims 0.34 short of its centre
                // on the line from the cue ball. Position and aim spot are the same point.
                randomGhostBalll.position = randPos[randomIdx] - ((randPos[randomIdx] - (Vector2)cueBall.transform.position).normalized) * 2 * 0.17f;
                randomGhostBalll.aiAimSpotPosisiton = randPos[randomIdx] - ((randPos[randomIdx] - (Vector2)cueBall.transform.position).normalized) * 2 * 0.17f;
                isNoAimedShot = true;
                Debug.Log("...................... RANDOM SHOT");
                ghostBall = randomGhostBalll;
            }
        }
        return ghostBall;
    }

    // Test if there is an obstacle between those positions
    private bool IsBallBetweenTwoPosition(Vector2 pos1, Vector2 pos2)
    {
        Vector2 dir = pos2 - pos1;
        float dist = Vector2.Distance(pos1, pos2);
        // Excludes IgnoredRaycastAIArea, BallTouch, Cushion and ExtendedCollider, so cushions do
        // not count as blockers here. IsObstacleBetweenTwoPositionIgnoredLayer skips PocketTrigger
        // instead of Cushion, so cushions do block there.
        LayerMask LM = ~((1 << LayerMask.NameToLayer("IgnoredRaycastAIArea")) | (1 << LayerMask.NameToLayer("BallTouch")) | (1 << LayerMask.NameToLayer("Cushion")) | (1 << LayerMask.NameToLayer("ExtendedCollider")));
        RaycastHit2D cast = Physics2D.CircleCast(pos1, cueBall.radius, dir, dist, LM);
        if (cast)
        {
            return true;
        }
        return false;
    }

    // Test if there is an obstacle between those positions
    private bool IsAnyObstacleBetweenTwoPosition(Vector2 pos1, Vector2 pos2)
    {
        Vector2 dir = pos2 - pos1;
        float dist = Vector2.Distance(pos1, pos2);
        // No mask is passed, so Physics2D's default raycast layers apply.
        RaycastHit2D cast = Physics2D.CircleCast(pos1, cueBall.radius, dir, dist);
        if (cast)
        {
            return true;
        }
        return false;
    }

    // Test if there is an obstacle between those positions, and obstacles here don't block the shot
    private bool IsObstacleBetweenTwoPositionIgnoredLayer(Vector2 pos1, Vector2 pos2)
    {
        Vector2 dir = pos2 - pos1;
        float dist = Vector2.Distance(pos1, pos2);
        // Returns true on the first collider of any non-excluded layer along the swept circle of
        // cue-ball radius, including balls and cushions.
        LayerMask LM = ~((1 << LayerMask.NameToLayer("IgnoredRaycastAIArea")) | (1 << LayerMask.NameToLayer("BallTouch")) | (1 << LayerMask.NameToLayer("PocketTrigger")) | (1 << LayerMask.NameToLayer("ExtendedCollider")));
        RaycastHit2D cast = Physics2D.CircleCast(pos1, cueBall.radius, dir, dist, LM);
        if (cast)
        {
            return true;
        }
        return false;
    }

    // Apply shot force
    public void SetUpShotForce(int AILevel)
    {
        // Reads element 0 of the cue properties for the given level into shotForceCoef, which then
        // scales bonusShotForce in Shoot.
        shotForceCoef = GameProperties.cueProperties[AILevel][0];
    }

    public float CalculateDistance(AIGhostBall ghostBall)
    {
        // calculating shot distances
        float dist = Vector2.Distance(cueBall.transform.position, ghostBall.position);
        float dist2 = Vector2.Distance(ghostBall.ballToHitPosition, ghostBall.aiAimSpotPosisiton);
        float distance = 1;
        if (isNoAimedShot)
        {
            distance = dist * 0.95f;
        }
        else if (isClearShot)
        {
            // Example for a clear pot with cue-to-ghost 2 and ball-to-spot 1: 2 × 0.55 + 1 × 0.45
            // = 1.55, and after the final scaling 1.55 × 0.17 = 0.2635.
            distance = dist * 0.55f + dist2 * 0.45f;
        }
        else if (isFromCushion)
        {
            // For cushion shots, position is the cue ball's cushion contact, so the two legs are
            // cue to cushion and cushion to ballToHitPosition. That is the ghost for cushion pots
            // and the ball for kicks.
            dist = Vector2.Distance(cueBall.transform.position, ghostBall.position);
            dist2 = Vector2.Distance(ghostBall.ballToHitPosition, ghostBall.position);
            distance = dist * 0.9f + dist2 * 0.8f;
        }
        else if (ballFirstCushionPot)
        {
            // For ball-first cushion pots, the legs are cue to cue ghost, cushion contact to
            // pocket spot, and ball to cushion contact, weighted 0.85, 0.45 and 0.15.
            dist = Vector2.Distance(cueBall.transform.position, ghostBall.ballToHitPosition);
            dist2 = Vector2.Distance(ghostBall.aiAimSpotPosisiton, ghostBall.position);

            float dist3 = Vector2.Distance(ghostBall.firstBallPos, ghostBall.position);
            distance = dist * 0.85f + dist2 * 0.45f + dist3 * 0.15f;
        }
        else if (ballWithBallPot)
        {
            dist = Vector2.Distance(cueBall.transform.position, ghostBall.firstBallPos);
            dist2 = Vector2.Distance(ghostBall.secondBallPos, ghostBall.aiAimSpotPosisiton);

            float dist3 = Vector2.Distance(ghostBall.firstBallPos, ghostBall.secondBallPos);
            distance = dist * 0.95f + dist2 * 0.55f + dist3 * 0.65f;
        }
        else
        {
            // No flag is set after GetBallInHandGhostBall, which clears all of them, so its shots
            // use the unweighted sum of the two distances.
            distance = dist + dist2;
        }
        distance *= 0.17f;
        return distance;
    }

    // Make the shot
    public void Shoot(AIGhostBall ghostBall)
    {
        // Ball-first cushion pots aim at the cue ghost stored in ballToHitPosition. Every other
        // shot aims at position.
        Vector2 dir = (ballFirstCushionPot ? ghostBall.ballToHitPosition : ghostBall.position) - (Vector2)cueBall.transform.position;
        float distance = CalculateDistance(ghostBall);
        Vector2 vecToAdd = Vector2.zero;

        // Random.Range with int arguments returns 0 to 99, so an occurrence value of 20 makes an
        // error happen on 20 of the 100 outcomes.
        if (UnityEngine.Random.Range(0, 100) < GameProperties.AI_errorOccurence[gameController.AI_level])
        {
            print("error");
            gameController.isAIerror = true;
            float minErrorCoef = GameProperties.AI_aimOffset[gameController.AI_level][0];
            float maxErrorCoef = GameProperties.AI_aimOffset[gameController.AI_level][1];
            float offsetAngle = UnityEngine.Random.Range(minErrorCoef, maxErrorCoef);

            // The offset angle is negated on 50 of the 100 integer outcomes, so the error falls on
            // either side of the intended line with equal chance.
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                offsetAngle *= -1;
            }

            // The aim vector is rotated about the origin by the offset angle in degrees, so only
            // its direction changes, not its length.
            dir = RotatePointAroundPivot(dir, Vector3.zero, new Vector3(0, 0, offsetAngle));

            vecToAdd = dir.normalized
             * distance
             * (basicShotForce + (shotForceCoef * bonusShotForce));

            // The force offset is a percentage: a draw of 10 gives 0.1, and the shot is scaled to
            // 90% of its computed strength.
            float forceOffset = UnityEngine.Random.Range(GameProperties.AI_forceOffset[gameController.AI_level][0], GameProperties.AI_forceOffset[gameController.AI_level][1]) / 100;
            vecToAdd *= (1 - forceOffset);
        }
        else
        {
            // Example: distance 0.2635, basicShotForce 1000, shotForceCoef 0.5 and bonusShotForce
            // 650 give 0.2635 × 1325 ≈ 349.1 along the unit direction.
            vecToAdd = dir.normalized
            * distance
            * (basicShotForce + (shotForceCoef * bonusShotForce));
        }

        // This flag is reset before the force is applied, so collision handling for this shot
        // starts from an unresolved first contact.
        cueBall.isFirstCollResolved = false;
        // ForceMode2D.Force applies the vector as a continuous force over the physics step rather
        // than as an instant impulse, so the launch speed also depends on the fixed timestep and
        // the body's mass.
        cueBall.GetComponent<Rigidbody2D>().AddForce(vecToAdd, ForceMode2D.Force);
        gameController.soundManager.PlaySound(SoundManager.CUEHITBALL_ID, 1f);
    }
}
