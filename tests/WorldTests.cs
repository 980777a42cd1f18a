/*
 * Runs whole-scene tests of the game world. Each fact boots a scene through Boot and moves the
 * player by holding the virtual joystick while frames are stepped. It then checks the objects
 * Unity's scene search finds. The helpers keep no state of their own: they read GameScene.Current,
 * so they work only after Boot has started a scene. The facts cover stages and enemies spawned by
 * camera position, enemy aiming, firing and death, breakable obstacles and their effects,
 * SmartPool reuse and return, and parallax background tiles. Every fact ends by asserting that
 * Host recorded no errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Counts here rely on the search leaving out inactive objects: hidden stages and despawned
    /// pool instances are not returned, which the Empty checks after HomeButton depend on.
    /// </summary>
    static T[] All<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>();
    }

    static float CameraX
    {
        // The camera follows the player, so its x serves as the measure of how far the run has
        // gone.
        get { return GameScene.Current.camera.transform.position.x; }
    }

    static void RunRight(float cameraX)
    {
        // The joystick stays held after this returns; callers use Release before anything that
        // must not see movement.
        GameScene.Current.HoldJoystick(new Vector2(1f, 0f));
        // Fails the test if the camera has not reached cameraX within the 30f limit passed to
        // RunUntil.
        Assert.True(Boot.RunUntil(() => CameraX >= cameraX, 30f));
    }

    static void Release()
    {
        // One frame with an Ended touch lets the joystick see the touch finish before the input is
        // cleared with null.
        GameScene.Current.HoldJoystick(new Vector2(0f, 0f), TouchPhase.Ended);
        GameScene.Current.Step(Boot.Frame);
        GameScene.Current.HoldJoystick(null);
    }

    static EnemyGun[] Living(string name)
    {
        // Pooled instances carry the "(Clone)" suffix. A killed enemy stays active while its die
        // animation plays, so the health filter is what drops it from the count.
        return All<EnemyGun>().Where(e => e.name == name + "(Clone)" && e.GetComponent<HealthController>().CurrentHealth > 0).ToArray();
    }

    static void Kill(Component target)
    {
        // Setting health straight to zero is enough for the tests to see the full death handling:
        // the die trigger, STAGE_END and despawning all follow from it.
        target.GetComponent<HealthController>().CurrentHealth = 0;
    }

    [Fact]
    public void EnemiesSpawnByTheCameraAndStagesRunTheirTurns()
    {
        GameScene scene = Boot.Start();
        Assert.True(Boot.RunUntil(() => StateManager.Instance.gameState == GAME_STATE.HOME));
        // A second stage past the mission's one at x 40: one turn of one enemy, the zero-priority
        // prefab never picked.
        GameObject late = new GameObject("LateStage");
        // Built inactive so every StageEnemy field is filled in before the component's activation
        // callbacks run at SetActive(true).
        late.SetActive(false);
        late.transform.position = new Vector3(55f, 0f, 0f);
        StageEnemy lateStage = late.AddComponent<StageEnemy>();
        lateStage.posSpawnContainer = new GameObject("SpawnPoints").transform;
        lateStage.posSpawnContainer.SetParent(late.transform, false);
        Transform point = new GameObject("Right").transform;
        point.SetParent(lateStage.posSpawnContainer, false);
        point.localPosition = new Vector3(5f, 0f, 0f);
        lateStage.listEnemyPropertys = new List<EnemyProperty>
        {
            new EnemyProperty { prefabEnemy = GameScene.BuildEnemy("RiflemanLate", EVENT_TYPE.ENEMY_BASE_DEAD) },
            new EnemyProperty { prefabEnemy = GameScene.BuildEnemy("Never", EVENT_TYPE.ENEMY_BASE_DEAD), priority = 0 }
        };
        // One turn of one enemy, which the check for exactly one living RiflemanLate below depends
        // on.
        lateStage.numberTurn = 1;
        lateStage.numberEnemyIntial = 1;
        late.SetActive(true);
        scene.ui.PlayButton();
        scene.ui.SelectCharacter(1);
        // A frame is stepped so the character choice takes effect before the level is clicked.
        scene.Step(Boot.Frame);
        scene.levels[0].OnPointerClick(null);
        Assert.True(Boot.RunUntil(() => scene.ui.UIGamePlay.activeSelf));
        // Protects the player so enemy fire during the long run cannot end the game.
        GameManager.Instance.playerTranform.GetComponent<HealthController>().isProtected = true;
        int stageEnds = 0;
        // Counts STAGE_END events: 0 while turns run, 1 after the stage at x 40, and 2 after the
        // late stage.
        GameScene.Listen(EVENT_TYPE.STAGE_END, () => stageEnds++);

        // Stages start hidden; each data enemy spawns once the camera passes its x less the range.
        Assert.Empty(All<StageEnemy>());
        // The offset from an enemy's x at which it spawns. If RangeCamera were 8, range would be
        // 10.5, and the enemy at x 16 would appear once the camera passed 5.5.
        float range = GameManager.Instance.RangeCamera + 2.5f;
        List<float> spawnedAt = new List<float>();
        scene.HoldJoystick(new Vector2(1f, 0f));
        while (CameraX < 30f)
        {
            float before = CameraX;
            int count = All<EnemyGun>().Length;
            scene.Step(Boot.Frame);
            // At most one enemy may appear per frame, so the frame before each spawn can be
            // recorded.
            Assert.InRange(All<EnemyGun>().Length - count, 0, 1);
            // The camera x is taken from before the frame that spawned the enemy. The 0.2 margin
            // in the checks below covers one frame of camera travel.
            if (All<EnemyGun>().Length > count) spawnedAt.Add(before);
        }
        Assert.Equal(2, spawnedAt.Count);
        Assert.InRange(spawnedAt[0], 16f - range, 16f - range + 0.2f);
        Assert.InRange(spawnedAt[1], 24f - range, 24f - range + 0.2f);
        // Data enemies spawn exactly at their own x, 16 and 24, not at the camera.
        Assert.Equal(new[] { 16f, 24f }, All<EnemyGun>().Select(e => e.transform.position.x).OrderBy(x => x));

        // The nearer stage first: the camera stops there while its turns run.
        Assert.True(Boot.RunUntil(() => All<StageEnemy>().Length == 1, 10f));
        StageEnemy stage = All<StageEnemy>()[0];
        Assert.Equal(40f, stage.transform.position.x);
        GameObject stagePrefab = stage.listEnemyPropertys[0].prefabEnemy;
        // Saved so each turn can check that the camera has not moved while the stage holds it.
        float stopX = CameraX;
        // The stage's turns bring 2 and then 3 riflemen. Killing every living enemy of a turn lets
        // the next turn start.
        foreach (int turn in new[] { 2, 3 })
        {
            Assert.True(Boot.RunUntil(() => Living("RiflemanBase").Length == turn, 10f));
            foreach (EnemyGun enemy in Living("RiflemanBase"))
                Assert.Equal(GameManager.Instance.RangeCamera + 1f, Mathf.Abs(enemy.transform.position.x - 40f), 3);
            Assert.Equal(0, stageEnds);
            Assert.Equal(stopX, CameraX);
            foreach (EnemyGun enemy in Living("RiflemanBase")) Kill(enemy);
        }
        // Only after the last turn does STAGE_END fire. The stage is then hidden and the UIGo
        // banner shows.
        Assert.Equal(1, stageEnds);
        Assert.False(stage.gameObject.activeSelf);
        Assert.True(scene.ui.uiEndStage.UIGo.activeSelf);
        // Reaching one unit past stopX shows that the stage has released the camera.
        RunRight(stopX + 1f);

        // The last stage ends with the finish banner and the victory wall.
        Assert.True(Boot.RunUntil(() => Living("RiflemanLate").Length == 1, 15f));
        // The late rifleman stands at RangeCamera + 1 past its stage at x 55, on the right.
        Assert.Equal(55f + GameManager.Instance.RangeCamera + 1f, Living("RiflemanLate")[0].transform.position.x, 3);
        Kill(Living("RiflemanLate")[0]);
        Assert.Equal(2, stageEnds);
        // The last stage shows UIFin instead of UIGo.
        Assert.True(scene.ui.uiEndStage.UIFin.activeSelf);
        Assert.True(scene.cameraMove.wallVictory.activeSelf);

        // Home, then the same mission again: everything starts over.
        Release();
        scene.ui.HomeButton();
        scene.Step(Boot.Frame);
        scene.levels[0].OnPointerClick(null);
        Assert.True(Boot.RunUntil(() => StateManager.Instance.gameState == GAME_STATE.GAMESTART && scene.ui.UIGamePlay.activeSelf));
        // No stage and no enemy is left active from the previous run.
        Assert.Empty(All<StageEnemy>());
        Assert.Empty(All<EnemyGun>());
        // 16 - range + 0.2 is the upper bound found for the first spawn, so exactly one enemy must
        // exist by then.
        RunRight(16f - range + 0.2f);
        Assert.Single(All<EnemyGun>());
        RunRight(40f);
        Assert.True(Boot.RunUntil(() => Living("RiflemanBase").Length == 2, 10f));

        // Mission 2's stage spawns from the same prefab, so one pool serves both missions.
        Release();
        Boot.Win(scene);
        scene.ui.NextButton();
        Assert.True(Boot.RunUntil(() => scene.ui.missionText.text == "Mission 02" && scene.ui.UIGamePlay.activeSelf));
        // The player is moved straight to the stage's x 40 instead of running there.
        GameManager.Instance.playerTranform.position = new Vector3(40f, 0f, 0f);
        Assert.True(Boot.RunUntil(() => Living("RiflemanBase").Length == 2, 10f));
        Assert.Same(stagePrefab, All<StageEnemy>()[0].listEnemyPropertys[0].prefabEnemy);
        Assert.Empty(Host.Errors);
    }

    static SkillController Gun(Transform parent, string name, Bullet bullet)
    {
        // Made inactive so the SkillPlayerManager, not the gun's own activation, decides which gun
        // is shown. The spawn point is the gun itself.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        SkillController gun = go.AddComponent<SkillController>();
        gun.skill = bullet;
        gun.spawmPoint = go.transform;
        return gun;
    }

    [Fact]
    public void EnemiesAimFireAndDie()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        scene.HoldJoystick(new Vector2(1f, 0f));
        Assert.True(Boot.RunUntil(() => All<EnemyGun>().Length == 1));
        EnemyGun enemy = All<EnemyGun>()[0];
        Animator anim = enemy.GetComponent<Animator>();
        // One frame lets the enemy's update run before its IK state is read.
        scene.Step(Boot.Frame);
        // Out of range the arm's IK is off; within sqrt(distanceAttack) it aims and fires.
        Assert.True((player.position - enemy.transform.position).sqrMagnitude > enemy.distanceAttack);
        Assert.False(enemy.listIk[0].enabled);
        // The player keeps running in until the enemy switches its arm IK on.
        Assert.True(Boot.RunUntil(() => enemy.listIk[0].enabled));
        Release();
        // This distance band fixes where aiming began. The enemy faces y 180, toward the player
        // coming from the left.
        Assert.InRange((player.position - enemy.transform.position).magnitude, 7.8f, 8f);
        Assert.Equal(180f, enemy.transform.eulerAngles.y);
        Assert.Same(enemy.transform.Find("gunSlot/Gun/AK").GetComponent<SkillController>(), enemy.inventory.currentWeapon);
        Assert.True(Boot.RunUntil(() => anim.GetTrigger("shot")));
        Assert.Contains(All<BulletGun>(), b => b.name == "BulletEnemy(Clone)");
        // The player starts at health 10 and is not protected here, so this shows the enemy's
        // bullets land.
        Assert.True(Boot.RunUntil(() => player.GetComponent<HealthController>().CurrentHealth < 10));

        // The state behaviours: the weapon index (Gun is 2), or a random pick of 1..3.
        anim.GetBehaviour<SetStateSBM>().OnStateEnter(anim, new AnimatorStateInfo(), 0);
        Assert.Equal((int)AnimatorParams.SelectWeapon.Gun, anim.GetInteger("SelectWeapon"));
        // A fresh behaviour set to the Random parameter with 3 choices, to test the random branch
        // apart from the animator's own.
        SetStateSBM random = ScriptableObject.CreateInstance<SetStateSBM>();
        random.animParam = AnimatorParams.AnimaParam.Random;
        random.numberAnimationRandom = 3;
        random.OnStateEnter(anim, new AnimatorStateInfo(), 0);
        Assert.InRange(anim.GetInteger("Random"), 1, 3);

        Kill(enemy);
        // The die trigger is set at once, but the object stays active for a while.
        Assert.True(anim.GetTrigger("die"));
        scene.Run(0.4f);
        // The enemy is still active at 0.4 s and gone by 0.6 s, so its despawn falls between the
        // two.
        Assert.True(enemy.gameObject.activeSelf);
        scene.Run(0.2f);
        Assert.False(enemy.gameObject.activeSelf);

        // A gunship's skills: guns switched by index, each firing its bullet, and bombs.
        GameObject ship = new GameObject("Ship");
        ship.SetActive(false);
        Animator shipAnim = ship.AddComponent<Animator>();
        SkillPlayerManager skills = ship.AddComponent<SkillPlayerManager>();
        // Every gun reuses the enemy's bullet, so each attack below adds one BulletGun.
        Bullet bullet = enemy.inventory.currentWeapon.skill;
        skills.ListGunSkill = new[] { Gun(ship.transform, "Gun0", bullet), Gun(ship.transform, "Gun1", bullet) };
        skills.skillBooms = Gun(ship.transform, "Bombs", bullet);
        // The bombs are activated by hand; the manager switches on only gun 0, as the next check
        // shows.
        skills.skillBooms.gameObject.SetActive(true);
        ship.SetActive(true);
        Assert.True(skills.ListGunSkill[0].gameObject.activeSelf);
        // Atv1 selects gun index 1: it hides gun 0, makes gun 1 current and sets the skillGun
        // integer to 1.
        skills.Atv1();
        Assert.False(skills.ListGunSkill[0].gameObject.activeSelf);
        Assert.Same(skills.ListGunSkill[1], skills.CurrentSkillGun);
        Assert.Equal(1, shipAnim.GetInteger("skillGun"));
        int bullets = All<BulletGun>().Length;
        skills.AttackCurrentSkill();
        Assert.True(shipAnim.GetTrigger("shot"));
        skills.AttackBoom();
        Assert.True(shipAnim.GetTrigger("attackBoom"));
        // One bullet from the current gun plus one from the bombs gives 2.
        Assert.Equal(bullets + 2, All<BulletGun>().Length);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ObstaclesBreakAndEffectsReturn()
    {
        GameScene scene = Boot.StartMission();
        ResouresManager resources = Object.FindObjectOfType<ResouresManager>();
        // The data's barrel: a hit plays the hit clip on its sprite, the last one blows it up.
        GroupObstacles barrel = All<GroupObstacles>()[0];
        HealthController barrelHealth = barrel.GetComponent<HealthController>();
        // The barrel takes two hits of 1 to break: the first only plays the hit clip.
        barrelHealth.CurrentHealth -= 1;
        Assert.Equal("GetHit", barrel.spriteContainer.GetComponentInChildren<Animation>().lastPlayed);
        barrelHealth.CurrentHealth -= 1;
        Assert.False(barrel.gameObject.activeSelf);
        GameObject fx = GameObject.Find("FxBarrel(Clone)");
        Assert.Equal(barrel.transform.position, fx.transform.position);
        // The barrel effect has returned to its pool by 0.25 s.
        scene.Run(0.25f);
        Assert.False(fx.activeSelf);

        // A box drops one of its pickups where it stood and goes back to the pool; a coin drop is
        // worth 5..39.
        GameObject[] pickups = resources.GetObstacle("Box").GetComponent<SpawnRandom>().randomObjects.Select(o => o.prefab).ToArray();
        CoinItems dropped = null;
        // The drop is a random pick, so up to 20 boxes are broken until one yields a coin. Each
        // drop is despawned so the next loop's Single check sees only the new one.
        for (int i = 0; i < 20 && dropped == null; i++)
        {
            GameObject boxed = SmartPool.Spawn(resources.GetObstacle("Box"), new Vector3(2f, -0.25f, 0f), Quaternion.identity);
            Kill(boxed.transform);
            Assert.False(boxed.activeSelf);
            // Exactly one pickup from the Box's list must appear at the box's x of 2.
            PoolIdentify drop = Assert.Single(All<PoolIdentify>(), p => p.transform.position.x == 2f && pickups.Any(o => p.name == o.name + "(Clone)"));
            dropped = drop.GetComponent<CoinItems>();
            SmartPool.Despawn(drop.gameObject);
        }
        Assert.InRange(dropped.numberCoin, 5, 39);

        // Metal drums: the one with no ground under it dies once 2 s have passed.
        GameObject grounded = SmartPool.Spawn(resources.GetObstacle("Metrol"), new Vector3(20f, -0.25f, 0f), Quaternion.identity);
        GameObject floating = SmartPool.Spawn(resources.GetObstacle("Metrol"), new Vector3(22f, 3f, 0f), Quaternion.identity);
        scene.Run(1.9f);
        Assert.True(floating.activeSelf);
        scene.Run(0.2f);
        Assert.False(floating.activeSelf);
        Assert.True(grounded.activeSelf);

        // A truck's explosion hurts the barrel and the rifleman beside it, not the player (not on
        // its layers); the wreck flies off spinning and goes back after 2 s, the explosion after
        // its timeLife.
        HealthController player = GameManager.Instance.playerTranform.GetComponent<HealthController>();
        // The player stands 1.5 from the truck, inside the blast, yet keeps health 10 because it
        // is not on the explosion's layers.
        player.transform.position = new Vector3(35.5f, 0f, 0f);
        GameObject wreck = SmartPool.Spawn(resources.GetObstacle("Truck"), new Vector3(34f, 0f, 0f), Quaternion.identity);
        // Spawning a Barrel returns the barrel instance despawned earlier, so barrel still refers
        // to the pooled object.
        Assert.Same(barrel.gameObject, SmartPool.Spawn(resources.GetObstacle("Barrel"), new Vector3(35f, -0.5f, 0f), Quaternion.identity));
        HealthController rifleman = SmartPool.Spawn(resources.GetEnemy("Rifleman"), new Vector3(33f, 0f, 0f), Quaternion.identity).GetComponent<HealthController>();
        Kill(wreck.transform);
        Explosion explosion = Assert.Single(All<Explosion>());
        Assert.Equal(wreck.transform.position, GameObject.Find("FxExplosion(Clone)").transform.position);
        // The wreck's collider is switched off, which lets the shots below pass through its spot.
        Assert.False(wreck.GetComponent<PolygonCollider2D>().enabled);
        Assert.Equal("vehicle", scene.audio.vehicleExplosionAudio.lastOneShot.name);
        // The explosion's damage shows only after a frame is stepped.
        scene.Step(Boot.Frame);
        Assert.False(barrel.gameObject.activeSelf);
        Assert.Equal(0, rifleman.CurrentHealth);
        Assert.Equal(10, player.CurrentHealth);
        // Shots pass where the wreck stood to the rifleman behind it.
        player.transform.position = new Vector3(31.5f, 0f, 0f);
        // From x 31.5 the player fires right past the wreck at 34 to the rifleman at 37.
        HealthController behind = SmartPool.Spawn(resources.GetEnemy("Rifleman"), new Vector3(37f, 0f, 0f), Quaternion.identity).GetComponent<HealthController>();
        scene.shotButton.OnPointerEnter(null);
        scene.Run(1f);
        scene.shotButton.OnPointerExit(null);
        Assert.True(behind.CurrentHealth < 3);
        // Within the 1 s of firing the explosion has outlived its timeLife, while the wreck is
        // still active.
        Assert.False(explosion.gameObject.activeSelf);
        Assert.True(wreck.activeSelf);
        Transform body = wreck.transform.GetChild(0);
        Assert.True(body.position.y > 15f);
        Assert.NotEqual(0f, body.eulerAngles.z);
        // At 2 s in total the wreck has returned to its pool.
        scene.Run(1f);
        Assert.False(wreck.activeSelf);

        // A rocket's first particle hit becomes an explosion carrying its damage.
        GameObject rocket = GameScene.Prefab("Rocket");
        rocket.AddComponent<ParticleSystem>();
        FX_Damage rocketDamage = rocket.AddComponent<FX_Damage>();
        // The explosion's mask holds only the obstacle layer.
        rocketDamage.explosion = GameScene.BuildExplosion(1 << GameScene.LayerObstacle).gameObject;
        rocketDamage.damage = 2;
        rocket = SmartPool.Spawn(rocket, Vector3.zero, Quaternion.identity);
        // This spawn again reuses the barrel instance, which the collision below targets.
        SmartPool.Spawn(resources.GetObstacle("Barrel"), new Vector3(25f, -0.5f, 0f), Quaternion.identity);
        // The collision event is fed in first, then the particle callback is sent by hand, as the
        // particle system would.
        rocket.GetComponent<ParticleSystem>().AddCollisionEvent(barrel.gameObject, new ParticleCollisionEvent { intersection = new Vector3(25f, 0f, 0f) });
        rocket.SendMessage("OnParticleCollision", barrel.gameObject);
        // The rocket despawns on its first hit.
        Assert.False(rocket.activeSelf);
        Assert.Equal("metrol", scene.audio.metrolExplosionAudio.lastOneShot.name);
        // The rocket's damage of 2 reaches the barrel once a frame has passed, enough for its two
        // hits of health.
        scene.Step(Boot.Frame);
        Assert.False(barrel.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PoolsReuseReturnAndDestroyTheirInstances()
    {
        GameScene scene = Boot.StartMission();
        ResouresManager resources = Object.FindObjectOfType<ResouresManager>();
        GameObject barrelPrefab = resources.GetObstacle("Barrel");
        GameObject barrel = All<GroupObstacles>()[0].gameObject;
        // Houses are found as the parents of renderers named "Sprite"; the mission data has two.
        GameObject[] houses = All<SpriteRenderer>().Where(r => r.name == "Sprite").Select(r => r.transform.parent.gameObject).ToArray();
        Assert.Equal(2, houses.Length);

        // A despawned instance is handed out again, placed anew; another spawn makes a new one.
        SmartPool.Despawn(barrel);
        Assert.False(barrel.activeSelf);
        Assert.Same(barrel, SmartPool.Spawn(barrelPrefab, new Vector3(3f, -0.5f, 0f), Quaternion.identity));
        Assert.Equal(new Vector3(3f, -0.5f, 0f), barrel.transform.position);
        GameObject second = SmartPool.Spawn(barrelPrefab, new Vector3(5f, -0.5f, 0f), Quaternion.identity);
        Assert.NotSame(barrel, second);

        // ReturnPool and DestroyPool act on one prefab's pool only.
        SmartPool.ReturnPool(barrelPrefab);
        // ReturnPool despawns every instance spawned from the barrel prefab.
        Assert.False(barrel.activeSelf || second.activeSelf);
        Assert.All(houses, h => Assert.True(h.activeSelf));
        // Spawning after the return hands back one of the two returned barrels.
        Assert.Contains(SmartPool.Spawn(barrelPrefab, Vector3.zero, Quaternion.identity), new[] { barrel, second });
        SmartPool.DestroyPool(resources.GetWall("House"));
        // A frame is stepped so destroyed objects compare equal to null.
        scene.Step(Boot.Frame);
        Assert.All(houses, h => Assert.True(h == null));
        // Only the barrel respawned above is active now.
        Assert.Single(All<GroupObstacles>());

        // Game end returns everything spawned: obstacles, enemies, bullets, effects.
        RunRight(5f);
        scene.shotButton.OnPointerEnter(null);
        Assert.True(Boot.RunUntil(() => All<BulletGun>().Length > 0));
        // PoolIdentify marks pooled instances, so these names list what the pools have handed out.
        string[] spawned = All<PoolIdentify>().Select(p => p.name).ToArray();
        Assert.Contains("Rifleman(Clone)", spawned);
        Assert.Contains("BulletPlayer(Clone)", spawned);
        scene.ui.HomeButton();
        // HomeButton returns every pooled instance, so none stays active.
        Assert.Empty(All<PoolIdentify>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BackgroundFollowsTheCameraAndRecyclesItsTiles()
    {
        GameScene scene = Boot.StartMission();
        // The background's parent is a child of the camera, so tiles move with the camera unless
        // shifted.
        Transform back = scene.background.parent;
        Assert.Same(scene.camera.transform, back.parent);
        // Each tile spans the screen width; the tiles overlap by 0.02 and start offset by 1.
        float width = scene.camera.orthographicSize * 2f * Screen.width / Screen.height, step = width - 0.02f;
        Transform[] tiles = { back.GetChild(0), back.GetChild(1), back.GetChild(2) };
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(width / 4f, tiles[i].localScale.x, 3);
            // Tile i starts at step * i - 1: -1, step - 1 and 2 * step - 1.
            Assert.Equal(step * i - 1f, tiles[i].localPosition.x, 3);
        }

        // They move back by half the camera's moves (speedScale 0.5).
        RunRight(8f);
        Release();
        // A short run lets the tiles settle after the joystick is released.
        scene.Run(0.1f);
        // Tile 0 moves back by half the camera's travel. At camera x 8 it sits at -5.
        Assert.Equal(-1f - 0.5f * CameraX, tiles[0].localPosition.x, 2);
        // The tile left distanceDeactive behind the camera goes to the front.
        RunRight(20f);
        // The recycled tile is placed one step past tile 2, and so ends up ahead of the camera.
        Assert.Equal(tiles[2].localPosition.x + step, tiles[0].localPosition.x, 3);
        Assert.True(tiles[0].position.x > CameraX);
        Release();
        scene.ui.HomeButton();
        // HomeButton puts every tile back at its start position.
        for (int i = 0; i < 3; i++) Assert.Equal(step * i - 1f, tiles[i].localPosition.x, 3);

        // A background that is not fixed to the screen keeps its tile's size and drifts by
        // selfSpeed.
        GameObject clouds = new GameObject("Clouds");
        // Built inactive so fixedScreen and selfSpeed are set before the controller activates.
        clouds.SetActive(false);
        ParrallaxController drift = clouds.AddComponent<ParrallaxController>();
        drift.fixedScreen = false;
        drift.selfSpeed = 2f;
        GameObject cloud = new GameObject("Cloud");
        cloud.transform.SetParent(clouds.transform, false);
        cloud.AddComponent<SpriteRenderer>().sprite = new Sprite("Cloud", new Vector2(3f, 1f));
        clouds.SetActive(true);
        // With fixedScreen off, the tile's scale stays 1 rather than being fitted to the screen.
        Assert.Equal(1f, cloud.transform.localScale.x);
        scene.Run(1f);
        // With the camera still, one second at selfSpeed 2 leaves the cloud at local x 1, to one
        // decimal place.
        Assert.Equal(1f, cloud.transform.localPosition.x, 1);
        Assert.Empty(Host.Errors);
    }
}
