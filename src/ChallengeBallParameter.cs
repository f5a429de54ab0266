/*
 * Ball parameters with extra force and gravity multipliers for challenge balls.
 */
using UnityEngine;

public class ChallengeBallParameter : BallParameters
{
    public float forceMultiplier;
    public float gravityMultiplier;
}
