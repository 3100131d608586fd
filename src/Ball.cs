/*
 * Rolls each ball's visual and replaces the physics response to contacts with a hand-computed
 * elastic exchange, with hit sounds scaled to impact speed. After a shot, CueBallController.Shot
 * clears isFirstCollResolved on the cue ball. The cue ball's first ball or cushion contact is then
 * snapped to the predictions stored in CueBallController.firstShotGhost, so the result follows the
 * drawn aim line or the AI's planned path. Flags on the AI controller select which scripted
 * redirect applies, and each is cleared once used. During a break, the first cushion contact of
 * each ball is counted on the rule controller.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    // PUBLIC VARIABLES
    public int ballType = 1;
    /// <summary>
    /// Radius is used to place the struck ball one diameter (radius*2) from the snapped cue ball; a
    /// zero radius also turns off rolling in RotateBall.
    /// </summary>
    public float radius = 0.17f;
    /// <summary>
    /// Each ball's own mass enters the impulse in ResolveCollision.
    /// </summary>
    public float mass = 0.16f;

    /// <summary>
    /// Compared with firstShotGhost.ballNumber and ball2Number to decide whether this ball is the
    /// planned target or the second ball of a combination.
    /// </summary>
    public int ballNumber = 1;

    [Space(15f)]
    public Rigidbody2D _rigidBody2D;

    [Space(15f)]
    public RuleController ruleController;

    public GameController gameController;
    public CueBallController cueBallController;

    [Space(15f)]
    public Camera camera;

    /// <summary>
    /// False from Shot until the cue ball's first contact has been handled; while false, a contact
    /// with the predicted object may be snapped to the prediction.
    /// </summary>
    [Space(15f)]
    public bool isFirstCollResolved;

    [Space(15f)]
    public GameObject cueHand;
    public GameObject cueBallInHandPosition;

    [Space(15f)]
    public BoxCollider2D tablePlaySurface;

    // PRIVATE VARIABLES
    private Vector3 lastPosition;

    private float playSurfaceMinX, playSurfaceMaxX, playSurfaceMinY, playSurfaceMaxY;

    private Vector3 cueBallOnTouchPosition;

    private float totalRadius;

    private LayerMask layerToIgnore;

    /// <summary>
    /// Stays true unless a snapping branch has already given the other ball a scripted velocity;
    /// ResolveCollision sets it back to true at its end.
    /// </summary>
    private bool resolve2ndBallsVel;

    /// <summary>
    /// Lets this ball add at most one cushion hit to the break count until the flag is set true
    /// again.
    /// </summary>
    internal bool countCushionCollision = true;

    void Start()
    {
        // Seeding lastPosition with the start position keeps the first FixedUpdate from treating
        // the move from the origin as rolling.
        lastPosition = transform.position;
        _rigidBody2D = GetComponent<Rigidbody2D>();
        totalRadius = radius*2;

        layerToIgnore = ~((1 << LayerMask.NameToLayer("IgnoredRaycastAIArea")));

        isFirstCollResolved = false;
        resolve2ndBallsVel = true;
    }

    private void FixedUpdate()
    {
        // Rotation must run before lastPosition is refreshed so that the difference covers exactly
        // this physics step.
        RotateBall();

        lastPosition = transform.position;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        int gameObjIdCollider = collision.gameObject.GetInstanceID();
        // Layer 8 contacts are resolved as ball against ball and must carry a Ball component.
        if (collision.gameObject.layer == 8)
        {
            Ball s_ball = collision.gameObject.GetComponent<Ball>();
            ResolveCollision(s_ball, gameObjIdCollider);

            // Relative speed divided by 15 and clamped to 0.05–0.6: speed 6 gives 0.4, speed 12
            // gives 0.8 and is capped at 0.6, speed 0.3 gives 0.02 and is raised to 0.05.
            var hitVol = Mathf.Clamp(collision.relativeVelocity.magnitude / 15, 0.05f, 0.6f);
            gameController.soundManager.PlaySound(SoundManager.BALLHITBALL_ID, hitVol);

        }

        if (collision.gameObject.layer == 9)
        {
            ResolveCollisionWithCushion(gameObjIdCollider);

            var hitVol = Mathf.Clamp(collision.relativeVelocity.magnitude / 15, 0.05f, 0.6f);
            gameController.soundManager.PlaySound(SoundManager.BALLHITTABLE_ID, hitVol);

            // Counts a cushion touch during a break only once for this ball, because the flag is
            // cleared on the first count.
            if (ruleController.isBreak && countCushionCollision)
            {
                ruleController.colliderHitsOnBreak++;
                countCushionCollision = false;
            }
        }
    }

    /// <summary>
    /// Turns the ball about an in-plane axis perpendicular to its last step, by an angle
    /// proportional to the distance moved, so it looks rolled; it returns early on zero radius, no
    /// movement or a zero axis.
    /// </summary>
    private void RotateBall()
    {
        if(radius == 0)
        {
            return;
        }

        Vector3 movDiff = lastPosition - transform.position;
        float magnitude = movDiff.magnitude;

        if(magnitude == 0)
        {
            return;
        }

        Vector3 axis = new Vector3(0, 0, 1);
        // The cross product of the table normal with the step lies in the table plane at right
        // angles to the motion, which is the rolling axis.
        Vector3 rotationAxis = Vector3.Cross(axis, movDiff);    

        if(rotationAxis == Vector3.zero)
        {
            return;
        }

        // Distance divided by 0.15 gives radians, then converted to degrees: a 0.03 step gives 0.2
        // rad, about 11.46 degrees.
        float distance = magnitude / 0.15f;
        
        float angle = distance * (180f / (Mathf.PI));

        Quaternion rotation = Quaternion.AngleAxis(angle, rotationAxis);
        // Multiplying on the left applies the new turn in world space on top of the current
        // orientation.
        transform.rotation = rotation * transform.rotation;
    }

    /// <summary>
    /// Computes an elastic exchange along the line of centres using the velocities before contact.
    /// When this is the cue ball's first contact after a shot and it matches a prediction, both
    /// balls are snapped to the predicted spots and the struck ball is sent along the predicted
    /// direction, keeping the speed the formula gave it.
    /// </summary>
    private void ResolveCollision(Ball ball, int gameObjectID)
    {
        Vector2 pos1 = this.transform.position;
        Vector2 pos2 = ball.transform.position;
        Vector2 vel1 = _rigidBody2D.velocity;
        Vector2 vel2 = ball._rigidBody2D.velocity;
        float mass1 = this.mass;
        float mass2 = ball.mass;

        //normal of contact surface
        Vector2 normal = pos1 - pos2;
        // The normal points from the other ball toward this one.
        normal = normal.normalized;

        //project velocities onto the collision normal
        float scalarProd1 = Vector2.Dot(vel1, normal);
        float scalarProd2 = Vector2.Dot(vel2, normal);

        // Head-on example with masses 0.16 each: this ball at (2,0) and the other at rest, normal
        // (-1,0), gives projections -2 and 0 and an impulse of 2·(-2)/0.32 = -12.5. This ball ends
        // at (2,0) − (2,0) = 0 and the other at (2,0), a full transfer.
        float scalarImpulse = (2.0f * (scalarProd1 - scalarProd2)) / ((mass1 + mass2));

        //Finally compute the post collision velocity 
        Vector2 resultVel1 = vel1 - (scalarImpulse) * mass2 * normal;
        Vector2 resultVel2 = vel2 + (scalarImpulse) * mass1 * normal;

        //sfere interezcate
        float distance = Vector2.Distance(this.transform.position, ball.transform.position);
        float overlap = totalRadius - distance;

        // Both velocities are cleared first; every path below reassigns this ball's velocity at
        // the end and the other ball's either in a branch or after it.
        this._rigidBody2D.velocity = Vector2.zero;
        ball._rigidBody2D.velocity = Vector2.zero;

        // If the planned target touches any ball other than the cue ball, the cushion-first
        // redirect is cancelled so that a later cushion contact is not snapped.
        if((ball.ballNumber == cueBallController.firstShotGhost.ballNumber && ballType != Utils.CUE_BALL) || (ballNumber == cueBallController.firstShotGhost.ballNumber && ball.ballType != Utils.CUE_BALL))
        {
            if (gameController.aiController.ballFirstCushionPot && !gameController.isAIerror)
            {
                gameController.aiController.ballFirstCushionPot = false;
            }
        }
        // This is the second leg of an AI combination shot: the planned target meets the planned
        // second ball, both are placed at their stored spots, and the second ball heads to the aim
        // spot at the computed speed.
        if(ballNumber == cueBallController.firstShotGhost.ballNumber && ball.ballNumber == cueBallController.firstShotGhost.ball2Number && gameController.aiController.ballWithBallPot && !gameController.aiController.isNoAimedShot && gameController.playerBeforeShot == Utils.PLAYER_AI)
        {
            // SET POSITIONS OF GHOST BALL AND BALL TO HIT
            transform.position = cueBallController.firstShotGhost.secondBallsGhostPos;
            ball.transform.position = cueBallController.firstShotGhost.secondBallPos;

            // SET VELOCITY OF SECOND BALL
            ball._rigidBody2D.velocity = resultVel2.magnitude * (cueBallController.firstShotGhost.aiAimSpotPos - cueBallController.firstShotGhost.secondBallPos).normalized;
            
            // RESET FLAG FOR Ball WITH Ball AI ACTION
            gameController.aiController.ballWithBallPot = false;
            
            resolve2ndBallsVel = false;
        } else if(this.ballType == Utils.CUE_BALL)
        {
            if(gameController.playerBeforeShot == Utils.PLAYER_AI && !gameController.aiController.isNoAimedShot && !gameController.isAIerror)
            {
                // This is the first leg of a combination: the target is sent toward the ghost spot
                // that will strike the second ball. Setting isFirstCollResolved makes the later
                // guarded checks skip.
                if(ball.ballNumber == cueBallController.firstShotGhost.ballNumber && gameController.aiController.ballWithBallPot && !isFirstCollResolved)
                {
                    // SET POSITIONS OF GHOST BALL AND BALL TO HIT
                    transform.position = cueBallController.firstShotGhost.ghostBallPos;
                    ball.transform.position = cueBallController.firstShotGhost.firstBallPos;
                    
                    // SET VELOCITY OF SECOND BALL
                    ball._rigidBody2D.velocity = resultVel2.magnitude * (cueBallController.firstShotGhost.secondBallsGhostPos - cueBallController.firstShotGhost.firstBallPos).normalized;

                    resolve2ndBallsVel = false;
                    isFirstCollResolved = true;
                }
                // When the plan is to pot from a cushion, the cue ball is placed at the stored
                // spot and the target one diameter further toward the aim spot. This check has no
                // isFirstCollResolved guard and clears its own flag instead.
                if(ball.ballNumber == cueBallController.firstShotGhost.ballNumber && gameController.aiController.potFromCushion)
                {
                    transform.position = cueBallController.firstShotGhost.ballToHitFromCushionPos;
                    ball.transform.position = (Vector2)transform.position + (cueBallController.firstShotGhost.aiAimSpotPos - cueBallController.firstShotGhost.ballToHitFromCushionPos).normalized * this.radius * 2;

                    ball._rigidBody2D.velocity = resultVel2.magnitude * (cueBallController.firstShotGhost.aiAimSpotPos - cueBallController.firstShotGhost.ballToHitFromCushionPos).normalized;
                    
                    resolve2ndBallsVel = false;
                    gameController.aiController.potFromCushion = false;
                }
                // For a cushion-first pot, the target is sent toward the cushion ghost spot;
                // ResolveCollisionWithCushion then turns it toward the aim spot.
                if(!isFirstCollResolved && ball.ballNumber == cueBallController.firstShotGhost.ballNumber && gameController.aiController.ballFirstCushionPot)
                {
                    // SET POSITIONS OF GHOST BALL AND BALL TO HIT
                    transform.position = cueBallController.firstShotGhost.ghostBallPos;
                    
                    DebugExtension.DebugCircle(cueBallController.firstShotGhost.ghostBallPos, new Vector3(0, 0, 1), Color.yellow, 0.17f, 3f, false);
                    DebugExtension.DebugCircle(cueBallController.firstShotGhost.firstBallPos, new Vector3(0, 0, 1), Color.cyan, 0.17f, 3f, false);

                    ball.transform.position = cueBallController.firstShotGhost.firstBallPos;

                    // SET VELOCITY OF SECOND BALL
                    ball._rigidBody2D.velocity = resultVel2.magnitude * (cueBallController.firstShotGhost.ghostBallOnCushionPos - cueBallController.firstShotGhost.firstBallPos).normalized;

                    resolve2ndBallsVel = false;
                    isFirstCollResolved = true;
                }
                // For a direct AI shot, the target is placed one diameter along the predicted
                // direction and sent that way.
                if(!isFirstCollResolved && ball.ballNumber == cueBallController.firstShotGhost.ballNumber)
                {
                    // SET POSITIONS OF GHOST BALL AND BALL TO HIT
                    transform.position = cueBallController.firstShotGhost.ghostBallPos;
                    ball.transform.position = (Vector2)transform.position + (cueBallController.firstShotGhost.ballDirFirstHit.normalized) * this.radius * 2;

                    // SET VELOCITY OF SECOND BALL
                    ball._rigidBody2D.velocity = resultVel2.magnitude * cueBallController.firstShotGhost.ballDirFirstHit.normalized;

                    resolve2ndBallsVel = false;
                    isFirstCollResolved = true;
                }

            }
            else if(gameController.playerBeforeShot == Utils.PLAYER_HUMAN)
            {
                if(!isFirstCollResolved && gameObjectID == cueBallController.gameObjToHitId)
                {
                    // SET POSITIONS OF GHOST BALL AND BALL TO HIT
                    transform.position = cueBallController.firstShotGhost.ghostBallPos;
                    ball.transform.position = (Vector2)transform.position + (cueBallController.firstShotGhost.ballDirFirstHit.normalized) * this.radius * 2;

                    // SET VELOCITY OF SECOND BALL
                    ball._rigidBody2D.velocity = resultVel2.magnitude * cueBallController.firstShotGhost.ballDirFirstHit.normalized;

                    resolve2ndBallsVel = false;
                    isFirstCollResolved = true;

                }
            }

            // If the first contact was not the predicted object, the shot is marked resolved so
            // that no later contact gets snapped.
            if (!isFirstCollResolved && gameObjectID != cueBallController.gameObjToHitId)
            {
                isFirstCollResolved = true;
            }
        }


        // The computed velocity is used unless a branch above already set a scripted one.
        if(resolve2ndBallsVel)
        {
            ball._rigidBody2D.velocity = resultVel2;
        }
        this._rigidBody2D.velocity = resultVel1;

        resolve2ndBallsVel = true;
    }

    /// <summary>
    /// Handles a cushion contact. The planned target of an AI cushion-first pot is placed at the
    /// cushion spot and sent to the aim spot at its current speed. For the cue ball's first
    /// contact, the cue ball's direction is replaced by the predicted rebound while its speed is
    /// kept.
    /// </summary>
    private void ResolveCollisionWithCushion(int gameObjectID)
    {
        if(gameController.playerBeforeShot == Utils.PLAYER_AI && gameController.aiController.ballFirstCushionPot && ballNumber == cueBallController.firstShotGhost.ballNumber && !gameController.isAIerror)
        {
            transform.position = cueBallController.firstShotGhost.ghostBallOnCushionPos;

            this._rigidBody2D.velocity = this._rigidBody2D.velocity.magnitude * (cueBallController.firstShotGhost.aiAimSpotPos - cueBallController.firstShotGhost.ghostBallOnCushionPos).normalized;
            gameController.aiController.ballFirstCushionPot = false;
        }

        // Everything past this point applies only to the cue ball.
        if(ballType != Utils.CUE_BALL)
        {
            return;
        }
        // For an AI cushion-first shot, the cue ball heads from the cushion ghost spot toward the
        // spot where it meets the target; its position is not snapped.
        if(gameController.playerBeforeShot == Utils.PLAYER_AI && gameController.aiController.isFromCushion && !gameController.isAIerror)
        {
            if (!isFirstCollResolved)
            {
                Ray rayAfterBallHit = new Ray(cueBallController.firstShotGhost.ghostBallOnCushionPos, (cueBallController.firstShotGhost.ballToHitFromCushionPos - cueBallController.firstShotGhost.ghostBallOnCushionPos).normalized);
                Debug.DrawRay(rayAfterBallHit.origin, rayAfterBallHit.direction * 20, Color.cyan, 3f);

                this._rigidBody2D.velocity = this._rigidBody2D.velocity.magnitude * rayAfterBallHit.direction;

                isFirstCollResolved = true;
            }
        } else if(gameController.playerBeforeShot == Utils.PLAYER_HUMAN)
        {
            if(!isFirstCollResolved && gameObjectID == cueBallController.gameObjToHitId)
            {
                transform.position = cueBallController.firstShotGhost.ghostBallPos;

                this._rigidBody2D.velocity = this._rigidBody2D.velocity.magnitude * cueBallController.firstShotGhost.cueBallDirAfterCushionColl.normalized;

                isFirstCollResolved = true;
            } 
        }

        if(!isFirstCollResolved && gameObjectID != cueBallController.gameObjToHitId)
        {
            isFirstCollResolved = true;
        }
    }

    /// <summary>
    /// A tap on a ball the user may target (their own type, or any non-black ball while neutral)
    /// aims the cue at it, unless the cue hand object is active.
    /// </summary>
    private void OnMouseDown()
    {
        if(gameController.userBallType == ballType || (gameController.userBallType == Utils.NEUTRAL && ballType != Utils.BLACK_BALL))
        {
            if(ballType != Utils.CUE_BALL && !cueHand.gameObject.activeInHierarchy)
            {
                Vector2 ballToCueBall = transform.position - cueBallController.transform.position;
                cueBallController.RayCastGhostBall(ballToCueBall);
            }
        }
    }
}
