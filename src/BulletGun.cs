/*
 * A straight bullet that moves along its local right axis with a limited lifetime. Each frame it
 * raycasts its step plus bulletWidth against both masks. A damage-layer hit subtracts health,
 * spawns optional explosion and hit effects, and the bullet keeps going. A deactivate-layer hit
 * snaps the bullet to the hit point and despawns it.
 */
using UnityEngine;

public class BulletGun : Bullet
{
    public float speed;
    [Header("Optional")]
    public GameObject explosion;
    public GameObject fx_Hit;

    public float bulletWidth = 4.8f;
    public float timeAlive = 1;
    RaycastHit2D raycastHit;
    float timeStart;
    float deltaMove;


    void OnEnable()
    {        
        // Lifetime restarts each time the pool reactivates the bullet.
        timeStart = Time.time;
    }

    void Update()
    {
        if (Time.time > timeStart + timeAlive)
        {
            SmartPool.Despawn(gameObject);
            return;
        }
        deltaMove = speed * Time.deltaTime;
        // For example, speed 100 and deltaTime 0.02 give a step of 2 and a ray length of 6.8 with
        // the default width.
        raycastHit = Physics2D.Raycast(transform.position, transform.right, deltaMove + bulletWidth, layerInteract);
        if (raycastHit)
        {
            if (((1 << raycastHit.transform.gameObject.layer) & layerDamage.value) > 0)
            {
                HealthController healthController = raycastHit.collider.gameObject.GetComponent<HealthController>();
                if (healthController != null)
                {                    
                    // Health is reduced here, and the optional explosion receives the same damage
                    // value as well.
                    healthController.CurrentHealth -= damage;
                }
                
                if (explosion)
                {
                   SmartPool.Spawn(explosion, raycastHit.point, Quaternion.identity).GetComponent<Explosion>().Damage = damage;
                }
                if (fx_Hit)//effect hit tank and wide
                {
                    SmartPool.Spawn(fx_Hit, raycastHit.point, Quaternion.identity).GetComponent<ParticleSystem>().Play();
                }
            }
            if (((1 << raycastHit.transform.gameObject.layer) & layerDeactive.value) > 0)//deactivebullet layer guns
            {
                //wide
                transform.position = raycastHit.point;
                SmartPool.Despawn(gameObject);
                return;
            }
            //moving
            transform.Translate(new Vector3(deltaMove, 0, 0));
        }
        else
        {
            transform.Translate(new Vector3(deltaMove, 0, 0));
        }
    }

    void OnDisable()
    {

        // MaxValue keeps the expiry test from passing until OnEnable sets a real start time.
        timeStart = float.MaxValue;
    }
}
