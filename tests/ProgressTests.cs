/*
 * Checks how progress is kept: the save written on first start, lives, respawn and revive, combos,
 * victory rewards and game over. Tests read the save back through Saved, which parses the JSON
 * that GameManager stores in PlayerPrefs, and steer the player by moving its transform and setting
 * HealthController.CurrentHealth directly, timing the results with Run and RunUntil against
 * Time.time. Boot.Kill waits until the player is active and unprotected before each kill, so
 * repeated calls walk through consecutive deaths. Every test ends by requiring Host.Errors to be
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    /// <summary>
    /// Parses the saved progress the way GameManager stores it, so a test sees exactly what a later
    /// start would read.
    /// </summary>
    static CommandoWarPlayerGameData Saved()
    {
        return JsonUtility.FromJson<CommandoWarPlayerGameData>(PlayerPrefs.GetString(GameManager.const_persistentDataString));
    }

    [Fact]
    public void FirstStartWritesDefaultsAndALaterStartReadsThemBack()
    {
        GameScene scene = Boot.Start();
        CommandoWarPlayerGameData data = Saved();
        // With PlayerPrefs wiped, the first start is expected to write a save with one mission
        // unlocked, no scores and no coins.
        Assert.Equal(1, data.totalMissionUnlock);
        Assert.Empty(data.highScoreMissions);
        Assert.Equal(0, data.totalCoin);

        data.totalCoin = 700;
        data.totalMissionUnlock = 3;
        data.highScore = 300;
        data.highScoreMissions = new List<int> { 120, 90 };
        // The edited data is written back as JSON and the next boot keeps it, so these numbers
        // must reappear in the GameManager.
        PlayerPrefs.SetString(GameManager.const_persistentDataString, JsonUtility.ToJson(data));
        scene = Boot.StartMission(keepSave: true);

        Assert.Equal(700, GameManager.Instance.TotalCoin);
        Assert.Equal("700", scene.ui.currentCoin.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(300, GameManager.Instance.HightScore);
        // 210 is the sum of the two mission high scores, 120 + 90.
        Assert.Equal(210, GameManager.Instance.TotalScoreAllMissions);
        // totalMissionUnlock = 3 unlocks every level shown on the map.
        Assert.All(scene.levels, l => Assert.Equal("Unlocked", l.unLook.sprite.name));

        // A scene bringing its own GameManager leaves the kept one and its data in place.
        GameManager kept = GameManager.Instance;
        // A second GameManager added while one exists is expected to destroy its own object at
        // once, which Unity's equality reports as null.
        GameObject other = new GameObject("GameManager");
        other.AddComponent<GameManager>();
        Assert.True(other == null);
        Assert.True(GameManager.Instance == kept && kept != null);
        Assert.Equal(300, GameManager.Instance.HightScore);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DeathWithLivesRespawnsProtectedAndSpendsALife()
    {
        GameScene scene = Boot.StartMission();
        float serviceDead = 0f;
        // Listens on the plugin's bus, which Boot.Start resets, to time when PLAYER_DEAD is posted
        // there.
        EventManager.StartListening(ServiceEvent.PLAYER_DEAD, () => serviceDead = Time.time);
        Transform player = GameManager.Instance.playerTranform;
        player.position = new Vector3(-2f, player.position.y, 0f);

        float dead = Time.time;
        player.GetComponent<HealthController>().CurrentHealth = 0;
        Assert.True(Boot.RunUntil(() => !player.gameObject.activeSelf));
        float deactivated = Time.time;
        Assert.True(Boot.RunUntil(() => player.gameObject.activeSelf));
        // Precision 1 means the times are compared rounded to one decimal: the player returns
        // about 1 second after going inactive, and PLAYER_DEAD comes about 2 seconds after the
        // fatal hit.
        Assert.Equal(1f, Time.time - deactivated, 1);
        Assert.Equal(2f, serviceDead - dead, 1);
        // The player returns at the camera's respawn point, protected and with the shield
        // animation on.
        Assert.Equal(scene.cameraMove.posRespawn.position, player.position);
        Assert.True(player.GetComponent<HealthController>().isProtected);
        Assert.True(player.GetComponent<Animator>().GetBool(HashIDs.Instance.ShieldActiveBool));
        // While protected, a hit of 3 is expected to leave health at 10.
        player.GetComponent<HealthController>().CurrentHealth -= 3;
        Assert.Equal(10, player.GetComponent<HealthController>().CurrentHealth);
        Assert.Equal("x2", scene.ui.textLive.text);
        // Protection must have ended within 3.1 seconds of the respawn.
        scene.Run(3.1f);
        Assert.False(player.GetComponent<HealthController>().isProtected);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LastLifeOffersOneReviveThenGameOver()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        int fails = 0;
        GameScene.Listen(EVENT_TYPE.REVIVE_FAIL, () => fails++);
        // A score of 40 is set so the game-over screen and the saved high score can be checked
        // against it.
        GameManager.Instance.CurrentScore = 40;
        player.position = new Vector3(6f, player.position.y, 0f);
        for (int i = 0; i < 3; i++) Boot.Kill(player);
        // After three deaths the label reads x1 and the revive offer shows instead of a respawn;
        // one second in, its countdown reads 8.
        Assert.Equal("x1", scene.ui.textLive.text);
        Assert.True(scene.ads.UI_Ads.activeSelf);
        Assert.Equal("REVIVE NOW !", scene.ads.textDecripttion.text);
        scene.Run(1f);
        Assert.Equal("8", scene.ads.textCoundown.text);

        // Accepting the offer hides it and brings the player back; ten further seconds alive post
        // no REVIVE_FAIL.
        scene.ads.buttonClick.onClick.Invoke();
        Assert.False(scene.ads.UI_Ads.activeSelf);
        Assert.True(Boot.RunUntil(() => player.gameObject.activeSelf));
        scene.Run(10f);
        Assert.Equal(0, fails);

        // The next death posts REVIVE_FAIL at once and shows no offer, so a revive is offered only
        // once per game.
        Boot.Kill(player);
        Assert.Equal(1, fails);
        Assert.False(scene.ads.UI_Ads.activeSelf);
        // 1.9 seconds after that death the game is still running; with STAGE_ACTIVE posted and 0.2
        // seconds more it has reached GAMEOVER.
        scene.Run(1.9f);
        Assert.Equal(GAME_STATE.GAMESTART, StateManager.Instance.gameState);
        EventGame.Instance.PostNotification(EVENT_TYPE.STAGE_ACTIVE, null);
        scene.Run(0.2f);
        Assert.Equal(GAME_STATE.GAMEOVER, StateManager.Instance.gameState);
        // The 40 beats the empty high score and is kept in three places: GameManager, the
        // leaderboard key in PlayerPrefs and the saved data.
        Assert.Equal(40, GameManager.Instance.HightScore);
        Assert.Equal(40, PlayerPrefs.GetInt(Leaderboards.Type.HIGHT_SCORE.ToString()));
        Assert.Equal(40, Saved().highScore);
        Assert.True(scene.ui.UIGameOver.activeSelf);
        Assert.Equal("40", scene.ui.scoreGameOverText.text);
        Assert.Equal("40", scene.ui.highScoreGameOverText.text);
        Assert.True(scene.ui.GetComponent<Animator>().GetBool(HashIDs.Instance.UIHighScore));
        Assert.False(player.gameObject.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<GroupObstacles>());
        Assert.Empty(Object.FindObjectsOfType<EnemyGun>());
        // Game over removes the mission's obstacles and enemies and puts the camera back at x = 0;
        // three more seconds spawn no enemy.
        Assert.Equal(0f, scene.camera.transform.position.x);
        scene.Run(3f);
        Assert.Empty(Object.FindObjectsOfType<EnemyGun>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KillsWithinTimeComboCountUpAndTheBestIsKept()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        // Moving the player to x = 14 brings the camera to the two enemies of mission 1, which
        // RunUntil waits for.
        player.position = new Vector3(14f, player.position.y, 0f);
        Assert.True(Boot.RunUntil(() => Object.FindObjectsOfType<EnemyGun>().Length == 2));
        HealthController[] enemies = Object.FindObjectsOfType<EnemyGun>().Select(e => e.GetComponent<HealthController>()).ToArray();
        Animator anim = scene.combo.GetComponent<Animator>();

        enemies[0].CurrentHealth = 0;
        // Kills 0.8 seconds apart count up one combo; the 2 also becomes the best combo.
        Assert.Equal("COMBO X 1", scene.combo.textCombo.text);
        scene.Run(0.8f);
        enemies[1].CurrentHealth = 0;
        Assert.Equal("COMBO X 2", scene.combo.textCombo.text);
        Assert.Equal(2, GameManager.Instance.HighestCombo);
        scene.Run(0.8f);
        // The combo display is still on 0.8 seconds after the second kill and off 0.3 seconds
        // later.
        Assert.True(anim.GetBool(HashIDs.Instance.UIShowCombo));
        scene.Run(0.3f);
        Assert.False(anim.GetBool(HashIDs.Instance.UIShowCombo));

        // A third enemy, spawned from the pool well after the combo ended, starts the count again
        // at 1 while the best stays 2.
        GameObject third = SmartPool.Spawn(Object.FindObjectOfType<ResouresManager>().GetEnemy("Rifleman"), new Vector3(18f, 0f, 0f), Quaternion.identity);
        third.GetComponent<HealthController>().CurrentHealth = 0;
        Assert.Equal("COMBO X 1", scene.combo.textCombo.text);
        Assert.Equal(2, GameManager.Instance.HighestCombo);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void VictorySavesScoreUnlocksAndOffersAReward()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        player.position = new Vector3(14f, player.position.y, 0f);
        Assert.True(Boot.RunUntil(() => Object.FindObjectsOfType<EnemyGun>().Length == 2));
        foreach (EnemyGun enemy in Object.FindObjectsOfType<EnemyGun>()) enemy.GetComponent<HealthController>().CurrentHealth = 0;

        Boot.Win(scene);
        // After both enemies die, winning gives a score of 20, saved as mission 1's best, with
        // mission 2 unlocked and 20 on the TOTAL_SCORE leaderboard key.
        Assert.Equal(20, GameManager.Instance.CurrentScore);
        CommandoWarPlayerGameData data = Saved();
        Assert.Equal(new[] { 20 }, data.highScoreMissions);
        Assert.Equal(2, data.totalMissionUnlock);
        Assert.Equal(20, PlayerPrefs.GetInt(Leaderboards.Type.TOTAL_SCORE.ToString()));
        Assert.True(scene.ui.UIVictory.activeSelf);
        Assert.True(scene.ui.uiCoin.activeSelf);
        // Both enemies were killed in the same frame, which counts as a combo of 2.
        Assert.Equal("2", scene.ui.maxComboVictoryText.text);
        // The victory score counts up: still 0 after 0.6 seconds and 20 after 1.3, where the total
        // reads 20 as well.
        Assert.Equal("0", scene.ui.scoreVictory.GetComponent<UnityEngine.UI.Text>().text);
        scene.Run(0.6f);
        Assert.Equal("0", scene.ui.scoreVictory.GetComponent<UnityEngine.UI.Text>().text);
        scene.Run(0.7f);
        Assert.Equal("20", scene.ui.scoreVictory.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("20", scene.ui.totalScoreVictory.GetComponent<UnityEngine.UI.Text>().text);

        Assert.True(scene.ads.UI_Ads.activeSelf);
        Assert.Equal("GET 100 COIN NOW !", scene.ads.textDecripttion.text);
        // Taking the reward adds 100 coins to the save within the click; the coin display reaches
        // 100 a second later.
        scene.ads.buttonClick.onClick.Invoke();
        Assert.Equal(100, Saved().totalCoin);
        scene.Run(1f);
        Assert.Equal("100", Object.FindObjectOfType<UICoin>().score.GetComponent<UnityEngine.UI.Text>().text);

        // A lower score on a cleared mission keeps its best and unlocks nothing more; the map
        // clears the total high-score badge.
        Animator uiAnim = scene.ui.GetComponent<Animator>();
        Assert.True(uiAnim.GetBool(HashIDs.Instance.UITotalHighScore));
        scene.ui.BackToMapButton();
        Assert.False(uiAnim.GetBool(HashIDs.Instance.UITotalHighScore));
        scene.Step(Boot.Frame);
        scene.levels[0].OnPointerClick(null);
        Assert.True(Boot.RunUntil(() => scene.ui.UIGamePlay.activeSelf));
        Boot.Win(scene);
        // The replay wins with no kills, so its lower score leaves the best at 20 and the unlock
        // count at 2.
        Assert.Equal(new[] { 20 }, Saved().highScoreMissions);
        Assert.Equal(2, Saved().totalMissionUnlock);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReviveOfferRunsOutHomeCancelsGameOverAndANewGameOffersAgainThenReplays()
    {
        GameScene scene = Boot.StartMission();
        Transform player = GameManager.Instance.playerTranform;
        int fails = 0;
        GameScene.Listen(EVENT_TYPE.REVIVE_FAIL, () => fails++);
        for (int i = 0; i < 3; i++) Boot.Kill(player);
        // Left unanswered, the offer runs out within 9.5 seconds, posts one REVIVE_FAIL and hides.
        scene.Run(9.5f);
        Assert.Equal(1, fails);
        Assert.False(scene.ads.UI_Ads.activeSelf);
        // Home during the delay before game over cancels it: three seconds later the state is
        // still HOME and the game-over screen never showed.
        scene.ui.HomeButton();
        scene.Run(3f);
        Assert.Equal(GAME_STATE.HOME, StateManager.Instance.gameState);
        Assert.False(scene.ui.UIGameOver.activeSelf);

        // The same mission again: a restart, lives back and a fresh offer; a score of 0 beats nothing.
        scene.ui.PlayButton();
        scene.ui.SelectCharacter(1);
        player = GameManager.Instance.playerTranform;
        scene.Step(Boot.Frame);
        scene.levels[0].OnPointerClick(null);
        // Waits only until the loading screen is gone before the kills start.
        Assert.True(Boot.RunUntil(() => !scene.loading.gameObject.activeInHierarchy));
        for (int i = 0; i < 3; i++) Boot.Kill(player);
        // A new game offers a revive again; ExitClick declines it and the game goes over.
        Assert.True(scene.ads.UI_Ads.activeSelf);
        scene.ads.ExitClick();
        Assert.True(Boot.RunUntil(() => StateManager.Instance.gameState == GAME_STATE.GAMEOVER));
        // With a score of 0 the high-score flag on the UI animator stays off.
        Assert.False(scene.ui.GetComponent<Animator>().GetBool(HashIDs.Instance.UIHighScore));

        // Replay starts the mission over: the player at the start, lives back, data spawned anew.
        scene.ui.ReplayButton();
        // Replay starts the same mission over: the player back at x = -6, three lives, one
        // obstacle again and both enemies spawning when the player moves ahead.
        Assert.True(Boot.RunUntil(() => scene.ui.UIGamePlay.activeSelf));
        Assert.Equal(-6f, player.position.x, 3);
        Assert.Equal("x3", scene.ui.textLive.text);
        Assert.Single(Object.FindObjectsOfType<GroupObstacles>());
        player.position = new Vector3(14f, player.position.y, 0f);
        Assert.True(Boot.RunUntil(() => Object.FindObjectsOfType<EnemyGun>().Length == 2));
        Assert.Empty(Host.Errors);
    }
}
