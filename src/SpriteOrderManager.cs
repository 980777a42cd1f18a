/*
 * Hands out rising sorting orders to enemies and falling ones to walls from one lazily created
 * instance.
 */
using UnityEngine;
public class SpriteOrderManager : MonoBehaviour {

    private static SpriteOrderManager instance;
    public static SpriteOrderManager Instance {
        get {
			if (instance == null)
			{
				// Created on first access, it survives scene loads and hooks its counter reset to
				// StateManager's stage-end event.
				instance = new GameObject ("SpriteOrdermanager").AddComponent<SpriteOrderManager> ();
				DontDestroyOnLoad(instance);
				StateManager.Instance.OnStageGameEnd += instance.ResetLayerWall;
			}
            return instance;
        }
        set {

        }
    }

	int orderForEnemy = 0;
	int orderForWall = 0;
	const int offset = 30;
	public int RequestSortingLayerEnemy()
	{
		// Enemies receive 30, 60, 90 and so on.
		orderForEnemy += offset;
		return orderForEnemy;
	}
	public int RequestSortingLayerWall()
	{
		// Walls get -5, -10… Both counters are reset at stage game end.
		orderForWall-=5;
		return orderForWall;
	}
	void ResetLayerWall()
	{
		orderForWall = 0;
		orderForEnemy = 0;
	}
}
