using UnityEngine;

/// <summary>
/// Movement settings read by CharacterPhysicsController. MaxVelocityX and MaxVelocityY hold the
/// lower bound in x and the upper bound in y.
/// </summary>
[System.Serializable]
public class ControllerParameters2D
{
    public enum JumpBehavior
    {
        CanJumpOnGround,
        CanJumpAnywhere
    }

    public JumpBehavior JumpRestrictions = JumpBehavior.CanJumpOnGround;
    public float JumpMagnitude = 12f;
    public float JumpFrequency = 0.25f;
    public float GravityUp = -25f;
    public float GravityDown = -40f;
    public Vector2 MaxVelocityX = new Vector2(-10f, 10f);
    public Vector2 MaxVelocityY = new Vector2(-20f, 20f);
    [Range(0, 90)]
    public float SlopeLimit = 50f;
    public bool forceSlopeAutoScale = true;
}
