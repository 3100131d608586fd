/*
 * Lets the human player reposition the cue ball by hand after a foul. Start caches the
 * play-surface bounds from four marker transforms. Mouse down hides the cue and aiming lines,
 * shows the hand and records the cursor's offset from it. Each drag frame then moves hand and ball
 * by that offset when the spot is in bounds and free of layer-8 colliders. Mouse up restores the
 * cue, aiming lines and ball layer. Each handler acts only while the human is on turn and isFaul
 * is set.
 */
using UnityEngine;

public class HandController : MonoBehaviour
{
    public GameController gameController;
    public CueBallController cueBallController;
    public TableController tableController;
    public UIController uiController;

    public GameObject cueHand;
    public GameObject cueBallInHandPosition;
    public Camera camera;
    public Transform cueBall;
    public Transform rightMarker;
    public Transform leftMarker;
    public Transform topMarker;
    public Transform bottomMarker;

    float playSurfaceMinX;
    float playSurfaceMaxX;
    float playSurfaceMinY;
    float playSurfaceMaxY;

    Vector2 dir = Vector2.zero;
    float dist = 0;

    SpriteRenderer cueSprite;

    Vector3 lastPosition = Vector3.zero;
    Vector3 currentPostion = Vector3.zero;

    bool canPlace;

    // Use this for initialization
    void Start()
    {
        playSurfaceMinX = leftMarker.position.x;
        playSurfaceMaxX = rightMarker.position.x;
        playSurfaceMinY = bottomMarker.position.y;
        playSurfaceMaxY = topMarker.position.y;

        // Cached so OnMouseUp can swap in the currently selected cue sprite.
        cueSprite = gameController.cue.GetComponent<SpriteRenderer>();
    }

    private void OnMouseUp()
    {
        if (gameController.actualPlayer == Utils.PLAYER_HUMAN && gameController.isFaul)
        {
            cueHand.SetActive(false);
            cueBallController.RayCastGhostBall(Vector2.zero);
            cueBallController.TurnOnLineRenderers(true);

            cueSprite.sprite = uiController.cueSprites[GameProperties.cueInUseIdx];
            gameController.cue.SetActive(true);
            cueBall.gameObject.layer = 8;
        }
    }

    private void OnMouseDown()
    {
        if (gameController.actualPlayer == Utils.PLAYER_HUMAN && gameController.isFaul)
        {
            Vector3 mouseWorldPos = camera.ScreenToWorldPoint(Input.mousePosition);
            // Matching z keeps depth out of the subtraction, so dir is normalized in the table
            // plane only.
            mouseWorldPos.z = cueBallInHandPosition.transform.position.z;

            dist = Vector2.Distance(mouseWorldPos, cueBallInHandPosition.transform.position);
            dir = (cueBallInHandPosition.transform.position - mouseWorldPos).normalized;

            gameController.cue.SetActive(false);
            cueHand.SetActive(true);
            cueBallController.TurnOnLineRenderers(false);

            // Taking the ball off layer 8 stops its own collider from blocking every placement in
            // the drag check.
            cueBall.gameObject.layer = 0;
        }
    }

    private void OnMouseDrag()
    {
        // Reset every drag frame, so a blocked spot does not block later spots.
        canPlace = true;
        if (gameController.actualPlayer == Utils.PLAYER_HUMAN && gameController.isFaul)
        {
            Vector3 mouseWorldPos = camera.ScreenToWorldPoint(Input.mousePosition);
            // Keeps the grab offset: clicking 0.1 left of the hand stores dist 0.1 and dir to the
            // right, so the hand stays 0.1 right of the cursor.
            Vector3 newPosition = mouseWorldPos + (Vector3)(dist * dir);
            newPosition.z = cueBall.position.z;

            Collider2D[] cols = Physics2D.OverlapCircleAll(newPosition, 0.2f);

            for (var i = 0; i < cols.Length; i++)
            {
                if (cols[i].gameObject.layer == 8)
                {
                    canPlace = false;
                    break;
                }
            }

            // Bounds are strict; a failing spot moves nothing, leaving the ball at the last valid
            // position.
            if (newPosition.x > playSurfaceMinX && newPosition.x < playSurfaceMaxX && newPosition.y > playSurfaceMinY && newPosition.y < playSurfaceMaxY && canPlace == true)
            {
                // Hand and ball each keep their own z while sharing x and y.
                newPosition.z = cueBallInHandPosition.transform.position.z;
                cueBallInHandPosition.transform.position = newPosition;

                newPosition.z = cueBall.position.z;
                cueBall.position = newPosition;
            }
        }
    }

}
