/// <summary>
/// Game states; StateManager raises an event for LOADING but never stores it.
/// </summary>
public enum GAME_STATE
{
    NONE,
    LOADING,
    HOME,
    GAMESTART,
    VICTORY,
    GAMEOVER
}
