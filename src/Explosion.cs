using System.Collections;
using UnityEngine;

public class Explosion : MonoBehaviour {
    [Header("Component Field")]
    public GameObject fx;
    public LayerMask layerInteract;
    public float timeLife = 1;
    /// <summary>
    /// Damage this explosions, is value from attack Object
    /// </summary>
    private int damage;
    /// <summary>
    /// Write-only. It must be set before contact, or hits deal 0.
    /// </summary>
    public int Damage { set => damage = value; }
    // Use this for initialization
    void OnEnable () {
        // Runs each time the object comes out of the pool: spawns the effect and schedules its own
        // return after timeLife.
        SmartPool.Spawn(fx, transform.position,fx.transform.rotation);
        StartCoroutine(ReturnPool(timeLife));
	}
    //this pool return function in timelife
    IEnumerator ReturnPool(float wait)
    {
        yield return new WaitForSeconds(wait);
        SmartPool.Despawn(gameObject);
    }
	void OnTriggerEnter2D(Collider2D coll)
    {
        //it check enemy to this damage explosion
        if ((layerInteract & (1 << coll.gameObject.layer)) > 0)
        {
            if (coll.gameObject.GetComponent<HealthController>())
            {
                //lose damage
                coll.gameObject.GetComponent<HealthController>().CurrentHealth -= damage;
            }
        }
    }
}
