/*
 * Rotates the cue as the human drags the pointer around the cue ball. OnMouseDown records the
 * pointer's direction from the ball and the cue's current angle. Each OnMouseDrag measures the
 * signed angle from that saved direction and rotates the cue to the saved angle minus it. Input is
 * ignored over UI, outside the human's turn, while the cue is hidden, or before the game starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class CueRotationHandler : MonoBehaviour
{

    public CueBallController cueBallController;
    public GameController gameController;
    public float rotationSpeed;
    public new Camera camera;
    public GameObject cue;

    Vector2 lastDirection;
    Vector2 currentDirection;
    Vector2 mouseWorldPos;
    /// <summary>
    /// Points along -z, which flips the sign from SignedAngle. A counter-clockwise drag of 10° from
    /// a cue angle of 30 yields -10, so the cue goes to 40.
    /// </summary>
    Vector3 rotationNormal = new Vector3(0, 0, -1);

    float prevCueAngle;
    float newCueDegree;

    private void OnMouseDown()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (gameController.actualPlayer != Utils.PLAYER_HUMAN || !cue.activeInHierarchy || !gameController.isGameStarted)
            return;

        mouseWorldPos = camera.ScreenToWorldPoint(Input.mousePosition);
        lastDirection = mouseWorldPos - (Vector2)cueBallController.transform.position;
        prevCueAngle = cueBallController.cueAngle;

    }

    private void OnMouseDrag()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (gameController.actualPlayer != Utils.PLAYER_HUMAN || !cue.activeInHierarchy || !gameController.isGameStarted)
            return;
        mouseWorldPos = camera.ScreenToWorldPoint(Input.mousePosition);

        currentDirection = mouseWorldPos - (Vector2)cueBallController.transform.position;

        // Measured from the direction saved at press, not the last frame, so small per-frame
        // errors do not build up.
        float degree = SignedAngle(lastDirection, currentDirection, rotationNormal);
        newCueDegree = (prevCueAngle - degree);
        cueBallController.RotateCue(newCueDegree);

    }

    /// <summary>
    /// Vector3.Angle gives 0 to 180 degrees, and the cross product's z, projected on the normal,
    /// supplies the sign. Mathf.Sign returns 1 for zero, so collinear vectors count as positive.
    /// </summary>
    public static float SignedAngle(Vector2 from, Vector2 to, Vector3 normal)
    {
        float unsignedAngle = Vector3.Angle(from, to);
        float sign = Mathf.Sign(Vector3.Dot(normal, Vector3.Cross(from, to)));
        return unsignedAngle * sign;
    }
}
