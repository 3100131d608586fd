/*
 * Detects a ball settling into this pocket trigger and records what was potted on the
 * RuleController and the GameController. It then animates the ball into the pocket and out to
 * pocketExit before deactivating it. Because capture runs in OnTriggerStay2D, it waits until the
 * ball's center is deep enough inside, rather than acting on first contact.
 */
using UnityEngine;

public class Pocket : MonoBehaviour {

    public RuleController ruleController;

    /// Ball will be positioned here
    public GameObject pocketExit;

    public GameController gameController;

    private float pocketRadius;

    void Start() {
        pocketRadius = gameObject.GetComponent<CircleCollider2D>().radius;
    }

    void OnTriggerStay2D(Collider2D collision) {
        float distance = Vector2.Distance(collision.gameObject.transform.position, transform.position);

        // A ball is captured only once its center is within the collider radius minus 0.05. With a
        // radius of 0.5, the ball must come within 0.45 of the pocket center.
        if (distance <= Mathf.Abs(pocketRadius - 0.05f)) {
            // This is set for any captured ball, not only the cue ball, and it is cleared in the
            // final tween callback.
            gameController.isCueBallInPocket = true;

            Ball collisionBall = collision.gameObject.GetComponent<Ball>();

            int collisionType = collisionBall.ballType;
            if (collisionType != Utils.CUE_BALL && gameController.playerBeforeShot == Utils.PLAYER_HUMAN) {
                GameProperties.AddPottedBallToStats();
            }
            if (collisionType == Utils.STRIPED_BALL) {
                ruleController.strippedBallTypeWaSPotted = true;
            }
            if (collisionType == Utils.FULL_BALL) {
                ruleController.fullBallTypeWasPotted = true;
            }
            if (collisionType == Utils.CUE_BALL) {
                ruleController.isCuePotted = true;
            }
            if (collisionType == Utils.BLACK_BALL) {
                ruleController.isBlackPotted = true;
            }
            // Numbers 8 and 0 are not added to pottedBalls.
            if (collisionBall.ballNumber != 8 && collisionBall.ballNumber != 0) {
                ruleController.pottedBalls.Add(collisionBall.ballNumber);
            }

            Rigidbody2D collisionBallRigidbody = collision.gameObject.GetComponent<Rigidbody2D>();

            collision.gameObject.layer = LayerMask.NameToLayer("BallInPocket");
            collisionBallRigidbody.velocity *= 0.1f;
            gameController.soundManager.PlaySound(SoundManager.BALLPOTTED_ID, 1f);
            Vector3 center = new Vector3(transform.position.x, transform.position.y, collision.transform.position.z);
            // After 0.05 s the ball slides to the pocket center over 0.2 s, keeping its z. Its z
            // is then set to 2 and it moves to pocketExit over 0.35 s, after which the flag is
            // cleared and the ball is deactivated.
            LeanTween.move(collision.gameObject, center, 0.2f).setOnComplete(() => {
                collision.transform.position = new Vector3(collision.transform.position.x, collision.transform.position.y , 2);
                LeanTween.move(collision.gameObject, pocketExit.transform.position, 0.35f).setOnComplete(() => {
                    gameController.isCueBallInPocket = false;
                    collision.gameObject.SetActive(false);
                });
            }).setDelay(0.05f);

            // Separately from the move chain, this shrinks the ball to 0.165 over 0.2 s, starting
            // 0.5 s after capture.
            LeanTween.scale(collision.gameObject, new Vector3(0.165f, 0.165f, 0.165f), 0.2f).setDelay(0.5f);

        }
    }
}
