/*
 * Animates a health bar by scaling its x axis from 0 to 1. InitialHealth sets the pivot to the
 * left-middle so the bar shrinks toward its left edge, resets the scale to full and stores the
 * maximum health. Call it before ChangeHealth, because maxHealth starts at 0. Each ChangeHealth
 * call replaces any running animation with a new one that moves toward the new ratio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHealthController : MonoBehaviour
{
    /// <summary>
    /// Caches the component's transform on first use of the tranform property.
    /// </summary>
    private Transform thisTranform;
    public Transform tranform
    {
        get
        {
            if (thisTranform == null)
            {
                thisTranform = transform;
            }
            return thisTranform;
        }
    }
    private IEnumerator coroutineChangeHealth;
    private int maxHealth;

    public void InitialHealth(int maxHealth)
    {
        GetComponent<RectTransform>().pivot=new Vector2(0,0.5f);
        transform.localScale = new Vector3(1, 1, 1);
        this.maxHealth = maxHealth;
    }
    public void ChangeHealth(int currentHealth)
    {
        if (coroutineChangeHealth != null)
        {
            StopCoroutine(coroutineChangeHealth);
        }
        coroutineChangeHealth = WaitForChangeHealth(currentHealth);
        StartCoroutine(coroutineChangeHealth);
    }

    /// <summary>
    /// The parameter is a float, so the int health passed in gives a fractional ratio: 30 of 100
    /// gives 0.3, not the 0 that integer division would give.
    /// </summary>
    private IEnumerator WaitForChangeHealth(float currentHealth)
    {
        // Scale moves at most one unit per second. MoveTowards lands exactly on the target, so the
        // exact float comparison does end the loop. For example, going from 1 to 0.3 takes about
        // 0.7 s.
        while (tranform.localScale.x != currentHealth/maxHealth)
        {
            tranform.localScale = Vector3.MoveTowards(tranform.localScale, new Vector3(currentHealth/maxHealth, 1, 1), Time.deltaTime);
            yield return null;
        }
    }
}
