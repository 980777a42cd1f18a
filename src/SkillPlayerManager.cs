/*
 * Keeps one gun skill from ListGunSkill active, along with a separate bomb skill, and mirrors them
 * into the Animator. Each skill's AttackComplete event sets the attackBoom or shot trigger.
 * ActiveSkill switches the active gun object and writes its index to the skillGun integer, so the
 * animation and the skill stay matched. OnEnable selects skillGunDefaultIndex.
 */
using UnityEngine;

public class SkillPlayerManager : MonoBehaviour
{
    public SkillController skillBooms;
    public int skillGunDefaultIndex;
    public SkillController[] ListGunSkill;
    int currentSkillGunIndex;
    Animator anima;

    public SkillController CurrentSkillGun
    {
        get
        {
            return ListGunSkill[currentSkillGunIndex];
        }
    }

    void Awake()
    {
        anima = GetComponent<Animator>();
        skillBooms.AttackComplete += AttackBoomComplete;
        foreach (var skillGun in ListGunSkill)
        {
            skillGun.AttackComplete += AttackGunComplete;
        }
    }

    void AttackBoomComplete()
    {
        anima.SetTrigger("attackBoom");
    }

    void AttackGunComplete()
    {
        anima.SetTrigger("shot");
    }

    void OnEnable()
    {
        ActiveSkill(skillGunDefaultIndex);
    }

    void FullSkill(SkillController skill)
    {
        skill.ResetSkill();
    }

    public void FullCurrentSkill()
    {
        FullSkill(CurrentSkillGun);
    }

    public void FullBoomSkill()
    {
        FullSkill(skillBooms);
    }

    public void ActiveSkill(int index)
    {
        // currentSkillGunIndex starts at 0, so the first switch hides element 0 before showing the
        // chosen gun.
        if (CurrentSkillGun != null)
        {
            CurrentSkillGun.gameObject.SetActive(false);
        }
        currentSkillGunIndex = index;
        anima.SetInteger("skillGun", index);
        CurrentSkillGun.gameObject.SetActive(true);
    }

    /// <summary>
    /// These entries let the component's Inspector menu switch straight to gun 1 or gun 2.
    /// </summary>
    [ContextMenu("skill1")]
    public void Atv1()
    {
        ActiveSkill(1);
    }

    [ContextMenu("skill2")]
    public void Atv2()
    {
        ActiveSkill(2);
    }

    public void AttackCurrentSkill()
    {
        CurrentSkillGun.AttackSkill();
    }

    public void AttackBoom()
    {
        skillBooms.AttackSkill();
    }
}
