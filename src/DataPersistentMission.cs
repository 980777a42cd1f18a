/// <summary>
/// Lives and score carried across the missions of one game.
/// </summary>
public class DataPersistentMission
{
    public int live;
    public int totalScore;
}
