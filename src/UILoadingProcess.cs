/*
 * Plays a timed loading screen. FakeLoadingUI grows a fill bar from zero up to the width measured
 * in Awake and moves an avatar across in step with it. LoadTextChange cycles the dot text until
 * the shared isLoadFinish flag is set. After that it waits 0.5 s, posts LOADING_FINISH, resets the
 * bar and the avatar, and hides the parent object. InitalLoadUIStartGame starts both coroutines
 * together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILoadingProcess : MonoBehaviour {

    public Text loadingText;
    public RectTransform loadingFillBar;
    /// <summary>
    /// Start and end x positions of the avatar in world units; the distance between them is 11.132.
    /// </summary>
    private readonly float startPosAvatar=-5.932f;
    private readonly float endPosAvatar=5.2f;
    public GameObject avatarLoading;
    private float maxWidlth;
    private bool isLoadFinish;
    public float speedLoad=2;
    private float distanceRunAvatar;

    void Awake()
    {
        distanceRunAvatar=endPosAvatar-startPosAvatar;
        // Read in Awake, before any shrinking, so this is the bar's full layout width.
        maxWidlth=loadingFillBar.rect.width;
    }

    public void InitalLoadUIStartGame()
    {
        // Cleared before the coroutines start so the text loop runs on every new load.
        isLoadFinish=false;
        avatarLoading.SetActive(true);
        StartCoroutine(FakeLoadingUI());
        StartCoroutine(LoadTextChange());
    }
    private IEnumerator FakeLoadingUI()
    {
        loadingFillBar.sizeDelta = new Vector2(0, loadingFillBar.rect.height);
        while (loadingFillBar.rect.width < maxWidlth)
        {
            // Grows 100 × speedLoad width units per second. With speedLoad 2, a bar 600 wide fills
            // in 3 s.
            loadingFillBar.sizeDelta = new Vector2(Mathf.MoveTowards(loadingFillBar.sizeDelta.x, maxWidlth ,Time.deltaTime*100*speedLoad), loadingFillBar.sizeDelta.y);
            // The avatar's x is start + distance × fill fraction. At half fill that is -5.932 +
            // 11.132 × 0.5 = -0.366.
            avatarLoading.transform.position = new Vector2(startPosAvatar+distanceRunAvatar*loadingFillBar.sizeDelta.x/maxWidlth ,avatarLoading.transform.position.y);
            yield return null;
        }
        isLoadFinish=true;
    }
    private IEnumerator LoadTextChange()
    {
        // The flag is only checked after a full four-step cycle of 1.6 s. The event can therefore
        // come up to 1.6 s after the bar fills, plus the 0.5 s wait.
        while(!isLoadFinish)
        {
            loadingText.text="LOADING...";
            yield return new WaitForSeconds(0.4f);
            loadingText.text="LOADING..";
            yield return new WaitForSeconds(0.4f);
            loadingText.text="LOADING.";
            yield return new WaitForSeconds(0.4f);
            loadingText.text="LOADING..";
            yield return new WaitForSeconds(0.4f);
        }
        yield return new WaitForSeconds(0.5f);
        EventGame.Instance.PostNotification(EVENT_TYPE.LOADING_FINISH,this);
        // The avatar and the bar are reset before the parent is hidden, so the next load starts
        // from the empty position.
        avatarLoading.transform.position = new Vector2(startPosAvatar ,avatarLoading.transform.position.y);

        loadingFillBar.sizeDelta = new Vector2(0, loadingFillBar.sizeDelta.y);
        transform.parent.gameObject.SetActive(false);
    }
}
