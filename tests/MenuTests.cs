/*
 * Drives the menus end to end: each test boots a fresh scene with Boot.Start or Boot.StartMission,
 * presses UI buttons through GameScene's helpers, advances time with Step, Run or Boot.RunUntil,
 * and asserts on which UI objects are active, what PlayerPrefs holds and what the GameManager
 * singleton reports. Boot.Start(keepSave: true) keeps PlayerPrefs across the reset, which is how a
 * test checks what survives a restart. Every test ends by requiring Host.Errors to be empty, so
 * any error logged on the way fails it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SoundSwitchIsSavedAndAppliedAtNextStart()
    {
        GameScene scene = Boot.Start();
        // Boot.Start deletes PlayerPrefs, so this 1 must have been written by the boot itself as
        // the default of sound on.
        Assert.Equal(1, PlayerPrefs.GetInt("isSoundOn"));
        // Only the first button of each list is checked; the on and off buttons are expected to
        // show opposite states.
        GameObject on = scene.audio.soundOnButtons[0], off = scene.audio.soundOffButtons[0];
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);

        // From on, ChangeSound is expected to mute every AudioSource in the scene, swap the
        // visible button and write 0.
        scene.audio.ChangeSound();
        Assert.All(Object.FindObjectsOfType<AudioSource>(), s => Assert.True(s.mute));
        Assert.False(on.activeSelf);
        Assert.True(off.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("isSoundOn"));

        // keepSave keeps the 0 written above, so the new scene must come up muted and showing the
        // off button before any toggle.
        scene = Boot.Start(keepSave: true);
        Assert.All(Object.FindObjectsOfType<AudioSource>(), s => Assert.True(s.mute));
        Assert.True(scene.audio.soundOffButtons[0].activeSelf);
        scene.audio.ChangeSound();
        Assert.All(Object.FindObjectsOfType<AudioSource>(), s => Assert.False(s.mute));
        Assert.Equal(1, PlayerPrefs.GetInt("isSoundOn"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CharacterSelectLoadsThePrefabAndMovesTheHealthBar()
    {
        GameScene scene = Boot.Start();
        Assert.True(Boot.RunUntil(() => StateManager.Instance.gameState == GAME_STATE.HOME));
        scene.ui.PlayButton();
        // Play is expected to switch the background music to the clip named stage and fire the
        // select-character trigger on the UI animator.
        Assert.Equal("stage", scene.audio.backgroundAudio.clip.name);
        Assert.True(scene.audio.backgroundAudio.isPlaying);
        Assert.True(scene.ui.GetComponent<Animator>().GetTrigger(HashIDs.Instance.UISelectCharacterTrigger));

        scene.ui.SelectCharacter(1);
        HealthController first = GameManager.Instance.playerTranform.GetComponent<HealthController>();
        // Selecting a second character replaces the player: GameManager now points at the Ranger
        // clone, hidden until a mission starts, and the first player is destroyed.
        scene.ui.SelectCharacter(2);
        // The bar, hidden until play, no longer hears the first player.
        first.CurrentHealth = 1;
        Transform player = GameManager.Instance.playerTranform;
        Assert.Equal("Ranger(Clone)", player.name);
        Assert.False(player.gameObject.activeSelf);
        Assert.Equal("AvatarRanger", scene.ui.avatar.sprite.name);
        scene.Step(Boot.Frame);
        // The comparison uses Unity's overloaded equality, true for a destroyed object; the Step
        // before it lets a destruction deferred to the end of the frame happen.
        Assert.True(first == null);

        scene.levels[0].OnPointerClick(null);
        Assert.True(Boot.RunUntil(() => scene.ui.UIGamePlay.activeSelf));
        Assert.True(player.gameObject.activeSelf);
        player.GetComponent<HealthController>().CurrentHealth = 5;
        scene.Run(1f);
        // Health 5 is expected to show as half a bar; Run(1f) gives the bar time to catch up, and
        // the check is to 3 decimal places.
        Assert.Equal(0.5f, scene.ui.uiHealthController.transform.localScale.x, 3);
        // Home, Play and another: only the new player hears the controls.
        scene.ui.HomeButton();
        // A second round through Home, Play and character 1 makes a new player, so the controls
        // must follow the new one.
        scene.ui.PlayButton();
        scene.ui.SelectCharacter(1);
        player = GameManager.Instance.playerTranform;
        scene.levels[0].OnPointerClick(null);
        scene.Run(0.5f);
        scene.jumpButton.OnPointerEnter(null);
        scene.HoldJoystick(new Vector2(1f, 0f));
        scene.Run(1f);
        // Mission 1 places the player at x = -6, so passing -5 after a second of holding the
        // joystick right shows the new player moved.
        Assert.True(player.position.x > -5f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MapUnlocksInOrderLoadsMissionsAndTurnsPages()
    {
        // The save is wiped and seeded by hand: mission 1 cleared with 100 points and 2 missions
        // unlocked, which keepSave then preserves through the boot.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString(GameManager.const_persistentDataString, "{\"highScoreMissions\":[100],\"lastMissionPlay\":1,\"totalMissionUnlock\":2}");
        GameScene scene = Boot.Start(keepSave: true);
        Assert.True(Boot.RunUntil(() => StateManager.Instance.gameState == GAME_STATE.HOME));
        int restarts = 0;
        GameScene.Listen(EVENT_TYPE.GAME_RESTART, () => restarts++);
        scene.ui.PlayButton();
        scene.ui.SelectCharacter(1);
        scene.Step(Boot.Frame);

        // Two unlocked entries follow totalMissionUnlock = 2; the third stays locked.
        Assert.Equal(new[] { "Unlocked", "Unlocked", "Locked" }, scene.levels.Select(l => l.unLook.sprite.name));
        Assert.Equal(new[] { "Number1", "Number2", "Number3" }, scene.levels.Select(l => l.levelSprite.sprite1.sprite.name));
        // Pages: the arrows, then a drag to the left past deltaScroll.
        Transform pages = scene.scroll.transform;
        // Each page is 800 units wide: Next moves the content to -800, and once off the first page
        // both arrows show.
        Assert.False(scene.scroll.backButton.activeSelf);
        scene.scroll.Next();
        Assert.True(Boot.RunUntil(() => pages.localPosition.x == -800f));
        Assert.True(scene.scroll.backButton.activeSelf && scene.scroll.nextButton.activeSelf);
        // A press at x 500 and a release at 400 one frame later is a 100 pixel drag to the left,
        // expected to exceed deltaScroll and turn to the last page at -1600, where Next hides.
        Input.SetMouse(new Vector3(500f, 300f), true);
        scene.Step(Boot.Frame);
        Input.SetMouse(new Vector3(400f, 300f), false);
        Assert.True(Boot.RunUntil(() => pages.localPosition.x == -1600f));
        Assert.False(scene.scroll.nextButton.activeSelf);
        scene.scroll.Back();
        Assert.True(Boot.RunUntil(() => pages.localPosition.x == -800f));
        scene.scroll.Back();
        Assert.True(Boot.RunUntil(() => pages.localPosition.x == 0f));
        Assert.False(scene.scroll.backButton.activeSelf);
        // Clicking the locked third mission is expected to do nothing: no current mission and no
        // loading screen.
        scene.levels[2].OnPointerClick(null);
        scene.Step(Boot.Frame);
        Assert.Equal(0, GameManager.Instance.CurrentMission);
        Assert.False(scene.loading.gameObject.activeInHierarchy);

        scene.levels[0].OnPointerClick(null);
        // An unlocked mission shows the loading screen within the same call, before any frame
        // runs.
        Assert.True(scene.loading.gameObject.activeInHierarchy);
        Assert.True(Boot.RunUntil(() => scene.ui.UIGamePlay.activeSelf));
        MissionActivator first = scene.mission;
        Assert.Empty(Object.FindObjectsOfType<TruckShop>());
        scene.ui.HomeButton();
        scene.ui.PlayButton();
        scene.ui.SelectCharacter(1);
        scene.Step(Boot.Frame);
        Assert.True(scene.map.activeSelf);
        scene.levels[1].OnPointerClick(null);
        // Picking another mission destroys the previous mission's activator right after the click,
        // with no frame step in between.
        Assert.True(first == null);
        Assert.True(Boot.RunUntil(() => scene.ui.missionText.text == "Mission 02"));
        // Mission 2 spawns its own data: the shop truck.
        Assert.Single(Object.FindObjectsOfType<TruckShop>());
        // Loading a different mission posts no GAME_RESTART; clicking the mission that is already
        // current counts one restart and keeps a mission active.
        Assert.Equal(0, restarts);
        scene.levels[1].OnPointerClick(null);
        Assert.Equal(1, restarts);
        Assert.True(scene.mission != null);

        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PauseResumeHomeReplayNextAndBackToMap()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        CharacterController control = player.GetComponent<CharacterController>();

        // Pause and resume.
        scene.ui.PauseButton();
        // Pause freezes time, stops the music and takes control from the player; Resume undoes all
        // three.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(scene.audio.backgroundAudio.isPlaying);
        Assert.False(control.CanControl);
        Assert.True(scene.ui.UIPause.activeSelf);
        scene.ui.ResumeButton();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(scene.audio.backgroundAudio.isPlaying);
        Assert.True(control.CanControl);

        // Home while a respawn is pending.
        int ends = 0;
        // The player is killed so a respawn is pending; Home from the pause screen must put
        // timeScale back to 1, post GAME_END once and clear the obstacles.
        GameScene.Listen(EVENT_TYPE.GAME_END, () => ends++);
        player.GetComponent<HealthController>().CurrentHealth = 0;
        Assert.True(Boot.RunUntil(() => !player.gameObject.activeSelf));
        scene.ui.PauseButton();
        scene.ui.HomeButton();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, ends);
        Assert.Equal(GAME_STATE.HOME, StateManager.Instance.gameState);
        Assert.True(scene.ui.UIHome.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<GroupObstacles>());
        // Three seconds later the pending respawn must still not have brought the player back.
        scene.Run(3f);
        Assert.False(player.gameObject.activeSelf);

        // Play again: victory, next mission, back to the map, and the last mission, on the jungle
        // map, whose huts replace the city's houses; it hides Next.
        scene.ui.PlayButton();
        scene.ui.SelectCharacter(1);
        player = GameManager.Instance.playerTranform;
        scene.Step(Boot.Frame);
        scene.levels[0].OnPointerClick(null);
        Assert.True(Boot.RunUntil(() => scene.ui.UIGamePlay.activeSelf));
        // x3 shows the lives were reset for the new game.
        Assert.Equal("x3", scene.ui.textLive.text);
        Boot.Win(scene);
        scene.ui.NextButton();
        Assert.True(Boot.RunUntil(() => scene.ui.missionText.text == "Mission 02"));
        Assert.True(player.gameObject.activeSelf);
        // Mission 2's house clones are kept so the test can check they are gone once the jungle
        // map of mission 3 has loaded.
        GameObject[] houses = Object.FindObjectsOfType<PoolIdentify>().Where(p => p.name == "House(Clone)").Select(p => p.gameObject).ToArray();
        Assert.Equal(2, houses.Length);
        Boot.Win(scene);
        scene.ui.BackToMapButton();
        Assert.Equal(GAME_STATE.HOME, StateManager.Instance.gameState);
        Assert.False(scene.ui.UIVictory.activeSelf);
        scene.Step(Boot.Frame);
        Assert.True(scene.map.activeSelf);
        Assert.Equal("Unlocked", scene.levels[2].unLook.sprite.name);
        scene.levels[2].OnPointerClick(null);
        Assert.True(Boot.RunUntil(() => scene.ui.missionText.text == "Mission 03"));
        Assert.All(houses, h => Assert.True(h == null));
        Assert.Equal(new[] { "Hut(Clone)", "Hut(Clone)" }, Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name == "Sprite").Select(r => r.transform.parent.name));
        Boot.Win(scene);
        // Next still shows on the victory screen of the last mission and hides only once pressed;
        // the mission stays 3, so Next there replays mission 3.
        Assert.True(scene.ui.nextButton.activeSelf);
        scene.ui.NextButton();
        Assert.False(scene.ui.nextButton.activeSelf);
        Assert.True(Boot.RunUntil(() => scene.ui.UIGamePlay.activeSelf));
        Assert.Equal(3, GameManager.Instance.CurrentMission);
        Assert.Equal("Mission 03", scene.ui.missionText.text);
        Assert.Empty(Host.Errors);
    }
}
