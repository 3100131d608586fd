/*
 * Gives a separate touch object the same tap-to-aim behaviour as Ball.OnMouseDown. It uses the
 * same eligibility test and sends the direction from the cue ball to this object to
 * RayCastGhostBall.
 */
using UnityEngine;

public class BallTouchHandler : MonoBehaviour
{
    public Ball ball;
    public GameController gameController;
    public CueBallController cueBallController;

    public GameObject cueHand;
    public GameObject cueBallInHandPosition;

    private int ballType;

    // Start is called before the first frame update
    void Start()
    {
        // The type is copied once as an int, so later changes to ball.ballType are not seen here.
        ballType = ball.ballType;
    }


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
