/*
 * Awake finds the UIManager and subscribes handlers to the joystick's direction events and to each
 * control button by its type; OnDestroy removes the same handlers. Move, aim, jump, drop and
 * grenade handlers do nothing while canControl is false, and they drive CharacterPhysicsController
 * forces, Animator parameters and sounds. Health damage plays the hit trigger, and death runs
 * StopControll, the dead trigger and a weapon reset, then deactivates the object after timeDead.
 * OnEnable restores control and OnDisable clears protection and the move sound. Update copies the
 * physics Jump state into JumpBool and plays a landing sound when it ends.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// On the player's root. Joins the joystick and the on-screen buttons to movement, shooting and
/// grenades, and health to the hit and death animations. Input is ignored while CanControl is
/// false.
/// </summary>
[RequireComponent(typeof(CharacterPhysicsController), typeof(CharacterWeaponController), typeof(HealthController))]
public class CharacterController : MonoBehaviour
{
    /// <summary>
    /// Move passes direction times speed as the horizontal force, e.g. left gives -1 * 6 = -6.
    /// </summary>
    public float speed = 6f;
    public float timeProtected = 3f;
    /// <summary>
    /// Length of the death clip; the player is deactivated when it ends.
    /// </summary>
    public float timeDead = 1.5f;

    private CharacterPhysicsController physics;
    private CharacterWeaponController weaponController;
    private HealthController health;
    private Animator anim;
    /// <summary>
    /// Set true by OnEnable and ActiveControl, false by StopControll, which Dead also calls.
    /// </summary>
    private bool canControl;
    /// <summary>
    /// Last frame's air state, reset in OnEnable so a re-enabled player doesn't play a landing
    /// sound left over from before.
    /// </summary>
    private bool wasOnAir;
    /// <summary>
    /// Kept so a new ActiveProtected can stop the running one. Otherwise the older coroutine would
    /// end the new protection early: protecting at 0s and again at 2s with 3s lasts until 5s, not
    /// 3s.
    /// </summary>
    private IEnumerator coroutineProtected;
    private JoyStickManager joyStick;
    private ButtonHandleEvent[] buttons;

    public bool CanControl
    {
        get { return canControl; }
    }

    void Awake()
    {
        physics = GetComponent<CharacterPhysicsController>();
        weaponController = GetComponent<CharacterWeaponController>();
        health = GetComponent<HealthController>();
        anim = GetComponent<Animator>();
        health.OnStateDamage += GetHit;
        health.OnStateDead += Dead;

        // The joystick and the buttons live in the UI, which may be hidden when the player is made.
        UIManager uiManager = FindObjectOfType<UIManager>();
        joyStick = uiManager.joystickManager;
        joyStick.HorizontalLeft += MoveLeft;
        joyStick.HorizontalRight += MoveRight;
        joyStick.NoneAsixHorizontal += StopMove;
        joyStick.NoneAsix += StopMove;
        joyStick.RightAxix += AimForward;
        joyStick.LeftAsix += AimForward;
        joyStick.RightUpAsix += AimUpForward;
        joyStick.LeftUpAsix += AimUpForward;
        joyStick.UpAsix += AimUp;
        joyStick.RightDownAsix += AimDownForward;
        joyStick.LeftDownAsix += AimDownForward;
        joyStick.DownAsix += DownPlatform;

        // The true argument includes inactive children, so buttons in a hidden UI are found too.
        buttons = uiManager.UIControl.GetComponentsInChildren<ButtonHandleEvent>(true);
        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons of any other type get no handler.
            switch (buttons[i].typeHanle)
            {
                case HandleButon.Jump:
                    buttons[i].OnHandleEventEnter += Jump;
                    break;
                case HandleButon.Shot:
                    buttons[i].OnHandleEventEnter += ShotPress;
                    buttons[i].OnHandleEventExit += ShotRelease;
                    break;
                case HandleButon.Grenade:
                    buttons[i].OnHandleEventClick += ThrowGrenade;
                    break;
            }
        }
    }

    /// <summary>
    /// Takes the handlers off the joystick and the buttons, which outlive a player that another
    /// character replaces.
    /// </summary>
    void OnDestroy()
    {
        joyStick.HorizontalLeft -= MoveLeft;
        joyStick.HorizontalRight -= MoveRight;
        joyStick.NoneAsixHorizontal -= StopMove;
        joyStick.NoneAsix -= StopMove;
        joyStick.RightAxix -= AimForward;
        joyStick.LeftAsix -= AimForward;
        joyStick.RightUpAsix -= AimUpForward;
        joyStick.LeftUpAsix -= AimUpForward;
        joyStick.UpAsix -= AimUp;
        joyStick.RightDownAsix -= AimDownForward;
        joyStick.LeftDownAsix -= AimDownForward;
        joyStick.DownAsix -= DownPlatform;
        // Removing a handler that was never added does nothing, so every button can drop all four
        // without checking its type.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].OnHandleEventEnter -= Jump;
            buttons[i].OnHandleEventEnter -= ShotPress;
            buttons[i].OnHandleEventExit -= ShotRelease;
            buttons[i].OnHandleEventClick -= ThrowGrenade;
        }
    }

    void OnEnable()
    {
        canControl = true;
        wasOnAir = false;
    }

    void OnDisable()
    {
        // A protection cut short by the deactivation is lifted here.
        health.isProtected = false;
        anim.SetBool(HashIDs.Instance.ShieldActiveBool, false);
        AudioManager.Instance.StopSoundMovePlayer();
    }

    void Update()
    {
        bool onAir = physics.state == CharacterPhysicsController.StateControl.Jump;
        anim.SetBool(HashIDs.Instance.JumpBool, onAir);
        // Fires once, on the frame the physics state leaves Jump.
        if (wasOnAir && !onAir)
        {
            AudioManager.Instance.SoundJumpHitGroundPlayer();
        }
        wasOnAir = onAir;
    }

    public void StopControll()
    {
        canControl = false;
        // Zeroing the force and the shot flag keeps a held joystick or fire button from moving or
        // firing the player after control is lost.
        StopMove();
        anim.SetBool(HashIDs.Instance.ShotBool, false);
    }

    public void ActiveControl()
    {
        canControl = true;
    }

    public void ActiveProtected()
    {
        if (coroutineProtected != null) StopCoroutine(coroutineProtected);
        coroutineProtected = Protected();
        StartCoroutine(coroutineProtected);
    }

    IEnumerator Protected()
    {
        health.isProtected = true;
        anim.SetBool(HashIDs.Instance.ShieldActiveBool, true);
        yield return new WaitForSeconds(timeProtected);
        health.isProtected = false;
        anim.SetBool(HashIDs.Instance.ShieldActiveBool, false);
    }

    #region Move
    void MoveLeft()
    {
        Move(-1f);
    }

    void MoveRight()
    {
        Move(1f);
    }

    /// <summary>
    /// Faces the way it runs by turning the root around y, so bullets and effects follow.
    /// </summary>
    void Move(float direction)
    {
        if (!canControl) return;
        physics.SetHorizontalForce(direction * speed);
        // A positive direction faces rotation 0, anything else 180; Move only receives -1 or 1.
        transform.rotation = Quaternion.Euler(new Vector3(0f, direction > 0 ? 0f : 180f, 0f));
        anim.SetBool(HashIDs.Instance.RunBool, true);
        AudioManager.Instance.SoundMovePlayer();
    }

    /// <summary>
    /// Not gated on canControl, so releasing the joystick always stops the player.
    /// </summary>
    void StopMove()
    {
        physics.SetHorizontalForce(0f);
        anim.SetBool(HashIDs.Instance.RunBool, false);
        AudioManager.Instance.StopSoundMovePlayer();
    }

    void AimForward()
    {
        Aim(0);
    }

    void AimUpForward()
    {
        Aim(1);
    }

    void AimUp()
    {
        Aim(2);
    }

    void AimDownForward()
    {
        Aim(-1);
    }

    /// <summary>
    /// Directions written to IntegerDirectShot: 0 forward, 1 up-forward, 2 up, -1 down-forward.
    /// </summary>
    void Aim(int direct)
    {
        if (canControl) anim.SetInteger(HashIDs.Instance.IntegerDirectShot, direct);
    }

    /// <summary>
    /// Down drops through a platform; on anything else it only aims down.
    /// </summary>
    void DownPlatform()
    {
        Aim(-1);
        // Dropping needs both control and the IsPlatform state; the aim above is set either way.
        if (canControl && physics.state == CharacterPhysicsController.StateControl.IsPlatform)
        {
            physics.Down();
        }
    }

    void Jump()
    {
        if (canControl) physics.Jump();
    }
    #endregion

    #region Attack
    /// <summary>
    /// The shot animation's event calls CharacterWeaponController.AttackMainWeapon while IsShot
    /// holds.
    /// </summary>
    void ShotPress()
    {
        if (canControl) anim.SetBool(HashIDs.Instance.ShotBool, true);
    }

    /// <summary>
    /// Not gated on canControl, so a release after control is lost still clears ShotBool and calls
    /// AttackMainWeaponReset.
    /// </summary>
    void ShotRelease()
    {
        anim.SetBool(HashIDs.Instance.ShotBool, false);
        weaponController.AttackMainWeaponReset();
    }

    void ThrowGrenade()
    {
        if (canControl) weaponController.ThrowGrenade();
    }
    #endregion

    #region Health
    void GetHit()
    {
        anim.SetTrigger(HashIDs.Instance.GetHitTrigger);
    }

    void Dead()
    {
        StopControll();
        anim.SetTrigger(HashIDs.Instance.DeadTrigger);
        weaponController.CallResetWeapon();
        StartCoroutine(DeadEnd());
    }

    IEnumerator DeadEnd()
    {
        yield return new WaitForSeconds(timeDead);
        // Deactivation runs OnDisable, which lifts protection, hides the shield and stops the move
        // sound; the next enable restores control through OnEnable.
        gameObject.SetActive(false);
    }
    #endregion
}
