/*
 * Aims the cue ball and strikes it. An angle or a touch direction becomes the unit vector dir. A
 * circle cast the size of the cue ball finds the first collider in that direction, and from it the
 * method derives the ghost-ball position, the predicted paths after the hit and the line renderer
 * positions and colours. Shot copies the latest predictions into firstShotGhost and applies the
 * force; Ball reads those values during the following contacts. The predictions come from the last
 * RayCastGhostBall, so it must run for the current aim before Shot.
 */
using UnityEngine;

public class CueBallController : MonoBehaviour
{
    [Space(5f)]
    public GameController gameController;
    /// <summary>
    /// Base bonuses scaled by the coefficients below: bonusForce adds to the shot in Shot, and
    /// bonusAimLength lengthens the object-ball line in RayCastGhostBall.
    /// </summary>
    public float bonusForce = 500f;
    public float bonusAimLength = 1f;
    public float bonusAimTime = 10f;

    [Space(5f)]
    public float shotForceBonusCoef; // Da moltiplicare per bonusForce
    public float aimBonusCoef;       // Da moltiplicare per bonusAimLength
    public float timeBonusCoef;      // Da moltiplicare per bonusAimTime
    public float moneyBonusCoef;     // Da moltiplicare per moneyReward

    /// <summary>
    /// Final multiplier on the whole shot force.
    /// </summary>
    public float shotForceCoef;

    [Space(20f)]
    public float rotationSpeed = 2f;
    public float shotForce = 1700f;
    public float cueAngle = 0f;

    [Space(5f)]
    public bool isFirstCollision = true;
    public int firstCollisionBallType = -1;

    // Line renderers
    [Space(5f)]
    public LineRenderer cueBallGhostBallLR;
    public LineRenderer reflectionLR;
    public LineRenderer reflectionLR_BG;
    public LineRenderer cueReflectionLR;
    public LineRenderer circleLR;

    // Line renderes GameObjects 
    [Space(5f)]
    public GameObject cueBallGhostBallLR_GO;
    public GameObject reflectionLR_GO;
    public GameObject reflectionLR_BG_GO;
    public GameObject cueReflectionLR_GO;
    public GameObject circleLR_GO;

    [Space(5f)]
    public Transform cue;
    [Space(5f)]
    public Ball ball;

    [Space(5f)]
    public FirstShotGhostHelper firstShotGhost;
    /// <summary>
    /// Instance ID of the collider picked by the last aim cast; Ball compares contacts against it
    /// before snapping.
    /// </summary>
    [Space(5f)]
    public int gameObjToHitId;

    [Space(5f)]
    public Gradient whiteGradient;
    public Gradient yellowGradient;
    public Gradient greenGradient;
    public Gradient redGradient;
    public Gradient purpleGradient;
    public Gradient orangeGradient;
    public Gradient blueGradient;
    public Gradient brownGradient;
    public Gradient blackGradient;
    public Gradient fadedGradient;

    // Private variables
    private Vector2 cueBallDirectionAfterBallColl;
    private Vector2 ballDirectionAfterColl;
    private Vector2 cueBallDirectionAfterCushionColl;

    private LayerMask ignoredLayerMask;

    private Vector3 cuePos;

    private Vector2 ghostBallPosition; 
    Color lineRendererFadedColor = new Color32(255, 255, 255, 50);    

    /// <summary>
    /// Unit aim direction shared by RayCastGhostBall, RotateCueNoRaycast and SetCuePosition.
    /// </summary>
    private Vector2 dir = new Vector2();

    private void Start()
    {
        // The cast hits every layer except these four.
        ignoredLayerMask = ~((1 << LayerMask.NameToLayer("IgnoredRaycastAIArea")) | (1 << LayerMask.NameToLayer("BallTouch")) | (1 << LayerMask.NameToLayer("PocketTrigger")) | (1 << LayerMask.NameToLayer("ExtendedCollider")));
        // A new helper replaces whatever the inspector held.
        firstShotGhost = new FirstShotGhostHelper();
        ghostBallPosition = new Vector2();
        SetCueProperties();
    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.layer == LayerMask.NameToLayer("Ball") && isFirstCollision == true)
        {
            isFirstCollision = false;
            firstCollisionBallType = collision.gameObject.GetComponent<Ball>().ballType;
        }
    }

    // DEBUG
    public void UserControl()
    {
        if(Input.GetKey(KeyCode.UpArrow))
        {
            cueAngle -= rotationSpeed * Time.deltaTime;
            RayCastGhostBall(Vector2.zero);
        } else if(Input.GetKey(KeyCode.DownArrow))
        {
            cueAngle += rotationSpeed * Time.deltaTime;
            RayCastGhostBall(Vector2.zero);
        } 
    }

    /// <summary>
    /// Loads force, aim, time and money coefficients (columns 0–3) from the cue in use while it has
    /// recharge energy left, otherwise from row 0.
    /// </summary>
    public void SetCueProperties()
    {
        // Inizializzazione bonus per l'aim del tiro
        if(GameProperties.actualRechargeEnergy[GameProperties.cueInUseIdx] > 0)
        {
            shotForceBonusCoef = GameProperties.cueProperties[GameProperties.cueInUseIdx][0];
            aimBonusCoef = GameProperties.cueProperties[GameProperties.cueInUseIdx][1];
            timeBonusCoef = GameProperties.cueProperties[GameProperties.cueInUseIdx][2];
            moneyBonusCoef = GameProperties.cueProperties[GameProperties.cueInUseIdx][3];
        } else
        {
            shotForceBonusCoef = GameProperties.cueProperties[0][0];
            aimBonusCoef = GameProperties.cueProperties[0][1];
            timeBonusCoef = GameProperties.cueProperties[0][2];
            moneyBonusCoef = GameProperties.cueProperties[0][3]; 
        }
    }

    public void Shot()
    {
        if(GameProperties.IsEnoughEnergy(GameProperties.cueInUseIdx))
        {
            GameProperties.UseChargeEnergy(GameProperties.cueInUseIdx);
        }
        // Records the aim predictions that Ball's first-contact snapping reads.
        firstShotGhost.ghostBallPos = ghostBallPosition;
        firstShotGhost.ballDirFirstHit = ballDirectionAfterColl;
        firstShotGhost.cueBallDirAfterCushionColl = cueBallDirectionAfterCushionColl;

        Vector2 dir = (ghostBallPosition) - (Vector2)this.transform.position;
        // Example: 1700 + 500·0.2 = 1800, times a shotForceCoef of 0.5 gives 900 along the
        // direction to the ghost ball.
        Vector2 force = dir.normalized * (shotForce + bonusForce * shotForceBonusCoef) * shotForceCoef;
        
        // Cleared before the force is applied so that the next first contact can be snapped.
        ball.isFirstCollResolved = false;

        ball._rigidBody2D.AddForce(force, ForceMode2D.Force);

        gameController.soundManager.PlaySound(SoundManager.CUEHITBALL_ID, 1);

        // Once the charge reaches zero, the base cue's coefficients apply to the following aims
        // and shots.
        if(GameProperties.actualRechargeEnergy[GameProperties.cueInUseIdx] == 0)
        {
            shotForceBonusCoef = GameProperties.cueProperties[0][0];
            aimBonusCoef = GameProperties.cueProperties[0][1];
            timeBonusCoef = GameProperties.cueProperties[0][2];
            moneyBonusCoef = GameProperties.cueProperties[0][3];
        }    

        gameController.uiController.cueShop_CueItems[GameProperties.cueInUseIdx].SetCueItem();
    }

    public void Up()
    {
        cueAngle += rotationSpeed * Time.deltaTime;
        RayCastGhostBall(Vector2.zero);
    }

    public void Down()
    {
        cueAngle -= rotationSpeed * Time.deltaTime;
        RayCastGhostBall(Vector2.zero);
    }

    public void SetCuePosition(float dist)
    {
        // Places the cue behind the cue ball along -dir at radius plus dist, with z fixed at -1.
        Vector3 cuePos = (Vector2)this.transform.position - dir*this.ball.radius - dir*dist;
        cuePos.z = -1f;
        cue.position = cuePos;
    }

    public void RayCastGhostBall(Vector2 direction)
    {
        // Vettore destra
        Vector2 vectorRight = Vector2.right;

        // Ricavo il vettore direzione tra la cue ball e il touch della palla
        // Esiste la possibilità che la direzione sia Vector2.zero in questo caso deve avere il vettore direzione la nuova rotazione del puntamento
        if(direction == Vector2.zero)
        {
            dir = Quaternion.Euler(0, 0, cueAngle) * vectorRight;
        } else
        {
            Vector2 vec0 = vectorRight;
            Vector2 vec1 = direction;
            
            Vector2 vec0Perpendicular = new Vector2(-vec0.y, vec0.x);
            // Vector2.Angle is unsigned, so the sign comes from the direction's side of +x. For
            // (0,-1), the angle is 90 and the dot with (0,1) is -1, so cueAngle is -90.
            float sign = Vector2.Dot(vec0Perpendicular, vec1) < 0 ? -1 : 1;
            cueAngle = Vector2.Angle(vec0, vec1) * sign;

            dir = Quaternion.Euler(0, 0, cueAngle) * vectorRight;
        }

        // Setto la rotazione del raggio
        cue.localEulerAngles = new Vector3(0,0,cueAngle);

        // Setto la distanza dalla cueBall del raggio
        Vector3 cuePos = (Vector2)this.transform.position - dir*this.ball.radius;
        cuePos.z = -1f;
        cue.position = cuePos;

        /*******************
         *      RAYCAST    */
        RaycastHit2D raycastHit2D = Physics2D.CircleCast(this.transform.position, this.ball.radius, dir, 100f, ignoredLayerMask);

        // Hit point plus radius along the normal gives the cue ball's centre at contact: point
        // (2,0) with normal (-1,0) and radius 0.17 gives (1.83,0). It is assigned even when
        // nothing is hit, and then the default hit yields the origin.
        ghostBallPosition = raycastHit2D.point + ball.radius*raycastHit2D.normal;

        if(raycastHit2D)
        {
            if(raycastHit2D.transform.gameObject.layer == 8)
            {
                if(gameController.actualPlayer == Utils.PLAYER_HUMAN)
                {
                    reflectionLR_GO.SetActive(true);    
                }

                gameObjToHitId = raycastHit2D.transform.gameObject.GetInstanceID();
                Ball s_ball = raycastHit2D.transform.gameObject.GetComponent<Ball>();
            
                // The lines are faded when the target is not the user's type while the user is not
                // neutral, or when it is the black ball and the user's type is not black.
                if(s_ball.ballType != gameController.userBallType && gameController.userBallType != Utils.NEUTRAL || (s_ball.ballType == Utils.BLACK_BALL && gameController.userBallType != Utils.BLACK_BALL))
                {
                    SetLineRendererColorByBallNumber(-1);
                } else 
                {
                    SetLineRendererColorByBallNumber(0);
                }
                
                Vector2 ballPosition = raycastHit2D.transform.position;

                GetPathAfterBallCollision(ballPosition, ghostBallPosition);

                reflectionLR.SetPosition(0,  ballPosition);
                // The object-ball line is stretched by 1 + bonusAimLength·aimBonusCoef; with
                // coefficient 0.5, a head-on prediction of length 0.7 draws 1.05.
                reflectionLR.SetPosition(1, ballPosition + ballDirectionAfterColl*(1 + bonusAimLength * aimBonusCoef));

                cueReflectionLR.SetPosition(0,  ghostBallPosition);
                // The cue-ball line keeps its predicted length, so it shrinks toward nothing on a
                // full hit.
                cueReflectionLR.SetPosition(1, ghostBallPosition + cueBallDirectionAfterBallColl*(1));
            }
            else if(raycastHit2D.transform.gameObject.layer == 9)
            {
                SetLineRendererColorByBallNumber(0);
                
                reflectionLR_GO.SetActive(false);

                gameObjToHitId = raycastHit2D.transform.gameObject.GetInstanceID();

                GetPathAfterCushionCollision(ghostBallPosition, raycastHit2D.normal);

                cueReflectionLR.SetPosition(0,  ghostBallPosition);
                cueReflectionLR.SetPosition(1, ghostBallPosition + cueBallDirectionAfterCushionColl * 0.7f);
            }

            // The circle and the line from the cue ball mark the ghost position for either kind of
            // hit.
            circleLR_GO.transform.position = ghostBallPosition;

            cueBallGhostBallLR.SetPosition(1, this.transform.position);
            cueBallGhostBallLR.SetPosition(0, ghostBallPosition);
        }
    }

    private void GetPathAfterCushionCollision(Vector2 ghostBallPosition, Vector2 hitNormal)
    {
        Vector2 dirCueBallStartPosition = ghostBallPosition - (Vector2)this.transform.position;
        dirCueBallStartPosition.Normalize();

        // Mirror reflection about the normal, d − 2(d·n)n: heading (1,1)/√2 into normal (-1,0)
        // leaves along (-1,1)/√2.
        cueBallDirectionAfterCushionColl = Vector3.Reflect(new Vector3(dirCueBallStartPosition.x, dirCueBallStartPosition.y, 0), new Vector3(hitNormal.x, hitNormal.y, 0));
    }

    /// <summary>
    /// Same elastic exchange as Ball.ResolveCollision, with unit masses, a target at rest and
    /// incoming speed 0.7. Head-on: vel1 (0.7,0) and normal (-1,0) give an impulse of -0.7, so the
    /// cue ball stops and the target gets (0.7,0).
    /// </summary>
    private void GetPathAfterBallCollision(Vector2 ballPostion, Vector2 ghostBallPosition)
    {
        Vector2 vel1 = ghostBallPosition - ((Vector2)this.transform.position);

        vel1 = vel1.normalized*0.7f;
        Vector2 vel2 = new Vector2(0, 0);
        float m1 = 1f;
        float m2 = 1f;
        

        Vector2 normal = ghostBallPosition - ballPostion;
        normal = normal.normalized;

        float scalarProd1 = Vector2.Dot(vel1, normal);
        float scalarProd2 = Vector2.Dot(vel2, normal);

        float scalarImpulse = (2.0f * (scalarProd1 - scalarProd2)) / ((m1 + m2));

        Vector2 resultVel1 = vel1 - scalarImpulse * m2 * normal;
        Vector2 resultVel2 = vel2 + scalarImpulse * m1 * normal;

        cueBallDirectionAfterBallColl = resultVel1;
        ballDirectionAfterColl = resultVel2;
    }

    /// <summary>
    /// Enabling recomputes the aim first so the shown lines are current; the object-ball line is
    /// only turned off here, and the raycast turns it on for human ball hits.
    /// </summary>
    public void TurnOnLineRenderers(bool b)
    {
        if(b)
        {
            RayCastGhostBall(Vector2.zero);
        }
        circleLR_GO.SetActive(b);
        cueBallGhostBallLR_GO.SetActive(b);
        cueReflectionLR_GO.SetActive(b);

        if(!b)
        {
            reflectionLR_GO.SetActive(false);
        }
    }

    public void PrecisionUp(float rotationSpeed)
    {
        cueAngle += rotationSpeed * Time.deltaTime;
        RayCastGhostBall(Vector2.zero);
    }

    public void PrecisionDown(float rotationSpeed)
    {
        cueAngle -= rotationSpeed * Time.deltaTime;
        RayCastGhostBall(Vector2.zero);
    }

    /// <summary>
    /// Sets an absolute angle and recasts.
    /// </summary>
    public void RotateCue(float cueAngle)
    {
        this.cueAngle = cueAngle;
        RayCastGhostBall(Vector2.zero);
    }

    /// <summary>
    /// Moves the cue without casting, so ghostBallPosition, gameObjToHitId and the lines keep the
    /// last cast's values, and Shot would use those.
    /// </summary>
    public void RotateCueNoRaycast(float cueAngle)
    {
        // Vettore destra
        this.cueAngle = cueAngle;
        Vector2 vectorRight = Vector2.right;

        dir = Quaternion.Euler(0, 0, cueAngle) * vectorRight;

        cue.localEulerAngles = new Vector3(0,0,cueAngle);

        Vector3 cuePos = (Vector2)this.transform.position - dir*this.ball.radius;
        cuePos.z = -1;
        cue.position = cuePos;
    }

    /// <summary>
    /// Only 0 (white) and -1 (faded) change the colours; any other value leaves them as they are.
    /// </summary>
    public void SetLineRendererColorByBallNumber(int ballNumber)
    {
        if(ballNumber == 0)
        {
            reflectionLR.colorGradient = whiteGradient;
            cueBallGhostBallLR.colorGradient = whiteGradient;
            cueReflectionLR.colorGradient = whiteGradient;
            circleLR.startColor = Color.white;
            circleLR.endColor = Color.white;
        } else if(ballNumber == -1)
        {
            reflectionLR.colorGradient = fadedGradient;
            cueBallGhostBallLR.colorGradient = fadedGradient;
            cueReflectionLR.colorGradient = fadedGradient;
            circleLR.startColor = lineRendererFadedColor;
            circleLR.endColor = lineRendererFadedColor;

        } 
    }

    public void SetLineRendererGradient(Gradient gradient)
    {

    }
}
// Helper class for recover predictState infos after the shot 
public class FirstShotGhostHelper   
{
    /// <summary>
    /// Carries predictions from aiming to Ball's contact handling: Shot fills the first three
    /// fields, and Ball reads the rest for AI cushion and combination shots, with ballNumber and
    /// ball2Number naming the target and the second ball.
    /// </summary>
    public Vector2 ghostBallPos;
    public Vector2 ballDirFirstHit;
    public Vector2 cueBallDirAfterCushionColl;
    public Vector2 ghostBallOnCushionPos;
    public Vector2 ballToHitFromCushionPos;
    public Vector2 aiAimSpotPos;

    /** For Shot Actions With ball in Goal */

    public Vector2 firstBallPos;
    public Vector2 secondBallsGhostPos;
    public Vector2 secondBallPos;

    public int ballNumber;
    public int ball2Number;
}
