/*
 * Manages the mission-select map. Awake collects every LevelSaga in the scene, sorts them by
 * level, resets each to its initial locked display and then hides the map. Each time the map is
 * enabled, the lowest TotalLevelUnlock missions are unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class UIMapController : MonoBehaviour {

    private LevelSaga[] missionsButton;

    void Awake()
    {
         missionsButton = FindObjectsOfType<LevelSaga>().OrderBy(x => x.GetComponent<LevelSaga>().level).ToArray();
         for(int i=0;i<missionsButton.Length;i++)
         {
             missionsButton[i].InitalMission(false);
         }
        gameObject.SetActive(false);
    }
    private void OnEnable()
    {
        CheckUnlockUIMission();
    }
    public void CheckUnlockUIMission()
    {
        int totalLevelUnlock=GameManager.Instance.TotalLevelUnlock;
        // Walks the array sorted by level, so a count of 3 unlocks the three lowest levels; the
        // count must not exceed the number of buttons.
        for(int i=0;i<totalLevelUnlock;i++)
        {
            missionsButton[i].UnlockMission();
        }
    }

}
