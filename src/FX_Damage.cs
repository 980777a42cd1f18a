/*
 * Particle projectile that reacts to its first particle collision with an object. It spawns a
 * pooled explosion at the hit point carrying this damage value, despawns itself and plays the
 * explosion sound.
 */
using UnityEngine;

public class FX_Damage: MonoBehaviour
{
    public GameObject explosion;
    public int damage = 1;
    private ParticleCollisionEvent[] collisionsEvent = new ParticleCollisionEvent[16];
    private void OnParticleCollision(GameObject other)
    {
        int safeLength = GetComponent<ParticleSystem>().GetSafeCollisionEventSize();

        // The buffer is resized to the size the particle system reports as safe, so
        // GetCollisionEvents has room for every event.
        collisionsEvent = new ParticleCollisionEvent[safeLength];

        int numCollisionEvents = GetComponent<ParticleSystem>().GetCollisionEvents(other.gameObject, collisionsEvent);
        int i = 0;
        // Only the first event is handled because the body returns; with zero events nothing
        // happens.
        while (i < numCollisionEvents)
        {
            GameObject gameObjectSpawn = SmartPool.Spawn(explosion, collisionsEvent[i].intersection, Quaternion.identity);
            gameObjectSpawn.GetComponent<Explosion>().Damage = damage;
            SmartPool.Despawn(this.gameObject);
            AudioManager.Instance.SoundExplosionMetrol();
            return;
        }
    }
}
