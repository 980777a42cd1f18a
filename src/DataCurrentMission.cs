/*
 * Per-mission score record; the constructor stores the mission index and starts score and highest
 * combo at zero.
 */
using UnityEngine;

public struct DataCurrentMission
{
    public int missionIndex;
    public int totalScoreSingleMission;
    public int highestComboGain;

    public DataCurrentMission(int missionLoad)
    {
        missionIndex = missionLoad;
        totalScoreSingleMission = 0;
        highestComboGain = 0;
    }
}
