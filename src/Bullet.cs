/*
 * Base for pooled projectiles: it holds damage and two layer masks, merges them into layerInteract
 * in Awake, and OnStart restarts an optional Rotate component.
 */
using UnityEngine;

[System.Serializable]
public class Bullet : MonoBehaviour
{
    //for gun
    public int damage;
    public LayerMask layerDeactive;
    public LayerMask layerDamage;
    protected LayerMask layerInteract;

    Rotate rotate;

    void Awake()
    {
        rotate = GetComponent<Rotate>();
        layerInteract =layerDeactive|layerDamage;
    }

    public virtual void OnStart()
    {
        if (rotate != null)
        {
            rotate.Start();
        }
    }
}
