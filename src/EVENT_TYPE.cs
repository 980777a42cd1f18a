/// <summary>
/// Events posted through EventGame. NONE posts nothing.
/// </summary>
public enum EVENT_TYPE
{
    NONE,
    GAME_RESTART,
    GAME_END,
    PLAYER_DEAD,
    REVIVE_SUCCEED,
    REVIVE_FAIL,
    LOADING_FINISH,
    STAGE_ACTIVE,
    STAGE_END,
    ENEMY_DEAD,
    ENEMY_BASE_DEAD,
    BUY_PENDING
}
