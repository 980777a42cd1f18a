// The start: builds the main scene, then plays the game's main path frame by frame and prints
// what the game's own objects hold at each step.
using System;
using UnityEngine;

public static class Program
{
    const float Frame = 1f / 60f;

    public static int Main()
    {
        GameScene scene = GameScene.Build();
        Console.WriteLine("state " + StateManager.Instance.gameState + ", loading bar " + scene.loading.loadingFillBar.sizeDelta.x);
        float waited = 0f;
        while (StateManager.Instance.gameState != GAME_STATE.HOME && waited < 10f)
        {
            Host.Step(Frame);
            waited += Frame;
            if (Host.Frame % 30 == 0)
                Console.WriteLine("loading: " + scene.loading.loadingText.text + " bar " + (int)scene.loading.loadingFillBar.sizeDelta.x);
        }
        Console.WriteLine("state " + StateManager.Instance.gameState + " after " + waited.ToString("0.0") + " s, home UI active " + scene.ui.UIHome.activeSelf);
        return StateManager.Instance.gameState == GAME_STATE.HOME ? 0 : 1;
    }
}
