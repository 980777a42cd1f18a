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
        if (!keepSave) PlayerPrefs.DeleteAll();
        return GameScene.Build();
    }

    public static bool RunUntil(Func<bool> done, float seconds = 10f)
    {
        for (float t = 0f; t < seconds; t += Frame)
        {
            if (done()) return true;
            Host.Step(Frame);
        }
        return done();
    }

    class Recorder : IListener
    {
        public Action<EVENT_TYPE> seen;
        public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null) { seen(Event_Type); }
    }

    public static void Listen(EVENT_TYPE type, Action<EVENT_TYPE> seen)
    {
        EventGame.Instance.AddListener(type, new Recorder { seen = seen });
    }
}

public class BootTests
{
    [Fact]
    public void J1_LoadingFillsTheBarThenGoesHome()
    {
        GameScene scene = Boot.Start();
        float barAtFinish = -1f;
        Boot.Listen(EVENT_TYPE.LOADING_FINISH, e => barAtFinish = scene.loading.loadingFillBar.sizeDelta.x);
        Assert.Equal(GAME_STATE.NONE, StateManager.Instance.gameState);

        Assert.True(Boot.RunUntil(() => barAtFinish >= 0f));

        Assert.Equal(400f, barAtFinish);
        Assert.Equal(GAME_STATE.HOME, StateManager.Instance.gameState);
        Assert.True(scene.ui.UIHome.activeSelf);
        Assert.False(scene.loading.transform.parent.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
