/*
 * Turns touches into an on-screen joystick. Each frame, Update passes every touch to the handler
 * picked by joyStickType, which moves the knob (joyStickUi.control) inside rings around this
 * object's position and recentres it when the touch ends or strays too far. Update then reads the
 * knob's local offset as an angle from 0 to 360 degrees into the static angleJoyStick. It calls
 * the axis function chosen once in Awake from joyTickAsix, which raises horizontal and direction
 * events on every frame the knob is off centre. When the knob is back at centre, NoneAsix is
 * raised only on a frame where the knob's world position differs from the one LateUpdate recorded
 * the frame before.
 */
using System;
using UnityEngine;

/// <summary>
/// JoyStick :D 
/// </summary>
public class JoyStickManager : MonoBehaviour
{
    /// <summary>
    /// Signature shared by every direction event: handlers get no arguments and can read the static
    /// angleJoyStick when they need the exact direction.
    /// </summary>
    public delegate void JoyStickAxis();
    /// <summary>
    /// The member order must match the funsionAsix array built in Awake, because Awake indexes that
    /// array by (int)joyTickAsix.
    /// </summary>
    public enum TypeAsix { Horizontal, Vertical, FourAsix, EightAsix }
    private FunsionAsix[] funsionAsix;
    private FunsionAsix funsionAs;
    /// <summary>
    /// Read only in Awake, so changing it at run time does not switch the axis function.
    /// </summary>
    public TypeAsix joyTickAsix = TypeAsix.EightAsix;
    public enum TypeJoyStick
    {
        FixPositionLeft,
        FixPositionRight,
        Touch,
        TouchLeft,
        TouchRight
    }

    /// <summary>
    /// Checked for every touch in Update, so unlike joyTickAsix it can be switched at run time.
    /// </summary>
    public TypeJoyStick joyStickType;
    public JoyStickUi joyStickUi;

    /// <summary>
    /// Static, so every instance writes the same value: 0 lies along transform.right and the angle
    /// rises counter-clockwise, so a knob offset of (0,-1) gives 90, flipped to 270.
    /// </summary>
    public static float angleJoyStick;
    /// <summary>
    /// Static copy of joyStickUi.control set in Awake; with several instances the last Awake to run
    /// wins.
    /// </summary>
    public static GameObject control;

    //Radius
    public float radiusJoyTick = 2f;
    /// <summary>
    /// Both radii are compared with squared distances, so they act as squared world radii. With 2
    /// and 3, the knob moves freely within about 1.41 units, touches out to about 1.73 units pin it
    /// to that edge, and anything farther recentres it.
    /// </summary>
    public float radiusControl = 3f;
    /// <summary>
    /// Square root of radiusJoyTick, set in Awake: the real distance the knob is clamped to.
    /// </summary>
    private float sqrtRadius;

    //event AXIS

    public event JoyStickAxis NoneAsix;
    /// <summary>
    /// Raised only by EightAsix, in its vertical bands from 80 to 100 and from 260 to 280 degrees.
    /// </summary>
    public event JoyStickAxis NoneAsixHorizontal;
    public event JoyStickAxis HorizontalLeft;
    public event JoyStickAxis HorizontalRight;

    /// <summary>
    /// four axis 
    /// </summary>
    public event JoyStickAxis LeftAsix;
    /// <summary>
    /// Covers angles of 337.5 and above or below 22.5, the sector that wraps around zero.
    /// </summary>
    public event JoyStickAxis RightAxix;
    public event JoyStickAxis UpAsix;
    public event JoyStickAxis DownAsix;

    /// <summary>
    /// eight axis 
    /// </summary>
    public event JoyStickAxis LeftUpAsix;
    public event JoyStickAxis LeftDownAsix;
    public event JoyStickAxis RightUpAsix;
    public event JoyStickAxis RightDownAsix;

    /// <summary>
    /// World position of the knob at the end of the previous frame, written in LateUpdate and
    /// compared in Update to spot the frame the knob returns to centre.
    /// </summary>
    private Vector3 currentControl;

    /// <summary>
    /// Upper edges of the eight 45-degree sectors, filled in Awake; static, so every instance
    /// shares and rewrites the same array.
    /// </summary>
    private static float[] listAngle = new float[maxIndext];
    const int maxIndext = 8;

    void Awake()
    {
        control = joyStickUi.control;
        for (int i = 0; i < maxIndext; ++i)
        {
            // Gives 22.5, 67.5, 112.5 and so on up to 337.5, so each sector is centred on a
            // compass direction, for example Up spanning 67.5 to 112.5 around 90.
            listAngle[i] = i * 45f + 22.5f;
        }
        sqrtRadius = Mathf.Sqrt(radiusJoyTick);
        funsionAsix = new FunsionAsix[]
        {
            Horizontal,
            Vertical,
            FourAsix,
            EightAsix
        };
        // Horizontal is 0, Vertical 1, FourAsix 2 and EightAsix 3, matching the array above.
        funsionAs = funsionAsix[(int)joyTickAsix];
    }

    void Update()
    {
        // Every touch is handled in turn within one frame, so with several fingers down the last
        // one processed decides where the knob ends up.
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (joyStickType == TypeJoyStick.FixPositionLeft)
            {
                FixPositionLeft(touch);
            }
            else if (joyStickType == TypeJoyStick.FixPositionRight)
            {
                FixPositionRight(touch);
            }
            else if (joyStickType == TypeJoyStick.Touch)
            {
                TouchAsix(touch);
            }
            else if (joyStickType == TypeJoyStick.TouchLeft)
            {
                TouchLeft(touch);
            }
            else if (joyStickType == TypeJoyStick.TouchRight)
            {
                TouchRight(touch);
            }
        }

        if (joyStickUi.control.transform.localPosition != Vector3.zero)
        {
            // Vector3.Angle is unsigned (0 to 180), so the next line mirrors offsets below the
            // base into 180 to 360.
            angleJoyStick = Vector3.Angle(transform.right, joyStickUi.control.transform.localPosition);
            if (joyStickUi.control.transform.localPosition.y < 0) angleJoyStick = 360 - angleJoyStick;
            // Runs every frame while the knob is off centre, so subscribers get repeated calls
            // rather than one call per change of direction.
            funsionAs();
        }
        else
        {
            // True only on the frame the knob's world position changes while its local offset is
            // zero, such as a recentre by a touch handler or the whole base jumping in TouchAsix,
            // so NoneAsix fires once rather than every idle frame.
            if (currentControl != joyStickUi.control.transform.position)
            {
                NoneAsix?.Invoke();
                joyStickUi.control.transform.localPosition = Vector3.zero;
            }
        }
    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update, so the stored position is the knob's final position
        // for this frame.
        if (currentControl != joyStickUi.control.transform.position)
            currentControl = joyStickUi.control.transform.position;
    }

    /// <summary>
    /// Check for point in Editor
    /// </summary>
    void FixPositionTest()
    {
        Vector3 touch = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z));
        touch = new Vector3(touch.x, touch.y, transform.position.z);

        // Three zones: inside the inner squared radius the knob follows the pointer, between the
        // two radii it is pinned to the inner edge, and beyond them it recentres.
        if (Vector2.SqrMagnitude(touch - transform.position) < radiusJoyTick)
        {
            joyStickUi.control.transform.position = touch;
        }
        else if (Vector2.SqrMagnitude(touch - transform.position) < radiusControl)
        {
            // Pins the knob at distance sqrtRadius along the pointer direction. With radiusJoyTick
            // 2 and a pointer 1.6 units away (squared 2.56), the knob sits about 1.41 units out.
            joyStickUi.control.transform.position = (touch - transform.position).normalized * sqrtRadius + transform.position;
        }
        else
        {
            joyStickUi.control.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Fix at left 
    /// </summary>
    /// <param name="touch"></param>
    void FixPositionLeft(Touch touch)
    {
        // Screen.width / 2 is integer division; touches on the right half are skipped entirely,
        // leaving the knob wherever it last was.
        if (touch.position.x < Screen.width / 2)
        {
            Vector3 touchPostion = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, transform.position.z));
            touchPostion = new Vector3(touchPostion.x, touchPostion.y, transform.position.z);
            if (Vector2.SqrMagnitude(touchPostion - transform.position) < radiusJoyTick)
            {
                joyStickUi.control.transform.position = touchPostion;

                // An ending touch recentres the knob, but only after it was placed this frame; an
                // ending touch beyond the outer ring is caught by the else branch below.
                if (touch.phase == TouchPhase.Ended)
                {
                    joyStickUi.control.transform.localPosition = Vector3.zero;
                }
            }
            else if (Vector2.SqrMagnitude(touchPostion - transform.position) < radiusControl)
            {
                joyStickUi.control.transform.position = (touchPostion - transform.position).normalized * sqrtRadius + transform.position;

                if (touch.phase == TouchPhase.Ended)
                {
                    joyStickUi.control.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                joyStickUi.control.transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Fix at right 
    /// </summary>
    /// <param name="touch"></param>
    void FixPositionRight(Touch touch)
    {
        // Mirror of FixPositionLeft: only touches on the right half of the screen are handled.
        if (touch.position.x > Screen.width / 2)
        {
            Vector3 touchPostion = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, transform.position.z));
            touchPostion = new Vector3(touchPostion.x, touchPostion.y, transform.position.z);
            if (Vector2.SqrMagnitude(touchPostion - transform.position) < radiusJoyTick)
            {
                joyStickUi.control.transform.position = touchPostion;

                if (touch.phase == TouchPhase.Ended)
                {
                    joyStickUi.control.transform.localPosition = Vector3.zero;
                }
            }
            else if (Vector2.SqrMagnitude(touchPostion - transform.position) < radiusControl)
            {
                joyStickUi.control.transform.position = (touchPostion - transform.position).normalized * sqrtRadius + transform.position;

                if (touch.phase == TouchPhase.Ended)
                {
                    joyStickUi.control.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                joyStickUi.control.transform.localPosition = Vector3.zero;
            }
        }
    }

    void TouchAsix(Touch touch)
    {
        // Floating stick: on Began the whole base jumps to the touch, and the knob moves only from
        // the first Moved phase, so Stationary frames leave it in place.
        if (touch.phase == TouchPhase.Began)
        {
            Vector3 touchPostion = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, transform.position.z));
            transform.position = new Vector3(touchPostion.x, touchPostion.y, transform.position.z);
        }

        if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended)
        {
            Vector3 touchPostion = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, transform.position.z));
            touchPostion = new Vector3(touchPostion.x, touchPostion.y, transform.position.z);

            if (Vector2.SqrMagnitude(touchPostion - transform.position) < radiusJoyTick)
            {
                joyStickUi.control.transform.position = touchPostion;

                if (touch.phase == TouchPhase.Ended)
                {
                    joyStickUi.control.transform.localPosition = Vector3.zero;
                }
            }
            else if (Vector2.SqrMagnitude(touchPostion - transform.position) < radiusControl)
            {
                joyStickUi.control.transform.position = (touchPostion - transform.position).normalized * sqrtRadius + transform.position;

                if (touch.phase == TouchPhase.Ended)
                {
                    joyStickUi.control.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                joyStickUi.control.transform.localPosition = Vector3.zero;
            }
        }
    }

    void TouchLeft(Touch touch)
    {
        // The base only jumps for touches that begin on the left half, but the Moved and Ended
        // phases below are handled for touches anywhere on screen.
        if (touch.phase == TouchPhase.Began && touch.position.x < Screen.width / 2)
        {
            Vector3 touchPostion = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, transform.position.z));
            transform.position = new Vector3(touchPostion.x, touchPostion.y, transform.position.z);
        }

        if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended)
        {
            Vector3 touchPostion = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, transform.position.z));
            touchPostion = new Vector3(touchPostion.x, touchPostion.y, transform.position.z);

            if (Vector2.SqrMagnitude(touchPostion - transform.position) < radiusJoyTick)
            {
                joyStickUi.control.transform.position = touchPostion;

                if (touch.phase == TouchPhase.Ended)
                {
                    joyStickUi.control.transform.localPosition = Vector3.zero;
                }
            }
            else if (Vector2.SqrMagnitude(touchPostion - transform.position) < radiusControl)
            {
                joyStickUi.control.transform.position = (touchPostion - transform.position).normalized * sqrtRadius + transform.position;

                if (touch.phase == TouchPhase.Ended)
                {
                    joyStickUi.control.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                joyStickUi.control.transform.localPosition = Vector3.zero;
            }
        }
    }

    void TouchRight(Touch touch)
    {
        // Mirror of TouchLeft: the base only jumps for touches that begin on the right half.
        if (touch.phase == TouchPhase.Began && touch.position.x > Screen.width / 2)
        {
            Vector3 touchPostion = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, transform.position.z));
            transform.position = new Vector3(touchPostion.x, touchPostion.y, transform.position.z);
        }

        if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended)
        {
            Vector3 touchPostion = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, transform.position.z));
            touchPostion = new Vector3(touchPostion.x, touchPostion.y, transform.position.z);

            if (Vector2.SqrMagnitude(touchPostion - transform.position) < radiusJoyTick)
            {
                joyStickUi.control.transform.position = touchPostion;

                if (touch.phase == TouchPhase.Ended)
                {
                    joyStickUi.control.transform.localPosition = Vector3.zero;
                }
            }
            else if (Vector2.SqrMagnitude(touchPostion - transform.position) < radiusControl)
            {
                joyStickUi.control.transform.position = (touchPostion - transform.position).normalized * sqrtRadius + transform.position;

                if (touch.phase == TouchPhase.Ended)
                {
                    joyStickUi.control.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                joyStickUi.control.transform.localPosition = Vector3.zero;
            }
        }
    }

    #region Type asix funtion


    static void Horizontal()
    {
    }

    static void Vertical()
    {
        
    }

    /// <summary>
    /// Splits left and right at 90 and 270 with no dead zone, then raises one of eight sector
    /// events. For example, 100 degrees raises HorizontalLeft and UpAsix. These events are invoked
    /// without a null check, so each needs a subscriber before the knob leaves centre.
    /// </summary>
    void FourAsix()
    {
        if (angleJoyStick >= 90f && angleJoyStick < 270f)
        {
            HorizontalLeft();
        }
        else
        {
            HorizontalRight();
        }

        // The first matching sector wins; anything not caught by the seven ranges (337.5 and
        // above, or below 22.5) falls through to RightAxix.
        if (angleJoyStick >= listAngle[0] && angleJoyStick < listAngle[1])
        {
            RightUpAsix();
        }
        else if (angleJoyStick >= listAngle[1] && angleJoyStick < listAngle[2])
        {
            UpAsix();
        }
        else if (angleJoyStick >= listAngle[2] && angleJoyStick < listAngle[3])
        {
            LeftUpAsix();
        }
        else if (angleJoyStick >= listAngle[3] && angleJoyStick < listAngle[4])
        {
            LeftAsix();
        }
        else if (angleJoyStick >= listAngle[4] && angleJoyStick < listAngle[5])
        {
            LeftDownAsix();
        }
        else if (angleJoyStick >= listAngle[5] && angleJoyStick < listAngle[6])
        {
            DownAsix();
        }
        else if (angleJoyStick >= listAngle[6] && angleJoyStick < listAngle[7])
        {
            RightDownAsix();
        }
        else
        {
            RightAxix();
        }
    }

    /// <summary>
    /// Like FourAsix but with a 20-degree dead zone around straight up and straight down. At 90
    /// degrees it raises NoneAsixHorizontal and UpAsix, while 101 raises HorizontalLeft and UpAsix.
    /// </summary>
    void EightAsix()
    {
        if (angleJoyStick > 100f && angleJoyStick < 260f)
        {
            HorizontalLeft();
        }
        else if (angleJoyStick < 80f || angleJoyStick > 280f)
        {
            HorizontalRight();
        }
        else
        {
            NoneAsixHorizontal();
        }

        // Same eight-sector chain as FourAsix, using the boundaries in listAngle.
        if (angleJoyStick >= listAngle[0] && angleJoyStick < listAngle[1])
        {
            RightUpAsix();
        }
        else if (angleJoyStick >= listAngle[1] && angleJoyStick < listAngle[2])
        {
            UpAsix();
        }
        else if (angleJoyStick >= listAngle[2] && angleJoyStick < listAngle[3])
        {
            LeftUpAsix();
        }
        else if (angleJoyStick >= listAngle[3] && angleJoyStick < listAngle[4])
        {
            LeftAsix();
        }
        else if (angleJoyStick >= listAngle[4] && angleJoyStick < listAngle[5])
        {
            LeftDownAsix();
        }
        else if (angleJoyStick >= listAngle[5] && angleJoyStick < listAngle[6])
        {
            DownAsix();
        }
        else if (angleJoyStick >= listAngle[6] && angleJoyStick < listAngle[7])
        {
            RightDownAsix();
        }
        else
        {
            RightAxix();
        }
    }

    #endregion


    /// <summary>
    /// Draws the real radii, the square roots of the squared values. sqrtRadius is only set in
    /// Awake, so outside play mode the inner circle has zero radius.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, sqrtRadius);
        Gizmos.DrawWireSphere(transform.position, Mathf.Sqrt(radiusControl));
    }
}
