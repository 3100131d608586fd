/*
 * Turns a vertical drag on the power bar into shot strength. A press arms the drag, dragging maps
 * the pointer's screen height to a 0–1 fill and pulls the cue back, and release fires the shot
 * through GameController. Leaving the area cancels the shot until the next press. Input is ignored
 * unless it is the human player's turn and the game has started.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerBarHandler : MonoBehaviour
{
    public CueBallController    cueBallController;
    public GameController       gameController;

    [Space(30)]
    public RectTransform powerBarRT;
    public BoxCollider2D touchArea;
    public RectTransform powerCue;
    public Image        powerBar;
    public Camera       _camera;
    public Canvas       _canvas;

    private float powerBarBottomY;
    private float powerBarTopY;
    private float powerBarHeight;
    private float shotCoef;
    private bool canShot = true;

    private bool drag;

    private Vector2 powerCueAnchoredPos;

    void Start()
    {
        // Bar bounds are cached in screen pixels. A 400-unit rect at canvas scale 1.5 is 600 px
        // tall, so with its center at screen y 500, the top is 800 and the bottom 200.
        powerBarHeight = powerBarRT.rect.height * _canvas.scaleFactor;
        powerBarTopY = _camera.WorldToScreenPoint(powerBarRT.position).y + powerBarHeight / 2;
        powerBarBottomY = _camera.WorldToScreenPoint(powerBarRT.position).y - powerBarHeight / 2;

        powerCueAnchoredPos = powerCue.anchoredPosition;
    }

    void OnMouseDown()
    {
        if (gameController.actualPlayer != Utils.PLAYER_HUMAN || gameController.isGameStarted == false)
        {
            return;
        }

        drag = true;
        // Re-arms shooting after an earlier exit and clears the old power, so a release without
        // dragging shoots with coefficient 0.
        canShot = true;
        shotCoef = 0;

        StopAnimations();
    }

    void OnMouseUp()
    {
        if (gameController.actualPlayer != Utils.PLAYER_HUMAN || gameController.isGameStarted == false)
        {
            return;
        }

        // OnMouseExit sets this to false, so a release after leaving the area fires nothing.
        if (canShot == false)
        {
            return;
        }

        drag = false;

        if (shotCoef < 0)
        {
            shotCoef = 0;
        }
        else if (shotCoef > 1)
        {
            shotCoef = 1;
        }

        cueBallController.shotForceCoef = shotCoef;
        cueBallController.SetCuePosition(0f);
        gameController.Shot();

        SetBarToDefault();

      
    }

    void OnMouseExit()
    {
        if (gameController.actualPlayer != Utils.PLAYER_HUMAN || gameController.isGameStarted == false)
        {
            return;
        }

        drag = false;
        canShot = false;

        SetBarToDefault();
    }

    void OnMouseDrag()
    {
        if (drag == false || gameController.actualPlayer != Utils.PLAYER_HUMAN || gameController.isGameStarted == false)
        {
            return;
        }

        if (Input.mousePosition.y <= powerBarTopY && Input.mousePosition.y >= powerBarBottomY)
        {
            float barYPosition;

            // Power grows as the pointer moves down from the top. With the bounds above, y 650
            // gives 150 / 600 = 0.25 fill and a cue offset of 0.375.
            barYPosition = powerBarTopY - Input.mousePosition.y;

            float fillCoef = barYPosition / (powerBarHeight);
            

            shotCoef = fillCoef;
            

            powerBar.fillAmount = fillCoef;

            Vector2 powerCuePos = powerCue.transform.position;
            // Only the cue's world y follows the pointer; its x is kept.
            powerCuePos.y = _camera.ScreenToWorldPoint(Input.mousePosition).y;

            powerCue.transform.position = powerCuePos;

            cueBallController.SetCuePosition(fillCoef * 1.5f);

           
        }
    }

    void SetBarToDefault()
    {
        LeanTween.move(powerCue, powerCueAnchoredPos, 0.15f);
        LeanTween.value(powerBar.gameObject, powerBar.fillAmount, 0, 0.15f).setOnUpdate((float fill) =>
        {
            powerBar.fillAmount = fill;
        });
    }

    void StopAnimations()
    {
        // Cancels reset tweens still running from the previous shot so they cannot overwrite the
        // new drag, then snaps the bar and cue to rest.
        LeanTween.cancel(powerCue);
        LeanTween.cancel(powerBar.gameObject);
        powerBar.fillAmount = 0;
        powerCue.anchoredPosition = powerCueAnchoredPos;
    }
}
