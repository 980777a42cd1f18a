/*
 * A projectile that flies on a gravity arc and raycasts ahead each frame along its step. On
 * hitting a damage layer it spawns a pooled explosion carrying this shell's damage. On hitting a
 * deactivate layer it despawns. OnStart sets the launch velocity, so without it the shell starts
 * at rest and only falls. AngleAttack solves for the launch angle, in degrees, that reaches a
 * given offset at this speed and gravity.
 */
using UnityEngine;

public class BoomSkill : Bullet
{
    public float speed;
    public float gravity;

    public Explosion explosionDamage;
    RaycastHit2D raycastHit;

    Vector2 velocity;
    Vector3 deltaMove;

    public override void OnStart()
    {
        // Launch velocity points along the facing direction; for example, speed 10 at a facing of
        // 30 degrees gives (8.66, 5).
        velocity = transform.right * speed;
        base.OnStart();
    }

    // Update is called once per frame
    void Update()
    {
        // This frame's displacement; the raycast covers exactly this length, so the shell cannot
        // skip past a collider between frames.
        deltaMove = new Vector3(velocity.x * Time.deltaTime, velocity.y * Time.deltaTime, 0);
        raycastHit = Physics2D.Raycast(transform.position, deltaMove, deltaMove.magnitude,  layerDeactive | layerDamage);
        if (raycastHit)
        {

            AudioManager.Instance.SoundExplosionBoom();
            // Layer bitmask test: the hit object's layer bit is checked against the mask, and the
            // sound above plays on any hit.
            if (((1 << raycastHit.transform.gameObject.layer) & layerDamage.value) > 0)
            {
                var newBoom = SmartPool.Spawn(explosionDamage.gameObject, transform.position, Quaternion.identity);
                newBoom.GetComponent<Explosion>().Damage = damage;
            }
            // A hit that is only in the damage mask lets the shell keep flying through the target.
            if (((1 << raycastHit.transform.gameObject.layer) & layerDeactive.value) == 0)
            {
                transform.Translate(deltaMove, Space.World);
            }
            if (((1 << raycastHit.transform.gameObject.layer) & layerDeactive.value) > 0)
            {
                // A deactivate-layer hit removes the shell without moving it this frame.
                SmartPool.Despawn(gameObject);
            }
        }
        else
        {
            transform.Translate(deltaMove, Space.World);
        }
        // Gravity is added after the move, so each step uses the previous frame's velocity.
        velocity.y += gravity * Time.deltaTime;
    }
    // arctan((-|d|-sqrt(d^2-4*(1/2*g*d^2/v^2*(1/2*g*d^2/v^2-h))))/(g*d^2/v^2))

    public float AngleAttack(Vector3 distance)
    {
        // Discriminant of the quadratic in tan(angle), with coefficient a = g*d^2/(2v^2), as in
        // the formula above.
        float discriminant = distance.x * distance.x - 4 * (0.5f * gravity * distance.x * distance.x / (speed * speed) * (0.5f * gravity * distance.x * distance.x / (speed * speed) - distance.y));
        float Alpha;

        // With no real root, 45 is returned directly as degrees.
        if (discriminant <= 0)
            Alpha = 45;
        else
        {
            Alpha = Mathf.Atan((-Mathf.Abs(distance.x) - Mathf.Sqrt(discriminant)) / (gravity * distance.x * distance.x / (speed * speed)));
            if (Mathf.Cos(Alpha) <= 0)
            {
                // Falls back to the other root of the quadratic, then to 45 degrees; both paths
                // are converted to degrees below.
                Alpha = Mathf.Atan((-Mathf.Abs(distance.x) + Mathf.Sqrt(discriminant)) / (gravity * distance.x * distance.x / (speed * speed)));
                if (Mathf.Cos(Alpha) <= 0)
                {
                    Alpha = 45 * Mathf.Deg2Rad;
                }
            }
            Alpha *= Mathf.Rad2Deg;
        }

        return Alpha;
    }

}
