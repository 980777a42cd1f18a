/*
 * Pooled particle effect that replays each time it is enabled and returns itself to SmartPool
 * after timeAlive seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class FX_AutoDeactive : MonoBehaviour
{
    ParticleSystem fx;
    public float timeAlive = 0.2f;
    private void Awake()
    {
        fx = GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        fx.Play();
        StartCoroutine(DeactiveByTime(timeAlive));
    }

    IEnumerator DeactiveByTime(float time)
    {
        yield return new WaitForSeconds(time);
        SmartPool.Despawn(gameObject);
    }
}
