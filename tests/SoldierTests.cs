/*
 * Plays a mission through the player's controls: joystick input and its events, running, jumping
 * and dropping through platforms, gunfire, weapon pickups, grenades, health and coin pickups.
 * Input comes from GameScene helpers: HoldJoystick keeps a touch until it is replaced or cleared
 * with null, buttons get pointer calls, and time moves in single Frame steps or scene.Run spans.
 * Pickups and targets are spawned through SmartPool. Results are read from live components found
 * with FindObjectsOfType, and positions are compared with a 0.01 tolerance. Every test ends by
 * requiring Host.Errors to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SoldierTests
{
    const float Frame = Boot.Frame;

    /// <summary>
    /// FindObjectsOfType returns only active objects, so despawned bullets and fx drop out of these
    /// arrays.
    /// </summary>
    static T[] Live<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>();
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // A distance under 0.01 counts as equal. On failure, the message shows both vectors.
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", was " + actual);
    }

    /// <summary>
    /// One of the pickups that a box drops.
    /// </summary>
    static GameObject Item(string name)
    {
        // Looks the prefab up in the Box obstacle's SpawnRandom list by prefab name. Single throws
        // unless exactly one entry matches.
        return Object.FindObjectOfType<ResouresManager>().GetObstacle("Box").GetComponent<SpawnRandom>().randomObjects.Single(o => o.prefab.name == name).prefab;
    }

    static GameObject Drop(GameObject prefab, Vector3 at)
    {
        // Spawns through the pool, so a released object can be handed out again, as the coin test
        // checks.
        return SmartPool.Spawn(prefab, at, Quaternion.identity);
    }

    static void Release(GameScene scene)
    {
        // An Ended touch held for one frame lifts the finger, and null then holds no touch at all.
        scene.HoldJoystick(new Vector2(0f, 0f), TouchPhase.Ended);
        scene.Step(Frame);
        scene.HoldJoystick(null);
    }

    static void TurnLeft(GameScene scene)
    {
        // One frame of full left turns the player. The stick is then released, so the player
        // stands still facing left.
        scene.HoldJoystick(new Vector2(-1f, 0f));
        scene.Step(Frame);
        Release(scene);
    }

    static List<string> Record(JoyStickManager stick)
    {
        List<string> seen = new List<string>();
        // Subscribes to every public event on JoyStickManager with a handler that appends the
        // event's name, so the list records which events fired and in what order. Every event must
        // use the JoyStickAxis delegate, or AddEventHandler throws.
        foreach (EventInfo e in typeof(JoyStickManager).GetEvents())
            e.AddEventHandler(stick, new JoyStickManager.JoyStickAxis(() => seen.Add(e.Name)));
        return seen;
    }

    [Fact]
    public void JoystickTouchesSetTheKnobAndRaiseTheirSectors()
    {
        GameScene scene = Boot.StartMission();
        JoyStickManager stick = scene.joystick;
        Transform knob = stick.joyStickUi.control.transform;
        // A FourAsix copy beside the scene's EightAsix stick gets the same touches.
        stick.joyTickAsix = JoyStickManager.TypeAsix.FourAsix;
        // The copy is instantiated after the field is set, so it carries that value.
        JoyStickManager four = Object.Instantiate(stick);
        four.transform.SetParent(stick.transform.parent, false);
        four.transform.localPosition = stick.transform.localPosition;
        List<string> eight = Record(stick), fours = Record(four);
        scene.Step(Frame);
        // Events raised in the frame before the first touch are dropped.
        fours.Clear();

        // Knob travel is clamped to sqrt(2), about 1.414. A touch at 1.6 puts the knob on that
        // rim, while a touch at 2 counts as no input: the knob is centred and NoneAsix is raised.
        float rim = Mathf.Sqrt(2f);
        var touches = new (float x, float y, float knobX, float knobY, string eight, string four)[]
        {
            (1f, 0f, 1f, 0f, "HorizontalRight RightAxix", "HorizontalRight RightAxix"),
            (-0.1f, 1f, -0.1f, 1f, "NoneAsixHorizontal UpAsix", "HorizontalLeft UpAsix"),
            (-0.7f, -0.7f, -0.7f, -0.7f, "HorizontalLeft LeftDownAsix", "HorizontalLeft LeftDownAsix"),
            (0f, -1f, 0f, -1f, "NoneAsixHorizontal DownAsix", "HorizontalRight DownAsix"),
            (1.6f, 0f, rim, 0f, "HorizontalRight RightAxix", "HorizontalRight RightAxix"),
            (2f, 0f, 0f, 0f, "NoneAsix", "NoneAsix"),
        };
        // Each row holds one touch for one frame, then compares the knob position and the
        // space-joined event names of both sticks. A touch at -0.1 up reads as NoneAsixHorizontal
        // on the first stick and HorizontalLeft on the copy.
        foreach (var t in touches)
        {
            scene.HoldJoystick(new Vector2(t.x, t.y));
            scene.Step(Frame);
            Near(new Vector3(t.knobX, t.knobY, 0f), knob.localPosition);
            Assert.Equal(t.eight, string.Join(" ", eight));
            Assert.Equal(t.four, string.Join(" ", fours));
            eight.Clear();
            fours.Clear();
        }
        // Lifting the finger recentres the knob and raises NoneAsix once.
        scene.HoldJoystick(new Vector2(0.5f, 0.5f));
        scene.Step(Frame);
        eight.Clear();
        Release(scene);
        scene.Step(Frame);
        Near(Vector3.zero, knob.localPosition);
        // The knob is back at zero, and only one NoneAsix came across the release and the frame
        // after it.
        Assert.Equal(new[] { "NoneAsix" }, eight);

        // Fixed on the right, the stick takes no touch from the left half.
        stick.joyStickType = JoyStickManager.TypeJoyStick.FixPositionRight;
        scene.HoldJoystick(new Vector2(1f, 0f));
        scene.Step(Frame);
        Near(Vector3.zero, knob.localPosition);
        // A touch stick moves its base where the finger lands; the knob follows from there.
        stick.joyStickType = JoyStickManager.TypeJoyStick.Touch;
        Vector3 start = stick.transform.position;
        // A Began touch at (3, 1) moves the base by that offset. The next touch at 0.5 is then
        // measured from the new base.
        scene.HoldJoystick(new Vector2(3f, 1f), TouchPhase.Began);
        scene.Step(Frame);
        Near(start + new Vector3(3f, 1f, 0f), stick.transform.position);
        scene.HoldJoystick(new Vector2(0.5f, 0f));
        scene.Step(Frame);
        Near(new Vector3(0.5f, 0f, 0f), knob.localPosition);
        // TouchRight ignores a first touch on the left half.
        stick.joyStickType = JoyStickManager.TypeJoyStick.TouchRight;
        start = stick.transform.position;
        scene.HoldJoystick(new Vector2(-1f, 0f), TouchPhase.Began);
        scene.Step(Frame);
        Near(start, stick.transform.position);
        // Each touch stick recentres its knob where the finger lifts, and its events stop.
        foreach (var type in new[] { JoyStickManager.TypeJoyStick.Touch, JoyStickManager.TypeJoyStick.TouchLeft, JoyStickManager.TypeJoyStick.TouchRight })
        {
            // In each pass the knob follows a 0.5 touch, the finger lifts with Ended, and input is
            // cleared. One more frame must then leave the knob centred with no events at all.
            stick.joyStickType = type;
            scene.HoldJoystick(new Vector2(0.5f, 0f));
            scene.Step(Frame);
            Near(new Vector3(0.5f, 0f, 0f), knob.localPosition);
            scene.HoldJoystick(new Vector2(0.5f, 0f), TouchPhase.Ended);
            scene.Step(Frame);
            scene.HoldJoystick(null);
            eight.Clear();
            scene.Step(Frame);
            Near(Vector3.zero, knob.localPosition);
            Assert.Empty(eight);
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void JoystickRunsThePlayerWhoJumpsLandsAndDropsThroughPlatforms()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        CharacterPhysicsController physics = player.GetComponent<CharacterPhysicsController>();
        Animator anim = player.GetComponent<Animator>();
        // After settling, the player stands on the ground at x -6.
        scene.Run(0.5f);
        Assert.Equal(CharacterPhysicsController.StateControl.IsGround, physics.state);
        Near(new Vector3(-6f, 0f, 0f), player.position);

        scene.HoldJoystick(new Vector2(1f, 0f));
        scene.Run(0.5f);
        // Half a second of full right covers 3 units, which is 6 per second. The player faces
        // right at y rotation 0, with the run flag and the move audio on.
        Near(new Vector3(-3f, 0f, 0f), player.position);
        Assert.Equal(0f, player.eulerAngles.y);
        Assert.True(anim.GetBool(HashIDs.Instance.RunBool));
        Assert.True(scene.audio.moveAudio.isPlaying);
        // Under the mission's platform, left it turns around; released it stops.
        Assert.True(Boot.RunUntil(() => player.position.x >= 6f, 3f));
        scene.HoldJoystick(new Vector2(-1f, 0f));
        scene.Step(Frame);
        Assert.Equal(180f, player.eulerAngles.y);
        Release(scene);
        // Once released, x holds still over 0.3 s, and the run flag and move audio stop.
        float x = player.position.x;
        scene.Run(0.3f);
        Assert.Equal(x, player.position.x);
        Assert.False(anim.GetBool(HashIDs.Instance.RunBool));
        Assert.False(scene.audio.moveAudio.isPlaying);

        // A jump up through the thin platform lands on it; a press in the air does nothing.
        scene.jumpButton.OnPointerEnter(null);
        scene.Run(0.2f);
        Assert.True(anim.GetBool(HashIDs.Instance.JumpBool));
        float rising = physics.Velocity.y;
        // A second press while rising leaves the vertical velocity unchanged.
        scene.jumpButton.OnPointerEnter(null);
        Assert.Equal(rising, physics.Velocity.y);
        Assert.True(Boot.RunUntil(() => physics.state == CharacterPhysicsController.StateControl.IsPlatform, 2f));
        scene.Step(Frame);
        // After landing, the player stands at y 2.5 on the platform with the jump flag cleared.
        Assert.Equal(2.5f, player.position.y, 3);
        Assert.False(anim.GetBool(HashIDs.Instance.JumpBool));
        // Down drops through it to the ground.
        scene.HoldJoystick(new Vector2(0f, -1f));
        scene.Step(Frame);
        Release(scene);
        // A one-frame Down and a second of falling put the player back on the ground at y 0.
        scene.Run(1f);
        Assert.Equal(CharacterPhysicsController.StateControl.IsGround, physics.state);
        Assert.Equal(0f, player.position.y, 3);
        // A second Down within the drop still gives the platforms back once it ends.
        int platforms = physics.PlatformMaskDown.value;
        physics.Down();
        scene.Run(0.1f);
        physics.Down();
        scene.Run(0.5f);
        Assert.Equal(platforms, physics.PlatformMaskDown.value);

        // The camera's left wall stops the run at the view's edge.
        scene.HoldJoystick(new Vector2(-1f, 0f));
        scene.Run(3f);
        // The view's left edge is the camera's x minus half the view width, which is
        // orthographicSize times the aspect ratio. The player stops 0.5 inside that edge.
        float edge = scene.camera.transform.position.x - scene.camera.orthographicSize * Screen.width / Screen.height;
        Assert.Equal(edge + 0.5f, player.position.x, 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ShotButtonFiresTheGunWhoseBulletsHitOrExpire()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        Animator anim = player.GetComponent<Animator>();
        GunPlayer pistol = player.GetComponentInChildren<GunPlayer>();
        scene.Run(0.5f);
        List<float> shots = new List<float>();
        // Each AttackComplete records the time of a shot for the spacing check.
        pistol.AttackComplete += () => shots.Add(Time.time);
        // The mission's box at x 10, 1.5 wide, is the target.
        HealthController target = Object.FindObjectOfType<BoxItem>().GetComponent<HealthController>();

        scene.shotButton.OnPointerEnter(null);
        Assert.True(anim.GetBool(HashIDs.Instance.ShotBool));
        // One frame after the press there is exactly one bullet, at the spawn point's height,
        // along with the muzzle fx, a shell fx and the pistol clip.
        scene.Step(Frame);
        BulletGun bullet = Assert.Single(Live<BulletGun>());
        Assert.Equal(pistol.spawmPoint.position.y, bullet.transform.position.y, 3);
        Assert.True(pistol.fx_shot.isPlaying);
        Assert.Contains(Live<FX_AutoDeactive>(), fx => fx.name == "FxShell(Clone)");
        Assert.Equal("pistol", scene.audio.gunAudio.lastOneShot.name);
        // It flies right into the target: health down, hit fx, stopped at the hit point.
        Assert.True(Boot.RunUntil(() => target.CurrentHealth == 1, 1f));
        Assert.False(bullet.gameObject.activeSelf);
        // The bullet stopped at 9.25, the box's near face: 10 minus half of 1.5.
        Assert.Equal(9.25f, bullet.transform.position.x, 3);
        Assert.Contains(Live<FX_AutoDeactive>(), fx => fx.name == "FxHit(Clone)");
        // Held, it fires every colDowm; the pistol's ammo is unlimited.
        scene.Run(1f);
        scene.shotButton.OnPointerExit(null);
        Assert.False(anim.GetBool(HashIDs.Instance.ShotBool));
        // Five shots came in the press plus one second. Each gap between one shot and the next
        // lies between colDowm and colDowm plus 1.5 frames. Each shot took one bullet from
        // int.MaxValue, which the UI shows as ~.
        Assert.Equal(5, shots.Count);
        Assert.All(shots.Skip(1).Zip(shots, (b, a) => b - a), gap => Assert.InRange(gap, pistol.colDowm, pistol.colDowm + Frame * 1.5f));
        Assert.Equal(int.MaxValue - 5, pistol.CurrentNumberBullet);
        Assert.Equal("~", Object.FindObjectOfType<UIWeaponController>().amountBulletsMWText.text);

        // Facing left with nothing in the way, a bullet despawns after timeAlive.
        TurnLeft(scene);
        // This second lets earlier bullets run out, so Single finds only the new one.
        scene.Run(1f);
        scene.shotButton.OnPointerEnter(null);
        scene.Step(Frame);
        scene.shotButton.OnPointerExit(null);
        bullet = Assert.Single(Live<BulletGun>());
        // At 0.9 s the bullet is still flying and more than 20 units left of the player. By 1.1 s
        // it is gone.
        scene.Run(0.9f);
        Assert.True(bullet.gameObject.activeSelf);
        Assert.True(bullet.transform.position.x < player.position.x - 20f);
        scene.Run(0.2f);
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WeaponPickupSwitchesTheGunUntilItsAmmoOrTheLifeRunsOut()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        CharacterWeaponController weapons = player.GetComponent<CharacterWeaponController>();
        UIWeaponController ui = Object.FindObjectOfType<UIWeaponController>();
        scene.Run(0.5f);
        // Level 2 in PlayerPrefs goes with config index 1, whose ammo is set to 4 so that two
        // shots use it up: 4 - 3 = 1, then the last one.
        PlayerPrefs.SetInt("ShotGun", 2);
        player.Find(Weapon.ShotGun.ToString()).GetComponent<GunPlayer>().gunSetting.arrayGunConfigs[1].totalAmountBullet = 4;
        // Dropped on the player, the pickup is taken within one frame.
        GameObject item = Drop(Item("WeaponItem"), player.position);
        scene.Step(Frame);
        Assert.False(item.activeSelf);
        Assert.Equal(Weapon.ShotGun, weapons.GetCurrentMainWeapon);
        Assert.Equal("ShotGunLevel2", ui.gunMainWeaponImage.sprite.name);
        Assert.Equal("4", ui.amountBulletsMWText.text);
        Assert.True(weapons.fx_ChangeWeapon.activeSelf);
        Assert.True(scene.audio.switchWeaponAudio.isPlaying);
        // IntegerTypeWeapon is 2 for the shotgun.
        Assert.Equal(2, player.GetComponent<Animator>().GetInteger(HashIDs.Instance.IntegerTypeWeapon));
        scene.Run(0.3f);
        Assert.False(weapons.fx_ChangeWeapon.activeSelf);

        // Each shot spends three bullets, one per spawn point child, and the last bullet ends the
        // volley and brings the pistol back.
        scene.shotButton.OnPointerEnter(null);
        scene.Step(Frame);
        Assert.Equal(3, Live<BulletGun>().Length);
        Assert.Equal("1", ui.amountBulletsMWText.text);
        Assert.Equal("shotgun", scene.audio.gunAudio.lastOneShot.name);
        // The second shot fires only the last bullet, which makes four live bullets. Then the
        // pistol comes back with ~ ammo.
        Assert.True(Boot.RunUntil(() => weapons.GetCurrentMainWeapon == Weapon.Pistol, 1f));
        Assert.Equal(4, Live<BulletGun>().Length);
        Assert.Equal("~", ui.amountBulletsMWText.text);
        Assert.Equal("PistolLevel1", ui.gunMainWeaponImage.sprite.name);
        scene.shotButton.OnPointerExit(null);

        // A hand-type gun fires once per press.
        GunPlayer ak = player.Find(Weapon.AK.ToString()).GetComponent<GunPlayer>();
        // Setting the AK's config 0 to Hand makes it fire once per press: one second of holding
        // gives one shot, and a new press gives the second.
        ak.gunSetting.arrayGunConfigs[0].typeActive = TypeActiveShot.Hand;
        weapons.ChangeWeapon(Weapon.AK);
        Assert.True(weapons.fx_ChangeWeapon.activeSelf);
        int shots = 0;
        ak.AttackComplete += () => shots++;
        scene.shotButton.OnPointerEnter(null);
        scene.Run(1f);
        Assert.Equal(1, shots);
        scene.shotButton.OnPointerExit(null);
        scene.shotButton.OnPointerEnter(null);
        scene.Step(Frame);
        scene.shotButton.OnPointerExit(null);
        Assert.Equal(2, shots);
        // After the two shots the counter shows 28.
        Assert.Equal("28", ui.amountBulletsMWText.text);

        // Killed with the AK, the player comes back with the pistol.
        player.GetComponent<HealthController>().CurrentHealth -= 10;
        Assert.True(Boot.RunUntil(() => !player.gameObject.activeSelf, 3f));
        Assert.True(Boot.RunUntil(() => player.gameObject.activeSelf, 3f));
        Assert.Equal(Weapon.Pistol, weapons.GetCurrentMainWeapon);
        Assert.False(ak.gameObject.activeSelf);
        Assert.Equal("~", ui.amountBulletsMWText.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GrenadeButtonThrowsGrenadesThatExplodeOnTargets()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        Animator anim = player.GetComponent<Animator>();
        UIWeaponController ui = Object.FindObjectOfType<UIWeaponController>();
        scene.Run(0.5f);
        // The player starts with 3 grenades.
        Assert.Equal("3", ui.amountBulletsSWText.text);
        // A box ahead, made tougher than the grenade's damage.
        HealthController target = Drop(Object.FindObjectOfType<ResouresManager>().GetObstacle("Box"), new Vector3(0.5f, -0.25f, 0f)).GetComponent<HealthController>();
        // MaxHealth 5 and then ResetHealth let the box survive the blast: it is left at 2, so the
        // blast took 3.
        target.MaxHealth = 5;
        target.ResetHealth();

        // Thrown forward, it rises, falls back and explodes on the target with its damage.
        scene.grenadeButton.OnPointerClick(null);
        Assert.True(anim.GetTrigger(HashIDs.Instance.ThrowTrigger));
        scene.Step(Frame);
        BoomSkill grenade = Assert.Single(Live<BoomSkill>());
        Assert.Equal("2", ui.amountBulletsSWText.text);
        float start = grenade.transform.position.y, top = start;
        // Tracks the highest y until the grenade deactivates. It must rise more than 1 above its
        // start and end at least 0.2 below that top.
        Assert.True(Boot.RunUntil(() => { top = System.Math.Max(top, grenade.transform.position.y); return !grenade.gameObject.activeSelf; }, 3f));
        Assert.True(top > start + 1f && grenade.transform.position.y < top - 0.2f);
        // The explosion sits between x -0.5 and 0, just short of the box at 0.5.
        Assert.InRange(Assert.Single(Live<Explosion>()).transform.position.x, -0.5f, 0f);
        Assert.Equal("boom", scene.audio.boomExplosionAudio.lastOneShot.name);
        // The damage shows one frame after the explosion.
        scene.Step(Frame);
        Assert.Equal(2, target.CurrentHealth);

        // Thrown left, it lands on the ground, which only ends it.
        TurnLeft(scene);
        scene.Run(1f);
        Assert.Empty(Live<Explosion>());
        scene.grenadeButton.OnPointerClick(null);
        scene.Step(Frame);
        grenade = Assert.Single(Live<BoomSkill>());
        float x = grenade.transform.position.x;
        Assert.True(Boot.RunUntil(() => !grenade.gameObject.activeSelf, 3f));
        // The grenade ends more than 5 units left of where it was thrown, with no explosion.
        Assert.True(grenade.transform.position.x < x - 5f);
        Assert.Empty(Live<Explosion>());

        // The last one empties them: the button then throws nothing until a pickup refills them.
        scene.grenadeButton.OnPointerClick(null);
        scene.Step(Frame);
        // The third grenade leaves 0. After 1.5 s, a click neither sets the throw trigger nor
        // spawns a grenade.
        Assert.Equal("0", ui.amountBulletsSWText.text);
        scene.Run(1.5f);
        scene.grenadeButton.OnPointerClick(null);
        Assert.False(anim.GetTrigger(HashIDs.Instance.ThrowTrigger));
        scene.Step(Frame);
        Assert.Empty(Live<BoomSkill>());
        Drop(Item("GrenadeItem"), player.position);
        scene.Step(Frame);
        // The pickup brings the count back to 3, and the next throw takes it to 2.
        Assert.Equal("3", ui.amountBulletsSWText.text);
        scene.grenadeButton.OnPointerClick(null);
        scene.Step(Frame);
        Assert.Equal("2", ui.amountBulletsSWText.text);

        // One that only the ground ends flies on through the tough box it hits and ends on the
        // ground.
        scene.Run(1f);
        // A box with 1000 health is placed 6.5 left of the player, and the next grenade's
        // layerDeactive is set to the ground layer only.
        Transform box = Drop(Object.FindObjectOfType<ResouresManager>().GetObstacle("Box"), new Vector3(player.position.x - 6.5f, -0.25f, 0f)).transform;
        box.GetComponent<HealthController>().MaxHealth = 1000;
        box.GetComponent<HealthController>().ResetHealth();
        scene.grenadeButton.OnPointerClick(null);
        scene.Step(Frame);
        grenade = Assert.Single(Live<BoomSkill>());
        grenade.layerDeactive = 1 << GameScene.LayerGround;
        Assert.True(Boot.RunUntil(() => !grenade.gameObject.activeSelf, 3f));
        // The grenade ending past the box shows it flew through it, and an explosion is live at
        // the end.
        Assert.True(grenade.transform.position.x < box.position.x);
        Assert.NotEmpty(Live<Explosion>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PlayerHealthTakesHitsHealsAndDiesOnce()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        HealthController health = player.GetComponent<HealthController>();
        Animator anim = player.GetComponent<Animator>();
        Transform bar = scene.ui.uiHealthController.transform;
        scene.Run(0.5f);
        int damaged = 0, dead = 0, posted = 0;
        health.OnStateDamage += () => damaged++;
        health.OnStateDead += () => dead++;
        GameScene.Listen(EVENT_TYPE.PLAYER_DEAD, () => posted++);
        // The enemy bullet is the skill object of the Rifleman prefab, found including inactive
        // children.
        GameObject enemyBullet = ((GameObject)Resources.Load("Prefabs/Enemys/Rifleman")).GetComponentInChildren<SkillController>(true).skill.gameObject;

        // An enemy bullet hits: GetHit, and the bar moves to 9/10.
        SmartPool.Spawn(enemyBullet, player.position + new Vector3(3f, 0.3f, 0f), Quaternion.Euler(new Vector3(0f, 180f, 0f)));
        Assert.True(Boot.RunUntil(() => health.CurrentHealth == 9, 1f));
        Assert.True(anim.GetTrigger(HashIDs.Instance.GetHitTrigger));
        scene.Run(0.3f);
        // The bar's x scale follows CurrentHealth over MaxHealth: 9 of 10 gives 0.9, read after
        // 0.3 s.
        Assert.Equal(0.9f, bar.localScale.x, 3);
        // A health item heals up to MaxHealth and moves the bar back.
        GameObject item = Drop(Item("HealthItem"), player.position);
        scene.Step(Frame);
        Assert.False(item.activeSelf);
        Assert.Equal(10, health.CurrentHealth);
        scene.Run(0.3f);
        Assert.Equal(1f, bar.localScale.x, 3);

        // Death comes once, below zero, and posts PLAYER_DEAD.
        health.CurrentHealth -= 15;
        health.CurrentHealth -= 1;
        Assert.Equal(0, health.CurrentHealth);
        Assert.Equal((2, 1, 1), (damaged, dead, posted));
        Assert.True(anim.GetTrigger(HashIDs.Instance.DeadTrigger));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CoinEasesToThePlayerAndAddsToTheTotal()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        UnityEngine.UI.Text counter = scene.ui.currentCoin.GetComponent<UnityEngine.UI.Text>();
        scene.Run(0.5f);
        GameObject prefab = Item("CoinItem");
        // The coin is dropped 1.5 units right and 1 up, and after 0.5 s it must be closer to the
        // player than at spawn.
        GameObject coin = Drop(prefab, player.position + new Vector3(1.5f, 1f, 0f));
        float far = (coin.transform.position - player.position).magnitude;
        scene.Run(0.5f);
        Assert.True((coin.transform.position - player.position).magnitude < far);

        // Once collected within 5 s, the coin deactivates, spawns the coin fx and the stored total
        // reads 10.
        Assert.True(Boot.RunUntil(() => !coin.activeSelf, 5f));
        Assert.Contains(Live<FX_AutoDeactive>(), fx => fx.name == "FxCoin(Clone)");
        Assert.Equal(10, GameManager.Instance.TotalCoin);
        // The on-screen counter shows 10 after another 0.6 s.
        scene.Run(0.6f);
        Assert.Equal("10", counter.text);
        // Back in its pool, it is the one the next drop reuses.
        Assert.Same(coin, Drop(prefab, player.position + new Vector3(3f, 0f, 0f)));
        Assert.Empty(Host.Errors);
    }
}
