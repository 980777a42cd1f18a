/*
 * Singleton that runs a play session: it loads mission scenes, spawns and respawns the chosen
 * character, tracks lives and score, and keeps the player's profile as JSON in PlayerPrefs. Awake
 * subscribes it to EventGame notifications (restart, end, death, revive results) and to
 * StateManager's start and end callbacks, so most of its work starts from outside through OnEvent,
 * InitalGamePlay and GameEndProcess. State is split three ways: playerGameData is the saved
 * profile, dataPersistentMission holds lives and run score until a restart or end resets it, and
 * dataCurrentMission holds per-mission score and combo and is replaced on every LoadScence. A
 * player death goes through PlayerDeadProcess to a respawn, a revive ad offer or the game-over
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DebugLog;

public class GameManager : MonoBehaviour, IListener
{
    /// <summary>
    /// Lives for each new run; dataPersistentMission.live is reset to this in Awake, on
    /// GAME_RESTART and on GAME_END.
    /// </summary>
    public int maxLive = 3;
    /// <summary>
    /// Points per combo step, added once on victory: a HighestCombo of 5 with the default 10 adds
    /// 50.
    /// </summary>
    public int bonusComboScore = 10;
    public Characters characterSelect;

    /// <summary>
    /// Set only by the first Awake; any later copy destroys itself.
    /// </summary>
    private static GameManager instance;

    private Transform player;
    private Transform posSpawnPlayer;
    private Transform posResplawPlayer;
    /// <summary>
    /// Half the visible width of the main camera in world units, computed in Awake.
    /// </summary>
    private float rangeCamera;

    /// <summary>
    /// Snapshots taken just before the profile is updated at game end, so end screens can compare
    /// the old value with the new one.
    /// </summary>
    private int lastTotalScore;
    private int lastHighScore;
    private CommandoWarPlayerGameData playerGameData;
    private DataPersistentMission dataPersistentMission;
    private DataCurrentMission dataCurrentMission;
    private UIManager uiManager;
    private AdsUIController adsUI;

    private Characters currentCharacterSelect;

    /// <summary>
    /// Handles are kept so that GAME_END can stop a pending respawn, ad offer or game-over.
    /// </summary>
    private IEnumerator coroutineWaitSpawnPlayer;
    private IEnumerator coroutineWaitGameOver;
    private IEnumerator coroutineWaitCallAds;

    /// <summary>
    /// PlayerPrefs key that holds the whole profile as one JSON string.
    /// </summary>
    public const string const_persistentDataString = "PersistentData";

    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Best run score, which only changes on game over in UpdateData.
    /// </summary>
    public int HightScore
    {
        get
        {
            return playerGameData.highScore;
        }
    }

    public int CurrentScore
    {
        get
        {
            return dataPersistentMission.totalScore;
        }
        set
        {
            // Both deltas are taken before totalScore is overwritten: with total 120 and value
            // 150, 30 goes to the mission score and the UI counter, then the total becomes 150.
            dataCurrentMission.totalScoreSingleMission += value - CurrentScore;
            uiManager.currentScore.AddSccore(value - CurrentScore);
            dataPersistentMission.totalScore = value;
        }
    }

    /// <summary>
    /// Sums the saved best score of each completed mission; an empty list gives 0.
    /// </summary>
    public int TotalScoreAllMissions
    {
        get
        {
            int total = 0;
            for (int i = 0; i < playerGameData.highScoreMissions.Count; i++)
            {
                total += playerGameData.highScoreMissions[i];
            }
            return total;
        }
    }

    public int LastTotalScoreAllMissions
    {
        get
        {
            return lastTotalScore;
        }
    }

    public int LastHighScore
    {
        get
        {
            return lastHighScore;
        }
    }

    public int HighestCombo
    {
        get
        {
            return dataCurrentMission.highestComboGain;
        }

        set
        {
            dataCurrentMission.highestComboGain = value;
        }
    }

    public int TotalLevelUnlock
    {
        get
        {
            return playerGameData.totalMissionUnlock;
        }
    }

    public int TotalCoin
    {
        get
        {
            return playerGameData.totalCoin;
        }
        // Changes the profile only in memory; the value is written when SaveData next runs.
        set
        {
            playerGameData.totalCoin = value;
        }
    }

    public int CurrentMission
    {
        get
        {
            return dataCurrentMission.missionIndex;
        }
    }

    public float RangeCamera
    {
        get
        {
            return rangeCamera;
        }
    }

    /// <summary>
    /// Null until the tagged player is found in Awake or SelectCharacters creates one.
    /// </summary>
    public Transform playerTranform
    {
        get
        {
            return player;
        }
    }

    /// <summary>
    /// A second instance destroys itself and the first one is kept. The camera range is
    /// recomputed on every Awake.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            // These lookups run once, because the object survives scene loads through
            // DontDestroyOnLoad.
            uiManager = FindObjectOfType<UIManager>();
            adsUI = FindObjectOfType<AdsUIController>();
            GameObject playerGo = GameObject.FindGameObjectWithTag(TagManagers.PlayerTag);
            if (playerGo)
            {
                player = playerGo.transform;
            }

            EventGame.Instance.AddListener(EVENT_TYPE.GAME_RESTART, this);
            EventGame.Instance.AddListener(EVENT_TYPE.GAME_END, this);
            EventGame.Instance.AddListener(EVENT_TYPE.PLAYER_DEAD, this);
            EventGame.Instance.AddListener(EVENT_TYPE.REVIVE_SUCCEED, this);
            EventGame.Instance.AddListener(EVENT_TYPE.REVIVE_FAIL, this);

            StateManager.Instance.OnStateGameStart += InitalGamePlay;
            StateManager.Instance.OnStageGameEnd += GameEndProcess;

            // The profile is loaded before anything reads it, because InitalGamePlay and the score
            // properties use it.
            InitialDataPlayer();

            dataPersistentMission = new DataPersistentMission();
            dataPersistentMission.live = maxLive;

            dataCurrentMission = new DataCurrentMission();
            currentCharacterSelect = Characters.None;

            // Spawn and respawn points are taken from the CameraMove on the main camera.
            posSpawnPlayer = Camera.main.GetComponent<CameraMove>().posStart;
            posResplawPlayer = Camera.main.GetComponent<CameraMove>().posRespawn;

            // The handles are primed here so that the StopCoroutine calls for GAME_END get an
            // enumerator even if no death has happened yet.
            coroutineWaitSpawnPlayer = RespawnPlayer();
            coroutineWaitCallAds = WaitToCallAds();

            DontDestroyOnLoad(instance.gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
        // With orthographicSize 5 on a 1920x1080 screen this gives 5 * 1920 / 1080, about 8.89.
        rangeCamera = Camera.main.orthographicSize * Screen.width / Screen.height;
    }

    /// <summary>
    /// Loading the mission already recorded restarts it through the GAME_RESTART event instead of
    /// reloading. Otherwise it unloads the previous mission scene (none while CurrentMission is 0)
    /// and adds the new one additively, so the scene holding this object stays loaded.
    /// </summary>
    public void LoadScence(int missionLoad)
    {
        if (missionLoad == CurrentMission)
        {
            RestartScence();
        }
        else
        {
            if (CurrentMission > 0)
            {
                if (CurrentMission < 10)
                {
                    SceneManager.UnloadScene("Mission0" + CurrentMission);
                }
                else
                {
                    SceneManager.UnloadScene("Mission" + CurrentMission);
                }
            }
            Resources.UnloadUnusedAssets();
            // Single-digit missions get a leading zero: 3 loads "Mission03" and 12 loads
            // "Mission12".
            if (missionLoad < 10)
            {
                SceneManager.LoadScene("Mission0" + missionLoad, LoadSceneMode.Additive);
            }
            else
            {
                SceneManager.LoadScene("Mission" + missionLoad, LoadSceneMode.Additive);
            }
        }

        // Per-mission score and combo start fresh in both branches.
        dataCurrentMission = new DataCurrentMission(missionLoad);
    }

    private void RestartScence()
    {
        EventGame.Instance.PostNotification(EVENT_TYPE.GAME_RESTART, this);
    }

    /// <summary>
    /// Replaces any current player with the prefab at Resources/Characters/ named after the enum
    /// value; it stays inactive until InitalGamePlay places and shows it.
    /// </summary>
    public void SelectCharacters(Characters newCharacter)
    {
        if (player != null)
        {
            Destroy(player.gameObject);
            Resources.UnloadUnusedAssets();
        }

        currentCharacterSelect = newCharacter;
        GameObject playerLoadFromResource = Instantiate(Resources.Load("Characters/" + currentCharacterSelect.ToString()) as GameObject);
        player = playerLoadFromResource.transform;
        player.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on StateManager's game-start callback: it places the player at the start point, records
    /// this mission as last played and saves at once.
    /// </summary>
    private void InitalGamePlay()
    {
        uiManager.SetLiveUI(dataPersistentMission.live);

        player.position = posSpawnPlayer.position;
        player.gameObject.SetActive(true);
        playerGameData.lastMissionPlay = CurrentMission;
        SaveData();

        Camera.main.GetComponent<CameraMove>().InitalMoveCamera(player);
    }

    /// <summary>
    /// With 3 lives the player respawns and 2 remain. On the last life nothing is subtracted: a
    /// revive ad is offered with a chance of probabilityRevive percent (30 means about 30 draws in
    /// 100), otherwise the game-over path starts.
    /// </summary>
    private void PlayerDeadProcess()
    {
        if (dataPersistentMission.live > 1)
        {
            RevivePlayer();
            dataPersistentMission.live -= 1;
            StartCoroutine(DelayShowAds());
        }
        else
        {
            if (Random.Range(0f, 100f) < adsUI.probabilityRevive)
            {
                coroutineWaitCallAds = WaitToCallAds();
                StartCoroutine(coroutineWaitCallAds);
            }
            else
            {
                ShowGameOver();
            }
        }
        uiManager.SetLiveUI(dataPersistentMission.live);
    }

    /// <summary>
    /// Two seconds after a death that still has lives left, it raises ServiceEvent.PLAYER_DEAD
    /// through EventManager.
    /// </summary>
    IEnumerator DelayShowAds()
    {
        yield return new WaitForSeconds(2f);
        EventManager.TriggerEvent<ServiceEvent>(ServiceEvent.PLAYER_DEAD);
    }

    private void RevivePlayer()
    {
        // A fresh enumerator is made each time because one that has run to the end cannot be
        // started again.
        coroutineWaitSpawnPlayer = RespawnPlayer();
        StartCoroutine(coroutineWaitSpawnPlayer);
    }

    private void ShowGameOver()
    {
        coroutineWaitGameOver = WaitForGameOver();
        StartCoroutine(coroutineWaitGameOver);
    }

    /// <summary>
    /// Waits until something else deactivates the player, then one more second, then shows the
    /// player at the respawn point with ActiveProtected and resets the health UI.
    /// </summary>
    IEnumerator RespawnPlayer()
    {
        while (player.gameObject.activeSelf) // Doi cho den khi animstate chet transition xong
        {
            yield return null;
        }

        yield return new WaitForSeconds(1.0f);
        player.position = posResplawPlayer.position;
        player.gameObject.SetActive(true);
        player.GetComponent<CharacterController>().ActiveProtected();
        uiManager.InitialUIHealth();
    }

    /// <summary>
    /// Uses the same wait for deactivation, so the revive ad only opens after the death has
    /// finished playing.
    /// </summary>
    IEnumerator WaitToCallAds()
    {
        while (player.gameObject.activeSelf) // Doi cho den khi animstate chet transition xong
        {
            yield return null;
        }
        adsUI.ShowAdsRevive();
    }

    /// <summary>
    /// After two seconds it switches to GAMEOVER, unless the state has already moved to HOME.
    /// </summary>
    IEnumerator WaitForGameOver()
    {
        yield return new WaitForSeconds(2.0f);
        if (StateManager.Instance.gameState != GAME_STATE.HOME)
        {
            StateManager.Instance.SetStateGame(GAME_STATE.GAMEOVER);
        }
    }

    /// <summary>
    /// The coin total changes in the profile and the UI but is not saved here.
    /// </summary>
    public void AddCoin(int value)
    {
        TotalCoin += value;
        uiManager.currentCoin.AddSccore(value);
    }

    /// <summary>
    /// Only completing the highest unlocked mission unlocks the next one; replaying an earlier
    /// mission changes nothing.
    /// </summary>
    private void CheckUnlockNewMission(int currentMissionComplete)
    {
        if (currentMissionComplete == playerGameData.totalMissionUnlock)
        {
            playerGameData.totalMissionUnlock++;
        }
    }

    /// <summary>
    /// A mission below the unlock count already has a score at index mission-1, which is replaced
    /// only if beaten. Otherwise the score is appended, so for mission 3 with totalMissionUnlock 3
    /// it becomes element 2.
    /// </summary>
    private void UpdateScoreCompleteMission(int currentMissionComplete)
    {
        if (currentMissionComplete < playerGameData.totalMissionUnlock)
        {
            if (playerGameData.highScoreMissions[currentMissionComplete - 1] < dataCurrentMission.totalScoreSingleMission)
            {
                playerGameData.highScoreMissions[currentMissionComplete - 1] = dataCurrentMission.totalScoreSingleMission;
                Debug.Log("<color=violet> new score mission" + dataCurrentMission.totalScoreSingleMission + "</color>");
            }
        }
        else
        {
            playerGameData.highScoreMissions.Add(dataCurrentMission.totalScoreSingleMission);
            Debug.Log("<color=violet> new score mission " + dataCurrentMission.totalScoreSingleMission + "</color>");
        }
    }

    /// <summary>
    /// Uses the saved profile if the key exists; otherwise it creates one starting at mission 1
    /// with one mission unlocked and saves it at once.
    /// </summary>
    private void InitialDataPlayer()
    {
        playerGameData = new CommandoWarPlayerGameData();
        if (PlayerPrefs.HasKey(const_persistentDataString))
        {
            string s = PlayerPrefs.GetString(const_persistentDataString);
            playerGameData = JsonUtility.FromJson<CommandoWarPlayerGameData>(s);
        }
        else
        {
            playerGameData.highScore = 0;
            playerGameData.highScoreMissions = new List<int>();
            playerGameData.lastMissionPlay = 1;
            playerGameData.totalMissionUnlock = 1;
            SaveData();
        }
    }

    /// <summary>
    /// The whole profile is serialised each time, so every change held in memory is written
    /// together.
    /// </summary>
    private void SaveData()
    {
        string data = JsonUtility.ToJson(playerGameData);
        PlayerPrefs.SetString(const_persistentDataString, data);
        LogStringEditor.Focus(this.gameObject.name, "Data updated!");
    }

    /// <summary>
    /// Branches on the state StateManager already holds, so it must run after the state is set to
    /// VICTORY or GAMEOVER.
    /// </summary>
    private void UpdateData()
    {
        playerGameData.lastMissionPlay = CurrentMission;
        if (StateManager.Instance.gameState == GAME_STATE.VICTORY)
        {
            // The combo bonus goes through the CurrentScore setter, so it also counts toward this
            // mission's score before that score is saved below.
            CurrentScore += HighestCombo * bonusComboScore;
            lastTotalScore = TotalScoreAllMissions;
            // UpdateScoreCompleteMission must run before CheckUnlockNewMission, because the unlock
            // count decides between replacing a score and appending one.
            UpdateScoreCompleteMission(CurrentMission);
            CheckUnlockNewMission(CurrentMission);
            // Totals are also stored under the leaderboard type names as separate PlayerPrefs
            // integers.
            PlayerPrefs.SetInt(Leaderboards.Type.TOTAL_SCORE.ToString(), TotalScoreAllMissions);
        }
        else if (StateManager.Instance.gameState == GAME_STATE.GAMEOVER)
        {
            lastHighScore = HightScore;
            if (CurrentScore > HightScore)
            {
                playerGameData.highScore = CurrentScore;
            }
            PlayerPrefs.SetInt(Leaderboards.Type.HIGHT_SCORE.ToString(), HightScore);
        }

        SaveData();
    }

    /// <summary>
    /// Unlike TotalCoin and AddCoin, this sets the coin total and saves it at once.
    /// </summary>
    public void TotalCoinUpdate(int value)
    {
        playerGameData.totalCoin = value;
        SaveData();
        LogStringEditor.Debug(value.ToString(), "Update coin suceed!");
    }

    /// <summary>
    /// Runs on StateManager's game-end callback: it saves results, clears pooled objects and hides
    /// the player, then raises the service event that matches the final state.
    /// </summary>
    private void GameEndProcess()
    {
        AudioManager.Instance.StopSoundBackground();
        UpdateData();
        uiManager.UIEndGameActive();
        SmartPool.ReturnPoolAll();
        Camera.main.GetComponent<CameraMove>().DeactiveMoveCamera();
        player.gameObject.SetActive(false);

        if (StateManager.Instance.gameState == GAME_STATE.GAMEOVER)
        {
            EventManager.TriggerEvent(ServiceEvent.GAMEOVER);
        }
        else if (StateManager.Instance.gameState == GAME_STATE.VICTORY)
        {
            EventManager.TriggerEvent(ServiceEvent.WINGAME);
        }
    }

    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        switch (Event_Type)
        {
            case EVENT_TYPE.GAME_END:
                // GAME_END resets lives and run score, hides the world and stops every pending
                // coroutine, so no respawn, ad or game-over fires after leaving.
                dataPersistentMission = new DataPersistentMission();
                dataPersistentMission.live = maxLive;
                Camera.main.GetComponent<CameraMove>().DeactiveMoveCamera();
                player.gameObject.SetActive(false);
                SmartPool.ReturnPoolAll();

                StopCoroutine(coroutineWaitSpawnPlayer);
                StopCoroutine(coroutineWaitCallAds);
                if (coroutineWaitGameOver != null)
                {
                    StopCoroutine(coroutineWaitGameOver);
                }
                break;
            case EVENT_TYPE.PLAYER_DEAD:
                PlayerDeadProcess();
                break;

            case EVENT_TYPE.GAME_RESTART:
                // A restart resets only lives and run score; per-mission data is replaced by
                // LoadScence.
                dataPersistentMission = new DataPersistentMission();
                dataPersistentMission.live = maxLive;
                break;

            case EVENT_TYPE.REVIVE_FAIL:
                ShowGameOver();
                break;

            case EVENT_TYPE.REVIVE_SUCCEED:
                RevivePlayer();
                break;
        }
    }
}
