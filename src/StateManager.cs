using UnityEngine;

/// <summary>
/// Holds the game state and raises one event per state change. VICTORY and GAMEOVER both raise
/// OnStageGameEnd, after gameState is set, so handlers can tell them apart.
/// </summary>
public class StateManager : MonoBehaviour
{
    public delegate void StateGameHandle();
    public event StateGameHandle OnStateGameLoading;
    public event StateGameHandle OnStateGameHome;
    public event StateGameHandle OnStateGameStart;
    public event StateGameHandle OnStageGameEnd;

    public GAME_STATE gameState = GAME_STATE.NONE;

    private static StateManager instance;

    public static StateManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = SingletonManager.AddComponent<StateManager>();
            }
            return instance;
        }
    }

    public void SetStateGame(GAME_STATE newState)
    {
        // LOADING only raises its event and keeps the state, so LOADING_FINISH can tell the first
        // load (NONE) from a mission's (GAMESTART).
        if (newState == GAME_STATE.LOADING)
        {
            if (OnStateGameLoading != null) OnStateGameLoading();
            return;
        }
        gameState = newState;
        switch (newState)
        {
            case GAME_STATE.HOME:
                if (OnStateGameHome != null) OnStateGameHome();
                break;
            case GAME_STATE.GAMESTART:
                if (OnStateGameStart != null) OnStateGameStart();
                break;
            case GAME_STATE.VICTORY:
            case GAME_STATE.GAMEOVER:
                if (OnStageGameEnd != null) OnStageGameEnd();
                break;
        }
    }
}
