using UnityEngine;

/// <summary>
/// An enemy a stage may spawn; priority is how many chances it has in the random pick.
/// </summary>
[System.Serializable]
public class EnemyProperty
{
    public GameObject prefabEnemy;
    public int priority = 1;
}
