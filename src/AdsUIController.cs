/*
 * Shows a timed ad prompt that offers either a revive or a coin reward, and reports the result
 * through game events. ShowAdsRevive or ShowAdsReward opens the panel, stores the pending kind in
 * ads and starts CountdownStart. The player's button leads to ButtonAdsClick, and a countdown that
 * runs out leads to ExitClick; both paths stop the same stored coroutine and close the panel. A
 * revive is offered once per game, because AdsInitial resets canRevive on each game start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class AdsUIController : MonoBehaviour
{
    public float timeCoundown = 10;
    [Range(0, 100)]
    public float probabilityRevive = 100;
    [Range(0, 100)]
    public float ProbabilityReward = 100;
    public int numberCoinReward=100;
    public GameObject UI_Ads;
    public Button buttonClick;
    public Text textDecripttion;
    public Text textCoundown;


    bool canRevive = true;
    TypeAds ads;
    IEnumerator coroutineCountdown;
    /// <summary>
    /// Coin amount for the pending reward, copied from numberCoinReward when the prompt opens and
    /// read later by GetCoinSucceed.
    /// </summary>
    int numberCoin;

    void Awake()
    {
        StateManager.Instance.OnStateGameStart += AdsInitial;
        buttonClick.onClick.AddListener(ButtonAdsClick);
        EventManager.StartListening(ServiceCallBackEvent.REWARD_SUCCESS, GetCoinSucceed);
    }

    void AdsInitial()
    {
        canRevive = true;
    }

    enum TypeAds
    {
        Revive,
        Reward
    }

    public void ShowAdsRevive()
    {
        if (canRevive)
        {
            UI_Ads.SetActive(true);
            canRevive = false;
            ads = TypeAds.Revive;
            textDecripttion.text = "REVIVE NOW !";
            coroutineCountdown = CountdownStart();
            StartCoroutine(coroutineCountdown);
        }
        else
        {
            // A second revive request in the same game is refused at once, without showing the
            // panel.
            EventGame.Instance.PostNotification(EVENT_TYPE.REVIVE_FAIL, this);
        }
    }

    public void ShowAdsReward()
    {
        UI_Ads.SetActive(true);
        numberCoin = numberCoinReward;
        ads = TypeAds.Reward;
        textDecripttion.text = "GET " + numberCoin.ToString() + " COIN NOW !";
        coroutineCountdown = CountdownStart();
        StartCoroutine(coroutineCountdown);
    }
	
	IEnumerator CountdownStart()
    {
        float _timeCoundown = timeCoundown;
        while (true)
        {
            _timeCoundown -= Time.deltaTime;
            textCoundown.text = ((int)(_timeCoundown)).ToString();
            // The cast truncates. With timeCoundown at 10, the text reads 9 after the first frame,
            // and the prompt closes once less than one second remains, which is roughly nine
            // seconds.
            if ((int)(_timeCoundown) <= 0)
            {
                ExitClick();
                yield break;
            }
            yield return null;
        }
    }

    public void ButtonAdsClick()
    {
        UI_Ads.SetActive(false);
        // Stopping the countdown here keeps it from calling ExitClick later, which would post
        // REVIVE_FAIL after the player has accepted.
        StopCoroutine(coroutineCountdown);
        switch (ads)
        {
            case TypeAds.Revive:
                CallProcessAds();
                ReviveSucced();
                break;
            case TypeAds.Reward:
                CallProcessAds();
                GetCoinSucceed();
                break;
        }
    }

    public void ExitClick()
    {
        StopCoroutine(coroutineCountdown);
        if (ads == TypeAds.Revive)
        {
            EventGame.Instance.PostNotification(EVENT_TYPE.REVIVE_FAIL, this);
        }
        UI_Ads.SetActive(false);
    }

    void CallProcessAds()
    {
    }

    void ReviveSucced()
    {
        EventGame.Instance.PostNotification(EVENT_TYPE.REVIVE_SUCCEED, this);
    }

    void GetCoinSucceed()
    {
        FindObjectOfType<UICoin>().AddCoin(numberCoin);
        GameManager.Instance.TotalCoinUpdate(GameManager.Instance.TotalCoin + numberCoin);
        AudioManager.Instance.SoundCoinRun();
    }

    void OnDisable()
    {
        
    }
}
