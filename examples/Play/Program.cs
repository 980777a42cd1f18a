// The start: builds the main scene, then plays the game's main path frame by frame and prints
// what the game's own objects hold at each step.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// One simulated frame at 60 frames per second; every Step in this run advances by this much,
    /// so RunUntil's ten-second limit is about 600 steps.
    /// </summary>
    const float Frame = 1f / 60f;
    /// <summary>
    /// Set once at the top of Main; RunUntil steps this scene, so it must be built before RunUntil
    /// is first called.
    /// </summary>
    static GameScene scene;

    public static int Main()
    {
        scene = GameScene.Build();
        Console.WriteLine("boot: state " + StateManager.Instance.gameState + ", loading bar " + scene.loading.loadingFillBar.sizeDelta.x);
        // Steps until the state reaches HOME or ten seconds pass, printing loading progress on
        // every 30th host frame, which is twice a second at this frame rate; on timeout it gives
        // up without error and the next line prints whatever state was reached.
        RunUntil(() => StateManager.Instance.gameState == GAME_STATE.HOME, 10f, () =>
            Console.WriteLine("loading: " + scene.loading.loadingText.text + " bar " + (int)scene.loading.loadingFillBar.sizeDelta.x));
        Console.WriteLine("home: state " + StateManager.Instance.gameState + ", home UI active " + scene.ui.UIHome.activeSelf);

        scene.ui.PlayButton();
        Console.WriteLine("play: joystick shown " + scene.joystick.gameObject.activeSelf + ", music " + scene.audio.backgroundAudio.clip.name);
        scene.ui.SelectCharacter(1);
        Transform player = GameManager.Instance.playerTranform;
        Console.WriteLine("character: " + player.name + " loaded, active " + player.gameObject.activeSelf + ", avatar " + scene.ui.avatar.sprite.name);

        scene.Step(Frame);
        Console.WriteLine("map: shown " + scene.map.activeSelf + ", missions unlocked " + GameManager.Instance.TotalLevelUnlock);
        // Subscribed only after the map is shown, so it reports the scene load that the mission
        // click starts.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (loaded, mode) => Console.WriteLine("frame " + Host.Frame + ": " + loaded.name + " loaded, the host builds it");
        // Clicks the first level entry with no event data, which picks mission 1.
        scene.levels[0].OnPointerClick(null);
        Console.WriteLine("frame " + Host.Frame + ": mission 1 clicked, loading screen " + scene.loading.gameObject.activeInHierarchy + ", mission " + GameManager.Instance.CurrentMission);
        // No progress callback here; waits up to ten seconds for the gameplay UI to appear.
        RunUntil(() => scene.ui.UIGamePlay.activeSelf, 10f, null);
        Console.WriteLine("mission loaded: state " + StateManager.Instance.gameState + ", UI \"" + scene.ui.missionText.text + "\", score " + scene.ui.currentScore.GetComponent<UnityEngine.UI.Text>().text
            + ", coins " + scene.ui.currentCoin.GetComponent<UnityEngine.UI.Text>().text + ", lives " + scene.ui.textLive.text + ", health " + player.GetComponent<HealthController>().CurrentHealth);
        Console.WriteLine("spawned: " + Count<ObstacleController>() + " obstacles, " + Count<SpriteRenderer>(r => r.name == "Sprite") + " houses; player at " + Position(player));
        // Half a second of frames so the spawned player can fall onto the ground before its
        // position is read.
        scene.Run(0.5f);
        Console.WriteLine("player on the ground at " + Position(player) + ", state " + player.GetComponent<CharacterPhysicsController>().state);

        // The stick stays held to the right across all four half-second runs, two seconds in all.
        scene.HoldJoystick(new Vector2(1f, 0f));
        for (int i = 0; i < 4; i++)
        {
            scene.Run(0.5f);
            // A y rotation of exactly 0 is printed as facing right; any other angle counts as
            // left.
            Console.WriteLine("run right: player " + Position(player) + " facing " + (player.eulerAngles.y == 0f ? "right" : "left") + ", camera x " + scene.camera.transform.position.x.ToString("0.00")
                + ", enemies " + Count<EnemyGun>() + ", background x " + scene.background.position.x.ToString("0.00"));
        }
        // Release takes two frames: first a centred touch in the Ended phase, then no touch at
        // all.
        scene.HoldJoystick(new Vector2(0f, 0f), TouchPhase.Ended);
        scene.Step(Frame);
        scene.HoldJoystick(null);
        scene.Step(Frame);
        Console.WriteLine("joystick released: player stops at " + Position(player));

        // Pressing jump, then 90 frames (1.5 s) of stepping while keeping the highest y reached.
        scene.jumpButton.OnPointerEnter(null);
        float top = player.position.y;
        for (int i = 0; i < 90; i++)
        {
            scene.Step(Frame);
            top = Math.Max(top, player.position.y);
        }
        Console.WriteLine("jump: rose to y " + top.ToString("0.00") + ", landed at " + Position(player) + ", " + player.GetComponent<CharacterPhysicsController>().state);
        // Down is held for a single frame only, then released, and one second runs for the drop.
        scene.HoldJoystick(new Vector2(0f, -1f));
        scene.Step(Frame);
        scene.HoldJoystick(null);
        scene.Run(1f);
        Console.WriteLine("down: dropped to " + Position(player) + ", " + player.GetComponent<CharacterPhysicsController>().state);

        int dead = 0;
        // Counts enemy deaths so the shooting loop below can stop at the first one.
        GameScene.Listen(EVENT_TYPE.ENEMY_DEAD, () =>
        {
            dead++;
            Console.WriteLine("enemy dead: " + scene.combo.textCombo.text);
        });
        // Picks the EnemyGun with the smallest x; First throws if no EnemyGun exists.
        EnemyGun target = UnityEngine.Object.FindObjectsOfType<EnemyGun>().OrderBy(e => e.transform.position.x).First();
        HealthController targetHealth = target.GetComponent<HealthController>();
        // Takes the first BoxItem found; if there is none, box is null and the check inside the
        // loop throws.
        BoxItem box = UnityEngine.Object.FindObjectOfType<BoxItem>();
        GameObject drop = null;
        scene.shotButton.OnPointerEnter(null);
        int health = targetHealth.CurrentHealth;
        // Fires for at most 180 frames (3 s), ending early once the listener counts a death.
        for (int i = 0; i < 180 && dead == 0; i++)
        {
            scene.Step(Frame);
            // The box counts as broken once it is inactive, and its drop is looked up only once.
            if (drop == null && !box.gameObject.activeSelf)
            {
                // Spawned copies are found by prefab name plus "(Clone)", as Unity names
                // instantiated copies; First throws if no such copy is found.
                drop = box.GetComponent<SpawnRandom>().randomObjects.Select(o => GameObject.Find(o.prefab.name + "(Clone)")).First(g => g != null);
                Console.WriteLine("shoot: the box in the way breaks and drops " + drop.name + " at x " + drop.transform.position.x);
            }
            // Prints only when the target's health has changed since the last print.
            if (targetHealth.CurrentHealth != health)
            {
                health = targetHealth.CurrentHealth;
                Console.WriteLine("shoot: bullets out " + Count<BulletGun>() + ", " + target.name + " health " + health);
            }
        }
        scene.shotButton.OnPointerExit(null);
        scene.HoldJoystick(new Vector2(1f, 0f));
        scene.Run(1f);
        scene.HoldJoystick(new Vector2(0f, 0f), TouchPhase.Ended);
        scene.Step(Frame);
        scene.HoldJoystick(null);
        // The drop counts as taken once it is inactive.
        Console.WriteLine("walk over the drop: player " + Position(player) + ", " + drop.name + " taken " + !drop.activeSelf + ", weapon " + player.GetComponent<CharacterWeaponController>().GetCurrentMainWeapon);

        scene.Run(2f);
        Console.WriteLine("end: state " + StateManager.Instance.gameState + ", player " + Position(player) + ", camera x " + scene.camera.transform.position.x.ToString("0.00")
            + ", enemies " + Count<EnemyGun>() + ", score " + GameManager.Instance.CurrentScore + ", coins " + GameManager.Instance.TotalCoin + ", lives " + scene.ui.textLive.text
            + ", health " + player.GetComponent<HealthController>().CurrentHealth);
        foreach (string error in Host.Errors) Console.WriteLine("error: " + error);
        // The exit code is 1 when the host logged any error, else 0.
        return Host.Errors.Count == 0 ? 0 : 1;
    }

    static void RunUntil(Func<bool> done, float seconds, Action every)
    {
        // done is checked before each step, so a condition that already holds runs no frames.
        for (float t = 0f; t < seconds && !done(); t += Frame)
        {
            scene.Step(Frame);
            if (every != null && Host.Frame % 30 == 0) every();
        }
    }

    static int Count<T>(Func<T, bool> which = null) where T : Component
    {
        // A null filter counts every component of type T found.
        return UnityEngine.Object.FindObjectsOfType<T>().Count(c => which == null || which(c));
    }

    static string Position(Transform t)
    {
        // Two decimals per axis, e.g. a player at x 3.5, y -1.2 prints as (3.50, -1.20).
        return "(" + t.position.x.ToString("0.00") + ", " + t.position.y.ToString("0.00") + ")";
    }
}
