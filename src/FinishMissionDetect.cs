/*
 * When the player touches this trigger, the game switches to victory and the trigger deactivates,
 * so it fires once.
 */
using UnityEngine;

public class FinishMissionDetect : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
	{	
		if(other.tag ==TagManagers.PlayerTag)
		{
			StateManager.Instance.SetStateGame(GAME_STATE.VICTORY);
			gameObject.SetActive(false);
		}
	}
}
