using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the balls of the table and racks them for a new match.
/// </summary>
public class TableController : MonoBehaviour
{
    public Ball cueBall;
    public Rigidbody2D cueRigidbody2D;

    /// <summary>
    /// The fifteen object balls; ballRigidBodies holds their bodies in the same order.
    /// </summary>
    public Ball[] balls;
    public Rigidbody2D[] ballRigidBodies;

    /// <summary>
    /// Apex of the rack and the cue ball's spot; children of the table, so they follow it.
    /// </summary>
    public Transform footSpot;
    public Transform headSpot;

    /// <summary>
    /// Scale and depth each ball had before its first rack; a pocket shrinks and sinks a potted
    /// ball.
    /// </summary>
    private Vector3[] ballScales;
    private float[] ballZs;
    private Vector3 cueBallScale;
    private float cueBallZ;

    /// <summary>
    /// Fifteen balls in a triangle with its apex on the foot spot, the black in the middle of the
    /// third row and the others shuffled; the cue ball on the head spot.
    /// </summary>
    public void RackBalls()
    {
        if (ballScales == null)
        {
            ballScales = new Vector3[balls.Length];
            ballZs = new float[balls.Length];
            for (int i = 0; i < balls.Length; i++)
            {
                ballScales[i] = balls[i].transform.localScale;
                ballZs[i] = balls[i].transform.position.z;
            }
            cueBallScale = cueBall.transform.localScale;
            cueBallZ = cueBall.transform.position.z;
        }

        List<int> order = new List<int>();
        for (int i = 0; i < balls.Length; i++)
        {
            if (balls[i].ballType != Utils.BLACK_BALL)
            {
                order.Add(i);
            }
        }
        for (int i = order.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int tmp = order[i];
            order[i] = order[j];
            order[j] = tmp;
        }
        // Slot 4 is the centre of the third row.
        order.Insert(4, System.Array.FindIndex(balls, b => b.ballType == Utils.BLACK_BALL));

        Vector2 dir = ((Vector2)(footSpot.position - headSpot.position)).normalized;
        Vector2 across = new Vector2(-dir.y, dir.x);
        float spacing = 2 * cueBall.radius + 0.005f;
        float rowDistance = spacing * Mathf.Cos(30 * Mathf.Deg2Rad);
        int slot = 0;
        for (int row = 0; row < 5; row++)
        {
            for (int k = 0; k <= row; k++)
            {
                int i = order[slot++];
                Vector2 pos = (Vector2)footSpot.position + dir * rowDistance * row + across * spacing * (k - row / 2f);
                PutOnTable(balls[i], ballRigidBodies[i], pos, ballScales[i], ballZs[i]);
            }
        }
        PutOnTable(cueBall, cueRigidbody2D, headSpot.position, cueBallScale, cueBallZ);
    }

    /// <summary>
    /// Brings a potted cue ball back: on the head spot, or behind it when a ball lies there.
    /// </summary>
    public void PlaceCueBall()
    {
        Vector2 back = ((Vector2)(headSpot.position - footSpot.position)).normalized * (2 * cueBall.radius + 0.01f);
        Vector2 pos = headSpot.position;
        for (int step = 0; step < 4 && IsSpotTaken(pos); step++)
        {
            pos += back;
        }
        PutOnTable(cueBall, cueRigidbody2D, pos, cueBallScale, cueBallZ);
    }

    bool IsSpotTaken(Vector2 pos)
    {
        foreach (Ball b in balls)
        {
            if (b.gameObject.activeInHierarchy && Vector2.Distance(b.transform.position, pos) < 2 * cueBall.radius)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stops any pocket tween still running on the ball, then puts it back active on the Ball
    /// layer, at rest and at its normal scale.
    /// </summary>
    void PutOnTable(Ball ball, Rigidbody2D body, Vector2 pos, Vector3 scale, float z)
    {
        LeanTween.cancel(ball.gameObject);
        ball.gameObject.SetActive(true);
        ball.gameObject.layer = 8;
        ball.transform.localScale = scale;
        ball.transform.position = new Vector3(pos.x, pos.y, z);
        body.velocity = Vector2.zero;
        // Ball counts only the first cushion hit of each break; a new rack re-arms it.
        ball.countCushionCollision = true;
    }
}
