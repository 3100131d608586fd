/*
 * Plain data holder for an AI shot: target and second ball numbers, the positions involved and the
 * aim spot, with no behaviour of its own.
 */
using UnityEngine;

public class AIGhostBall
{
    public Vector2 position;
    public Vector2 aiAimSpotPosisiton;
    public Vector2 ballToHitPosition;
    public Vector2 ballInHandPosition;
    public int ballNumber;
    public int ball2number;

    public Vector2 firstBallPos;
    public Vector2 secondBallPos;
}
