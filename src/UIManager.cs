/*
 * Central screen controller for the game UI. It drives an Animator with triggers and flags from
 * HashIDs, shows and hides panels, and reacts to button callbacks, to StateManager's home event,
 * and to the LOADING_FINISH event. A normal run goes through PlayButton, SelectCharacter (which
 * hooks the player's health), then LoadMap (which starts the loading screen and the scene load).
 * LOADING_FINISH in the GAMESTART state then opens the gameplay HUD, and UIEndGameActive later
 * picks the victory or game-over screen. The fields playerHealth, isPause and totalMission carry
 * state between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour,IListener {

    public GameObject UILoading;
    public GameObject UIHome;
    public GameObject UIGamePlay;
    public GameObject UIPause;
    public GameObject UIGameOver;
    public GameObject UIVictory;
    public GameObject uiCoin;
    public GameObject UIControl;
    public JoyStickManager joystickManager;
    public UIHealthController uiHealthController;
    public UIEndStage uiEndStage;
    public GameObject nextButton;
    [Header("Gameplay")]
    public Sprite[] avatarsSprite;
    public Image avatar;
    public Text textLive;
    public Text missionText;
    public SmartScore currentScore;
    public SmartScore currentCoin;
    [Header("Victory")]
    public SmartScore scoreVictory;
    public SmartScore totalScoreVictory;
    public Text maxComboVictoryText;
    [Header("GameOver")]
    public Text scoreGameOverText;
    public Text highScoreGameOverText;
    private Animator anim;
    private HealthController playerHealth;
    private int totalMission;
    private bool isPause;

    void Awake()
    {
        StateManager.Instance.OnStateGameHome += UIHomeActive;
        EventGame.Instance.AddListener(EVENT_TYPE.LOADING_FINISH,this);
        anim=GetComponent<Animator>();
        // Unscaled time keeps the UI animating while PauseButton holds Time.timeScale at 0.
        anim.updateMode=AnimatorUpdateMode.UnscaledTime;
        // The joystick stays hidden until PlayButton.
        if(joystickManager!=null) joystickManager.gameObject.SetActive(false);
        // Counts the LevelSaga components under this object, inactive ones included; NextButton
        // treats this count as the last mission number.
        totalMission=GetComponentsInChildren<LevelSaga>(true).Length;
    }

    //Button 
    public void PlayButton()
    {
        joystickManager.gameObject.SetActive(true);
        // The joystick object is shown but its component stays disabled until SelectCharacter
        // enables it.
        joystickManager.enabled = false;
        anim.SetTrigger(HashIDs.Instance.UISelectCharacterTrigger);
        AudioManager.Instance.SoundStageBackground();
    }
    public void BackButton()
    {
        anim.SetTrigger(HashIDs.Instance.UIBackTrigger);
    }

    public void SelectCharacter(int index)
    {
        // index picks the Characters value by its declared position; GetValue throws if index is
        // outside the enum. Index 1 selects the second declared value and, further down,
        // avatarsSprite[0].
        Characters team=(Characters) System.Enum.GetValues(typeof(Characters)).GetValue(index);
        GameManager.Instance.SelectCharacters(team);
        joystickManager.enabled=true;
        anim.SetTrigger(HashIDs.Instance.UISelectMapTrigger);

        SetAvatarBaseOnSelectCharacter(index);

        // Removes the handler from the previous player so that choosing again does not leave a
        // stale or duplicate subscription.
        if(playerHealth!=null)
        {
            playerHealth.OnStateDamage-=UIHealthUpdate;
        }
        playerHealth=GameManager.Instance.playerTranform.GetComponent<HealthController>();
        playerHealth.OnStateDamage+=UIHealthUpdate;
    }
    public void ResumeButton()
    {
        joystickManager.gameObject.SetActive(true);
        UIControl.gameObject.SetActive(true);
        // Control is handed back only if PauseButton took it away, so a player who had no control
        // before the pause stays without it.
        if(isPause)
        {
            GameManager.Instance.playerTranform.GetComponent<CharacterController>().ActiveControl();
            isPause=false;
        }
        AudioManager.Instance.ResumeSound();
        anim.SetTrigger(HashIDs.Instance.UIGamePlayTrigger);
        Time.timeScale = 1.0f;
        UIPause.SetActive(false);
        UIGamePlay.SetActive(true);
    }
    public void PauseButton()
    {
        AudioManager.Instance.StopSound();
        if(GameManager.Instance.playerTranform.GetComponent<CharacterController>().CanControl)
        {
            GameManager.Instance.playerTranform.GetComponent<CharacterController>().StopControll();
            isPause=true;
        }
        UIGamePlay.SetActive(false);
        UIPause.SetActive(true);
        joystickManager.gameObject.SetActive(false);
        anim.SetTrigger(HashIDs.Instance.UIPauseTriger);
        // Freezes scaled-time gameplay; the UI Animator keeps running because it uses unscaled
        // time.
        Time.timeScale = 0.0f;
    }

    public void HomeButton()
    {
        // Restores time first, since Home can be pressed from the pause screen while timeScale is
        // 0.
        Time.timeScale = 1.0f;
        isPause=false;
        nextButton.SetActive(true);
        UIHome.SetActive(true);
        UIPause.SetActive(false);
        UIGameOver.SetActive(false);
        UIVictory.SetActive(false);
        anim.SetTrigger(HashIDs.Instance.UIHomeTrigger);
        EventGame.Instance.PostNotification(EVENT_TYPE.GAME_END, this);
        StateManager.Instance.SetStateGame(GAME_STATE.HOME);
        EventManager.TriggerEvent(ServiceEvent.HOME);
        // Clears both high-score flags so the next end screen does not start with them raised.
        anim.SetBool(HashIDs.Instance.UITotalHighScore,false);
        anim.SetBool(HashIDs.Instance.UIHighScore,false);
    }
    public void NextButton()
    {
        UIVictory.SetActive(false);
        // On the last mission the Next button is hidden and the last mission is played again.
        if(GameManager.Instance.CurrentMission==totalMission)
        {
            nextButton.SetActive(false);
        }
        // With 10 missions, finishing mission 9 loads 10; finishing mission 10 gives Min(11, 10) =
        // 10, so mission 10 loads again.
        LoadMap(Mathf.Min(GameManager.Instance.CurrentMission+1,totalMission));
        anim.SetBool(HashIDs.Instance.UITotalHighScore,false);
    }
    public void ReplayButton()
    {
        UIGameOver.SetActive(false);
        // Reloads the current mission and clears the game-over high-score flag.
        LoadMap(GameManager.Instance.CurrentMission);
        anim.SetBool(HashIDs.Instance.UIHighScore,false);
    }
    public void BackToMapButton()
    {
        UIGameOver.SetActive(false);
        UIVictory.SetActive(false);
        anim.SetTrigger(HashIDs.Instance.UISelectMapTrigger);
        StateManager.Instance.SetStateGame(GAME_STATE.HOME);
        anim.SetBool(HashIDs.Instance.UITotalHighScore,false);
        anim.SetBool(HashIDs.Instance.UIHighScore,false);
    }

    public void LoadMap(int indexMission)
    {
        // The loading screen starts before the scene load is requested; its LOADING_FINISH event
        // later brings up the gameplay HUD.
        UILoading.GetComponent<CommandWarLoading>().Loading();
        GameManager.Instance.LoadScence(indexMission);
    }
    
    //UI change
    private void UIHomeActive()
    {
        uiCoin.SetActive(false);
        UIHome.SetActive(true);
        AudioManager.Instance.StopSoundBackground();
        anim.SetTrigger(HashIDs.Instance.UIHomeTrigger);
    }
    private void UIGamePlayActive()
    {
        joystickManager.gameObject.SetActive(true);
        AudioManager.Instance.SoundBackground();
        uiCoin.SetActive(false);
        UIControl.gameObject.SetActive(true);
        UIHome.SetActive(false);
        UIGamePlay.SetActive(true);
        anim.SetTrigger(HashIDs.Instance.UIGamePlayTrigger);
        // These checks allow the score displays to be left unassigned.
        if(currentScore)    currentScore.Inital(GameManager.Instance.CurrentScore);
        if(currentCoin)     currentCoin.Inital(GameManager.Instance.TotalCoin);
        // playerHealth must already be set by SelectCharacter when loading finishes in GAMESTART.
        uiHealthController.InitialHealth(playerHealth.MaxHealth);

        // Pads one-digit missions: 7 gives "Mission 07", 12 gives "Mission 12".
        if (GameManager.Instance.CurrentMission < 10) missionText.text = "Mission 0" + GameManager.Instance.CurrentMission.ToString();
        else missionText.text = "Mission " + GameManager.Instance.CurrentMission.ToString();
    }
    /// <summary>
    /// States other than VICTORY and GAMEOVER leave the screens unchanged.
    /// </summary>
    public void UIEndGameActive()
    {
        if(StateManager.Instance.gameState==GAME_STATE.VICTORY)
        {
            UIVictoryActive();
        }
        else if(StateManager.Instance.gameState==GAME_STATE.GAMEOVER)
        {
            UIGameOverActive();
        }
    }

    private void UIGameOverActive()
    {
        UIGamePlay.SetActive(false);
        UIGameOver.SetActive(true);
        anim.SetTrigger(HashIDs.Instance.UIGameOverTrigger);
        AudioManager.Instance.SoundGameOver();
        // The high-score flag is raised only when this run strictly beats the previous best.
        if(GameManager.Instance.LastHighScore<GameManager.Instance.CurrentScore)  anim.SetBool(HashIDs.Instance.UIHighScore,true);
        scoreGameOverText.text=GameManager.Instance.CurrentScore.ToString();
        highScoreGameOverText.text=GameManager.Instance.HightScore.ToString();
    }

    private void UIVictoryActive()
    {
        UIGamePlay.SetActive(false);
        UIVictory.SetActive(true);
        anim.SetTrigger(HashIDs.Instance.UIVictoryTrigger);
        maxComboVictoryText.text=GameManager.Instance.HighestCombo.ToString();
        // The display starts at the score without the combo bonus, and ShowBonusVictory adds the
        // bonus 0.7 s later. With score 1500, combo 5 and bonus 100, it shows 1000 and then adds
        // 500.
        scoreVictory.Inital(GameManager.Instance.CurrentScore-GameManager.Instance.HighestCombo*GameManager.Instance.bonusComboScore);
        totalScoreVictory.Inital(GameManager.Instance.LastTotalScoreAllMissions);
        StartCoroutine(ShowBonusVictory());
        uiCoin.SetActive(true);
        AudioManager.Instance.SoundWinGame();
        AdsUIController adsUI= GetComponent<AdsUIController>();
        // ProbabilityReward works as a percentage: a value of 30 shows the reward offer on about
        // 30% of victories.
        if(Random.Range(0f,100f)<adsUI.ProbabilityReward)
        {
            adsUI.ShowAdsReward();
        }
    }
    private IEnumerator ShowBonusVictory()
    {
        yield return new WaitForSeconds(0.7f);
        AudioManager.Instance.SoundCoinRun();
        // The total starts at the previous all-missions total and gains the difference, so a rise
        // from 8000 to 9500 adds 1500 and raises the total-high-score flag.
        if(GameManager.Instance.TotalScoreAllMissions>GameManager.Instance.LastTotalScoreAllMissions) anim.SetBool(HashIDs.Instance.UITotalHighScore,true);
        scoreVictory.AddSccore(GameManager.Instance.HighestCombo*GameManager.Instance.bonusComboScore);
        totalScoreVictory.AddSccore(GameManager.Instance.TotalScoreAllMissions - GameManager.Instance.LastTotalScoreAllMissions);
        
    }
    public void SetLiveUI(int live)
    {
        // Shows lives as, for example, "x3".
        textLive.text="x"+live.ToString();
    }
    public void InitialUIHealth()
    {
        // playerHealth stays null until a character has been selected.
        if(playerHealth!=null)
        {
            uiHealthController.InitialHealth(playerHealth.MaxHealth);
        }

    }
    public void ActiveEndStage(bool isFinish)
    {
        uiEndStage.ActiveAnimation(isFinish);
    }
    public void DeactiveEndStage()
    {
        uiEndStage.StopAnimation();
    }
    private void SetAvatarBaseOnSelectCharacter(int index)
    {
        // Character indices are offset by one from the sprite array, so index 0 would be outside
        // it.
        avatar.sprite=avatarsSprite[index-1];
    }

    public void UIHealthUpdate()
    {
        // Skipped while the bar is inactive, because Unity cannot start a coroutine on an inactive
        // object.
        if(playerHealth && uiHealthController.gameObject.activeSelf)    uiHealthController.ChangeHealth(playerHealth.CurrentHealth);
    }

    #region
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        if(Event_Type==EVENT_TYPE.LOADING_FINISH)
        {
            // The first finished load with no state yet moves the game to HOME. The check below
            // then fails, so the gameplay HUD is not opened in the same call.
            if(StateManager.Instance.gameState==GAME_STATE.NONE)
            {
               StateManager.Instance.SetStateGame(GAME_STATE.HOME);
            }
            if(StateManager.Instance.gameState==GAME_STATE.GAMESTART)
            {
                UIGamePlayActive();
            }
        }
    }
    #endregion
}
