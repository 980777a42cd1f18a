/*
 * Tracks the hit points of one object, clamps every change to 0..MaxHealth and reports damage and
 * death through events. At zero it also posts typePostcastEvent to EventGame. OnEnable resets
 * health, so a pooled or respawned object comes back at full health.
 */
using UnityEngine;

public class HealthController : MonoBehaviour
{
    public EVENT_TYPE typePostcastEvent;
    public int MaxHealth;
    public bool isProtected;

    private int currentHealth;

    public delegate void DelegateHandleDead();
    public event DelegateHandleDead OnStateDead;
    public event DelegateHandleDead OnStateDamage;

    public int CurrentHealth
    {
        get
        {
            return currentHealth;
        }

        set
        {
            // Once health reaches 0, further writes are ignored until ResetHealth runs.
            if (currentHealth == 0)
            {
                return;
            }
            // While protected the value is unchanged, so the death check below cannot fire.
            if (!isProtected)
            {
                if (value < currentHealth && OnStateDamage != null)
                {
                    // With MaxHealth 100 and health 30, setting -10 clamps to 0 and raises
                    // OnStateDamage, then the event post and OnStateDead below.
                    currentHealth = Mathf.Clamp(value, 0, MaxHealth);
                    OnStateDamage.Invoke();
                }
                else
                {
                    currentHealth = Mathf.Clamp(value, 0, MaxHealth);
                }
            }

            if (currentHealth == 0)
            {
                if (typePostcastEvent != EVENT_TYPE.NONE)
                {
                    EventGame.Instance.PostNotification(typePostcastEvent, this);
                }

                if (OnStateDead != null)
                {
                    OnStateDead();
                }
            }
        }
    }

    public void ResetHealth()
    {
        currentHealth = MaxHealth;
    }

    private void OnEnable()
    {
        ResetHealth();
    }

}
