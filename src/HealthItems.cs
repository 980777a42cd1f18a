/*
 * Health pickup that, on touching the player, adds numberHealthRestore to the player's health,
 * hides itself and refreshes the health UI.
 */
using UnityEngine;

public class HealthItems : MonoBehaviour
{
    public int numberHealthRestore = 1;
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == TagManagers.PlayerTag)
        {
            coll.GetComponent<HealthController>().CurrentHealth += numberHealthRestore;
            gameObject.SetActive(false);
            FindObjectOfType<UIManager>().UIHealthUpdate();
        }
    }
}
