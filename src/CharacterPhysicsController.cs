/*
 * Moves a 2D character by hand each frame rather than through a rigidbody. Update clamps the
 * stored velocity, passes one frame's displacement to Move, then adds gravity. Move casts rays
 * from the box collider's inset corners, trims the displacement against walls, floors and
 * ceilings, and snaps down onto walkable slopes. It then translates the transform and rebuilds the
 * velocity from what was actually moved, so a blocked axis loses its speed. The state field,
 * written by the vertical and slope passes, decides CanJump, and Start caches the ray offsets once
 * before the first Update.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Character physics controller.
/// Value: All value of object
/// GameObjects: GameObject object on body
/// </summary>
public class CharacterPhysicsController : MonoBehaviour
{
	/// <summary>
	/// Rays start this far inside the box and reach this far beyond the move, and the result
	/// subtracts it again, so the box stops flush against what it hits; e.g. a 0.1 step right casts
	/// 0.4, and a wall hit at 0.35 leaves a step of 0.05.
	/// </summary>
	const float skinWidth = 0.3f;
	/// <summary>
	/// Each ray count must be at least 2, since Start divides the box span by the count minus one.
	/// </summary>
	const int TotalHorizontalRays = 6;
	const int TotalVerticalRays = 3;

	/// <summary>
	/// The platform.
	/// </summary>
	public LayerMask PlatformMaskUp;
	public LayerMask PlatformMaskDown; //default down
	public LayerMask PlatformMaskHorizontal; //default left,rigth
	public LayerMask PlatformMaskDownJump; //default down

	/// <summary>
	/// Value
	/// </summary>
	public ControllerParameters2D DefaultParameters;
	/// <summary>
	/// The first three states let CanJump pass; the vertical and slope passes set them from what
	/// the rays hit, and reset to Jump when nothing is below.
	/// </summary>
	public enum StateControl
	{
		IsGround,
		IsPlatform,
		IsSlope,
		Jump
	}
	/// <summary>
	/// Starts airborne, so no jump is possible until a downward ray has set a grounded state.
	/// </summary>
	public StateControl state = StateControl.Jump;
	public Vector2 Velocity { get { return _velocity; } }
	/// <summary>
	/// When false, Move translates the raw displacement with no raycasts; Start turns it on.
	/// </summary>
	public bool HandleCollisions { get; set; }
	public ControllerParameters2D Parameters { get { return DefaultParameters; } }
	public GameObject StandingOn { get; private set; }
	public Vector3 PlatformVelocity { get; private set; }
	public bool CanJump
	{
		get
		{
			// In the air this mode depends on _jumpIn dropping below zero: it is 0 before any
			// jump, and the JumpIn countdown can overshoot 0 by part of a frame, e.g. 0.05 minus
			// four 0.016 steps ends at -0.014, which reopens jumping in midair.
			if (Parameters.JumpRestrictions == ControllerParameters2D.JumpBehavior.CanJumpAnywhere)
				return state == StateControl.IsGround || state == StateControl.IsSlope || state == StateControl.IsPlatform || _jumpIn < 0;

			if (Parameters.JumpRestrictions == ControllerParameters2D.JumpBehavior.CanJumpOnGround)
				return (state == StateControl.IsGround || state == StateControl.IsPlatform || state == StateControl.IsSlope);

			// Any other JumpRestrictions value never allows a jump.
			return false;
		}
	}
    #region Private Variables

    /// <summary>
    /// component
    /// </summary>
	private Vector2 _velocity;
	private Transform _transform;
	private Vector3 _localScale;
	private BoxCollider2D _boxCollider;
    private float _jumpIn;
    private GameObject _lastStandingOn;

    /// <summary>
    /// The active global platform point. where platform center
    /// </summary>
	private Vector3
	_activeGlobalPlatformPoint,//platform on global scale game
	_activeLocalPlatformPoint; //platform on local scale game

    /// <summary>
    /// value of player on local scale game
    /// </summary>
	private Vector3
        _raycastCenter,//center position player
        _raycastTopLeft, //top left position player
        _raycastTopRight, //top right position player
        _raycastBottomRight, //bottom right position player
        _raycastBottomLeft; //bottom left position player

    /// <summary>
    /// ray of player
    /// </summary>
	private float
		_verticalDistanceBetweenRays,
		_horizontalDistanceBetweenRays;

    /// <summary>
    /// ray player
    /// </summary>
	private float
		top,
		botton,
		left,
		right,
        angleSlope;
    #endregion
    /// <summary>
    /// Reach of the slope-snap ray from the collider center; ground farther than this below the
    /// center is not snapped to.
    /// </summary>
    const float rayDistanceCenter = 2; //ray distance default

    #region Private Variables
    Vector2 size;
    Vector2 center;
    #endregion

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    public void Awake()
	{
		_transform = transform;
		_boxCollider = GetComponent<BoxCollider2D>();
	}
	void Start()
	{
		HandleCollisions = true;
		// Scale and collider are read only here, so later changes to either do not move the ray
		// origins.
		_localScale = transform.localScale;

		// Half extents use the absolute scale while the offset keeps its sign, so a negative x
		// scale mirrors the collider offset.
		size = new Vector2(_boxCollider.size.x * Mathf.Abs(_localScale.x),
						   _boxCollider.size.y * Mathf.Abs(_localScale.y)) / 2f;
		center = new Vector2(_boxCollider.offset.x * _localScale.x,
							 _boxCollider.offset.y * _localScale.y);

		// Each edge is pulled in by skinWidth; e.g. a 1 by 2 box at unit scale and zero offset
		// gives top 0.7, botton -0.7, left -0.2, right 0.2.
		top = center.y + size.y - skinWidth;
		botton = center.y - size.y + skinWidth;
		left = center.x - size.x + skinWidth;
		right = center.x + size.x - skinWidth;

		// Vertical rays are spread across the width and horizontal rays up the height; with the
		// box above, the 3 vertical rays sit 0.2 apart and the 6 horizontal rays 0.28 apart.
		_horizontalDistanceBetweenRays = (right - left) / (TotalVerticalRays - 1);
		_verticalDistanceBetweenRays = (top - botton) / (TotalHorizontalRays - 1);
	}

    #region Horizontal and Vertical force in key method

    /// <summary>
    /// Adds a force to player.
    /// </summary>
    public void AddForce(Vector2 force)
	{
		_velocity += force;
	}

	/// <summary>
	/// Sets the force to player.
	/// </summary>
	public void SetForce(Vector2 force)
	{
		_velocity = force;
	}
	public void SetHorizontalForce(float x)
	{
		_velocity.x = x;
	}
	public void SetVerticalForce(float y)
	{
		_velocity.y = y;
	}
	public void Jump()
	{
		if (CanJump)
		{
			SetVerticalForce(Parameters.JumpMagnitude);
			// Begins the countdown that CanJump reads in the anywhere mode; a jump while a
			// countdown runs starts a second chain, and both then subtract each frame.
			_jumpIn = Parameters.JumpFrequency;
            state = StateControl.Jump;
            StartCoroutine(JumpIn());
        }
	}
    public void Down()
    {
        // Marks the character airborne at once; the mask swap happens only when the drop-through
        // mask differs from the normal downward mask.
        state = StateControl.Jump;
        if (PlatformMaskDown.value != PlatformMaskDownJump.value)
            StartCoroutine(DownJump(0.2f));
    }
    /// <summary>
    /// Swaps the downward mask for PlatformMaskDownJump for wait seconds, then restores the mask
    /// that was current at call time. During that window the character falls through layers the
    /// swap mask leaves out, and a Down starts no second swap.
    /// </summary>
    IEnumerator DownJump(float wait)
    {
        LayerMask target = PlatformMaskDown;
        PlatformMaskDown = PlatformMaskDownJump;
        yield return new WaitForSeconds(wait);
        PlatformMaskDown = target;
    }
    IEnumerator JumpIn()
	{
		// Each pass subtracts one frame's time and starts a new instance of itself after the frame
		// ends, so the chain stops at the first check that finds _jumpIn at or below zero.
		if (_jumpIn > 0)
		{
			_jumpIn -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
            StartCoroutine(JumpIn());
        }
	}
    #endregion

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    public void Update()
    {
		// Clamping comes before the move, so one frame's displacement never exceeds the configured
		// limits.
		ClampVelocity();
		Move(Velocity * Time.deltaTime);
		// Gravity is added after Move has rebuilt the velocity from the actual displacement, so it
		// acts from the next frame on; GravityUp applies only while still rising.
		_velocity.y +=
			(Velocity.y > 0 ? Parameters.GravityUp : Parameters.GravityDown)
			* Time.deltaTime;
	}

	private void ClampVelocity()
	{
		// MaxVelocityX and MaxVelocityY each hold a minimum in x and a maximum in y; e.g. limits
		// (-8, 8) turn a speed of 10 into 8.
		_velocity.x = Mathf.Clamp(_velocity.x, Parameters.MaxVelocityX.x, Parameters.MaxVelocityX.y);
		_velocity.y = Mathf.Clamp(_velocity.y, Parameters.MaxVelocityY.x, Parameters.MaxVelocityY.y);
	}
    #region move

    /// <summary>
    /// Move the character according to displacement values.
    /// </summary>
    /// <param name="deltaMovement">Delta position, default is x units</param>
    private void Move(Vector2 deltaMovement)
    {
        if (HandleCollisions)
        {
            CaculateRayOrigins();
            // Order matters: FixHorizontal may set a push-out x, MoveVertically casts at the
            // position shifted by that x, MoveHorizontally then trims x, and the slope snap runs
            // only when the final vertical step is not upward.
            FixHorizontal(ref deltaMovement);
            MoveVertically(ref deltaMovement);
            // Steps smaller than 0.0001 skip the side rays entirely.
            if (Mathf.Abs(deltaMovement.x) >= 0.0001f)
            {
                MoveHorizontally(ref deltaMovement);
            }
            if (deltaMovement.y <= 0)
                CheckMoveSlope(ref deltaMovement);
        }
        _transform.Translate(deltaMovement, Space.World);
        // With a zero frame time the velocity is left untouched instead of dividing by zero;
        // otherwise a blocked axis comes back as zero speed.
        if (Time.deltaTime > 0)
            _velocity = deltaMovement / Time.deltaTime;
    }

    /// <summary>
    /// Caculates the ray origins.
    /// </summary>
    private void CaculateRayOrigins()
    {
        // Corners are recomputed from the current position on every move, using the inset offsets
        // cached by Start.
        _raycastTopLeft = _transform.position + new Vector3(left, top);
        _raycastTopRight = _transform.position + new Vector3(right, top);
        _raycastBottomRight = _transform.position + new Vector3(right, botton);
        _raycastBottomLeft = _transform.position + new Vector3(left, botton);
        _raycastCenter = _transform.position + new Vector3(center.x, center.y);
    }
    //move
    private void MoveHorizontally(ref Vector2 deltaMovement)
    {
        // Uphill steps on a slope are scaled by the sine of the angle between the surface normal
        // and the right axis, which is the cosine of the incline; on a 30 degree slope the normal
        // is 60 degrees from right, so the step shrinks to about 0.87. Downhill steps keep their
        // full size.
        if (state == StateControl.IsSlope)
        {
            if (Parameters.forceSlopeAutoScale)
            {
                if (angleSlope < 90 && deltaMovement.x < 0)
                {
                    deltaMovement.x *= Mathf.Abs(Mathf.Sin(angleSlope * Mathf.Deg2Rad));
                }
                else if (angleSlope > 90 && deltaMovement.x > 0)
                {
                    deltaMovement.x *= Mathf.Abs(Mathf.Sin(angleSlope * Mathf.Deg2Rad));
                }
            }
        }
        bool isGoingRigth = deltaMovement.x > 0;
        float rayDistance = Mathf.Abs(deltaMovement.x) + skinWidth;
        Vector2 rayDirection = isGoingRigth ? Vector2.right : Vector2.left;
        Vector3 initialRayPoint = isGoingRigth ? _raycastBottomRight : _raycastBottomLeft;
        float angle = 0;
        // Rays climb from the bottom corner on the moving side; each steep hit shortens the reach
        // used by later rays, so the nearest wall wins.
        for (int i = 0; i < TotalHorizontalRays; i++)
        {
            var ray = new Vector2(initialRayPoint.x, initialRayPoint.y + i * _verticalDistanceBetweenRays);
            Debug.DrawRay(ray, rayDirection * rayDistance, Color.red);
            var raycastHit = Physics2D.Raycast(ray, rayDirection, rayDistance, PlatformMaskHorizontal);
            // Hits flatter than SlopeLimit are walkable and do not block.
            angle = Mathf.Abs(Vector2.Angle(raycastHit.normal, Vector2.up));
            if (!raycastHit || angle < Parameters.SlopeLimit)
                continue;
            rayDistance = Mathf.Abs(raycastHit.point.x - ray.x);
            // A wall already within the skin ends the scan and cancels the horizontal step.
            if (rayDistance < skinWidth + 0.0001f)
            {
                rayDistance = skinWidth;
                break;
            }
        }
        // Turns the reach back into a step: a reach of 0.35 leaves 0.05 to the right, or -0.05 to
        // the left.
        if (isGoingRigth)
        {
            deltaMovement.x = rayDistance - skinWidth;
        }
        else
        {
            if (deltaMovement.x < 0)
                deltaMovement.x = skinWidth - rayDistance;
        }
    }

    private void MoveVertically(ref Vector2 deltaMovement)
    {
        // A zero vertical step counts as falling, so downward rays of skin length run even at rest
        // and keep the grounded state current.
        bool isGoingUp = deltaMovement.y > 0;
        bool isOnSlope = false;
        float rayDistance = Mathf.Abs(deltaMovement.y) + skinWidth;
        Vector2 rayDirection = isGoingUp ? Vector2.up : -Vector2.up;
        Vector3 initialRayPoint = isGoingUp ? _raycastTopLeft : _raycastBottomLeft;
        for (int i = 0; i < TotalVerticalRays; i++)
        {
            // Rays are placed where the character will be after the horizontal step, spread from
            // the left corner to the right one.
            var ray = new Vector2(initialRayPoint.x + i * _horizontalDistanceBetweenRays + deltaMovement.x, initialRayPoint.y);
            Debug.DrawRay(ray, rayDistance * rayDirection, Color.red);
            LayerMask layerCheck = isGoingUp ? PlatformMaskUp : PlatformMaskDown;
            var raycast = Physics2D.Raycast(ray, rayDirection, rayDistance, layerCheck);
            if (!raycast)
                continue;
            var angle = Mathf.Abs(Vector2.Angle(raycast.normal, Vector2.up));
            // Surfaces at or beyond SlopeLimit are walls for this pass and are left to the side
            // rays.
            if (angle >= Parameters.SlopeLimit)
                continue;
            // Only near-flat hits away from the ray origin set the state: layers 9 and 13 give
            // IsGround, 8 gives IsPlatform, and any other layer leaves the state as it was.
            if (angle < 1 && Mathf.Abs(raycast.point.y - ray.y) > 0.0f)
            {
                if (raycast.collider.gameObject.layer == 9 || raycast.collider.gameObject.layer == 13)
                    state = StateControl.IsGround;
                else if (raycast.collider.gameObject.layer == 8)
                    state = StateControl.IsPlatform;
            }
            else if (deltaMovement.y < 0) //this is not true slope only effect first ray
            {
                // While falling, a walkable tilted hit does not stop the step here; the flag keeps
                // the state from reverting to Jump, and CheckMoveSlope does the snapping.
                isOnSlope = true;
                continue;
            }
            rayDistance = Mathf.Abs(raycast.point.y - ray.y);
            if (rayDistance < skinWidth + 0.0001f)
            {
                rayDistance = skinWidth;
                break;
            }
        }
        // Exact equality holds only when no ray shortened rayDistance; with no walkable slope below
        // either, nothing was hit.
        if (rayDistance == Mathf.Abs(deltaMovement.y) + skinWidth && !isOnSlope) // if not check with platform it's jump
        {
            state = StateControl.Jump; //fix bug player can't jump because it's was on air
        }
        // Moving up always leaves the character airborne, even when a ceiling cut the step. When
        // falling, a step of -0.05 casts 0.35; ground at 0.32 leaves -0.02, and ground within 0.3
        // stops the fall at 0.
        if (isGoingUp)
        {
            deltaMovement.y = rayDistance - skinWidth;
            state = StateControl.Jump;
        }
        else
            deltaMovement.y = skinWidth - rayDistance;
    }
    public void FixHorizontal(ref Vector2 deltaMovement)
    {
        // Runs only on frames with no horizontal motion and pushes the character out of a steep
        // wall closer than skinWidth. It probes once, at the top or bottom inset height depending
        // on vertical direction; e.g. a wall 0.1 beyond the left inset edge gives x 0.2.
        var bloc = deltaMovement.y > 0 ? _raycastTopLeft : _raycastBottomLeft;
        if (deltaMovement.x == 0)
        {
            var p = new Vector2(_raycastTopLeft.x + deltaMovement.x, bloc.y);
            var rL = Physics2D.Raycast(p, Vector2.left, skinWidth, PlatformMaskHorizontal);
            Debug.DrawRay(p, Vector2.left * skinWidth, Color.red);
            if (rL)
            {
                var distance = Mathf.Abs(p.x - rL.point.x);
                if (Mathf.Abs(Vector2.Angle(rL.normal, Vector2.up)) > Parameters.SlopeLimit)
                {
                    if (distance > 0 && distance < skinWidth)
                    {
                        deltaMovement.x = skinWidth - distance;
                    }
                }
            }
            // The right probe starts from the left push's result, and a right hit overrides it
            // with a leftward push.
            var p2 = new Vector2(_raycastTopRight.x + deltaMovement.x, bloc.y);
            var rF = Physics2D.Raycast(p2, Vector2.right, skinWidth, PlatformMaskHorizontal);
            Debug.DrawRay(p2, Vector2.right * skinWidth, Color.red);
            if (rF)
            {
                var distance = Mathf.Abs(rF.point.x - p2.x);
                if (Mathf.Abs(Vector2.Angle(rF.normal, Vector2.up)) > Parameters.SlopeLimit)
                {
                    if (distance > 0 && distance < skinWidth)
                    {
                        deltaMovement.x = distance - skinWidth;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks the move slope.
    /// </summary>
    /// <param name="deltaMovement">Delta movement.</param>
    private void CheckMoveSlope(ref Vector2 deltaMovement)
    {
        // Casts from the collider center at the next horizontal position, 2 units down on the
        // downward mask.
        var ray = new Vector2(_raycastCenter.x + deltaMovement.x, _raycastCenter.y);
        LayerMask layerCheck = PlatformMaskDown;
        RaycastHit2D hit = Physics2D.Raycast(ray, Vector2.down, rayDistanceCenter, layerCheck);
        Debug.DrawRay(ray, Vector2.down * rayDistanceCenter, Color.red);
        var angle = Mathf.Abs(Vector2.Angle(hit.normal, Vector2.up));
        if (!hit ||
           angle > Parameters.SlopeLimit)
        {
            return;
        }
        // Distance from the collider bottom to the hit, negative when the ground is below; e.g. a
        // center at 5, half height 1 and a hit at 3.8 give -0.2, moving the bottom down onto the
        // hit.
        var snapOffset = size.y + hit.point.y - ray.y;
        // Once on a slope, the character is pinned to the surface every frame, up or down, instead
        // of falling.
        if (state == StateControl.IsSlope)
        {
            deltaMovement.y = 0;
            _transform.Translate(new Vector3(0, snapOffset, 0), Space.World);
            return;
        }
        else if (snapOffset > deltaMovement.y)
        {
            // Reached only when the snap moves the character down less than the planned fall, or
            // lifts it; a tilt over 0.1 degrees enters IsSlope and stores the normal's angle from
            // the right axis for MoveHorizontally.
            if (angle > 0.1f)//slope slope
            {
                state = StateControl.IsSlope;
                angleSlope = Vector2.Angle(hit.normal, Vector2.right);
            }
            else if (Mathf.Abs(hit.point.y - ray.y) > 0.0f)
            {
                if (hit.collider.gameObject.layer == 9 || hit.collider.gameObject.layer == 13)
                    state = StateControl.IsGround;
                else if (hit.collider.gameObject.layer == 8)
                    state = StateControl.IsPlatform;
            }
            // The snap is its own Translate, and the zeroed vertical step makes Move rebuild a
            // vertical speed of zero.
            deltaMovement.y = 0;
            _transform.Translate(new Vector3(0, snapOffset, 0), Space.World);
        }
    }
    #endregion
}
