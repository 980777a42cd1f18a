using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a fresh main scene, as the start program builds it.
/// </summary>
public static class Boot
{
    public const float Frame = 1f / 60f;

    public static GameScene Start(bool keepSave = false)
    {
        Host.Reset();
        // The plugin's bus outlives a scene: drop the last scene's listeners.
        EventManager.Reset();
        if (!keepSave) PlayerPrefs.DeleteAll();
        return GameScene.Build();
    }

    /// <summary>
    /// Home, Play, the first character, the map, the mission, until its gameplay UI shows.
    /// </summary>
    public static GameScene StartMission(bool keepSave = false, int mission = 1)
    {
        GameScene scene = Start(keepSave);
        Assert.True(RunUntil(() => StateManager.Instance.gameState == GAME_STATE.HOME));
        scene.ui.PlayButton();
        scene.ui.SelectCharacter(1);
        scene.Step(Frame);
        scene.levels[mission - 1].OnPointerClick(null);
        Assert.True(RunUntil(() => scene.ui.UIGamePlay.activeSelf));
        return scene;
    }

    public static bool RunUntil(Func<bool> done, float seconds = 10f)
    {
        for (float t = 0f; t < seconds; t += Frame)
        {
            if (done()) return true;
            GameScene.Current.Step(Frame);
        }
        return done();
    }

    /// <summary>
    /// Kills the player through its health once it is back and unprotected, and runs until the
    /// death has ended and the game has answered it.
    /// </summary>
    public static void Kill(Transform player)
    {
        HealthController health = player.GetComponent<HealthController>();
        Assert.True(RunUntil(() => player.gameObject.activeSelf && !health.isProtected));
        health.CurrentHealth = 0;
        Assert.True(RunUntil(() => !player.gameObject.activeSelf));
        GameScene.Current.Step(Frame);
    }

    /// <summary>
    /// Shows the victory wall, as the last stage's end does, and walks the player into it.
    /// </summary>
    public static void Win(GameScene scene)
    {
        scene.cameraMove.ActiveWallVictory();
        GameManager.Instance.playerTranform.position = scene.cameraMove.wallVictory.transform.position;
        scene.Step(Frame);
        Assert.Equal(GAME_STATE.VICTORY, StateManager.Instance.gameState);
    }
}

public class BootTests
{
    [Fact]
    public void LoadingFillsTheBarThenGoesHome()
    {
        GameScene scene = Boot.Start();
        float barAtFinish = -1f;
        GameScene.Listen(EVENT_TYPE.LOADING_FINISH, () => barAtFinish = scene.loading.loadingFillBar.sizeDelta.x);
        Assert.Equal(GAME_STATE.NONE, StateManager.Instance.gameState);

        Assert.True(Boot.RunUntil(() => barAtFinish >= 0f));

        Assert.Equal(400f, barAtFinish);
        Assert.Equal(GAME_STATE.HOME, StateManager.Instance.gameState);
        Assert.True(scene.ui.UIHome.activeSelf);
        Assert.False(scene.loading.transform.parent.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
