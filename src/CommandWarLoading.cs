/*
 * Shows the loading UI when the game enters the LOADING state, which this component itself sets on
 * Awake.
 */
using UnityEngine;

public class CommandWarLoading : MonoBehaviour
{
    UILoadingProcess uiLoading;
private void Awake()
    {
        // The true argument includes inactive children, since the UI's parent is only activated in
        // Loading.
        uiLoading = GetComponentInChildren<UILoadingProcess>(true);
        // The subscription comes first so the handler is in place when the state is set on the
        // next line.
        StateManager.Instance.OnStateGameLoading += Loading;
        StateManager.Instance.SetStateGame(GAME_STATE.LOADING);
    }

    public void Loading()
    {
        uiLoading.transform.parent.gameObject.SetActive(true);
        uiLoading.InitalLoadUIStartGame();
    }
}
