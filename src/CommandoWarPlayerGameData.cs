using System.Collections.Generic;

/// <summary>
/// Saved progress, stored as JSON under GameManager.const_persistentDataString.
/// </summary>
[System.Serializable]
public class CommandoWarPlayerGameData
{
    public int highScore;
    public List<int> highScoreMissions;
    public int lastMissionPlay;
    public int totalMissionUnlock;
    public int totalCoin;
}
