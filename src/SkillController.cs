using UnityEngine;

public delegate void AttackSkillComplete();
public delegate void HurtPlayer();


/// <summary>
/// Script dùng để điều khiển vũ khí và đạn
/// </summary>
public class SkillController : MonoBehaviour
{
    /// <summary>
    /// int.MaxValue leaves ammo effectively unlimited.
    /// </summary>
    public int maxAmountAmmo = int.MaxValue;    //số lượng đạn tối đa, trả về giá trị tối đa cho tầm bắn(trong trường hợp đà điểu bắn torpedo)
    public int numberSpawn = 1; //số lượng đạn được nhả, hay còn gọi là router, 1 == nhả 1 viên, 2 == nhả 2 viên,...
    public ParticleSystem fx_shot;  //prefab fx phun nòng súng
    public GameObject fx_bulletFall;    //prefab fx vỏ đạn
    public Bullet skill;    //đạn
    public float colDowm;   //colDown giữa các viên đạn
    public Transform spawmPoint;    //điểm bắn

    Bullet currentSkill;    //đạn đang bắn
    Animator animator;  

    float timeStartShot;    //bắt đầu bắn
    int numberCurrent;  //số đạn hiện tại

    public bool callAnimationShot = true;   //có gọi animation bắn hay không, kiểu Goldhive

    public event AttackSkillComplete AttackComplete;
    public event AttackSkillComplete OutAmmo;

    public int CurrentNumberBullet
    {
        get
        {
            return numberCurrent;
        }
    }
    public virtual void OnEnable()
    {
        // With callAnimationShot on, a parent must carry an Animator.
        animator = GetComponentInParent<Animator>();
        // Every enable refills ammo and clears the cooldown. With timeStartShot at 0, shooting is
        // allowed once Time.time passes colDowm.
        ResetSkill();
        timeStartShot = 0f;
    }

    public void ResetSkill()
    {
        numberCurrent = maxAmountAmmo;
    }

    public void AttackSkill()
    {
        // Fires only after colDowm seconds have passed since the last shot, and only while ammo
        // remains.
        if (Time.time > timeStartShot + colDowm && numberCurrent > 0)
        {
            if (callAnimationShot)
                animator.SetTrigger(HashIDs.Instance.ShotTrigger);
            if (fx_shot != null) fx_shot.Play();
            if (fx_bulletFall != null)
                SmartPool.Spawn(fx_bulletFall, transform.position, Quaternion.Euler(new Vector3(0f, transform.root.eulerAngles.y, 0f)));
            if (numberSpawn == 1)
            {
                numberCurrent--;

                currentSkill = SmartPool.Spawn(skill.gameObject, spawmPoint.position, spawmPoint.rotation).GetComponent<Bullet>();
                currentSkill.OnStart();
            }
            else
            {
                // Each bullet spawns at one of spawmPoint's first numberSpawn children, which must
                // exist. Each bullet costs one ammo, and the volley stops when the ammo runs out.
                for (int i = 0; i < numberSpawn && numberCurrent > 0; i++)
                {
                    numberCurrent--;
                    currentSkill = SmartPool.Spawn(skill.gameObject, spawmPoint.transform.GetChild(i).position, spawmPoint.transform.GetChild(i).rotation).GetComponent<Bullet>();
                    currentSkill.OnStart();
                }
            }
            // Runs after the bullets are spawned and before AttackComplete is raised.
            MakeSound();

            AttackComplete?.Invoke();

            if (OutAmmo != null)
            {
                // Raised only when the count lands exactly on zero after this shot.
                if (numberCurrent == 0)
                    OutAmmo.Invoke();
            }

            // The cooldown is measured from this successful shot.
            timeStartShot = Time.time;
        }
    }

    //hàm virtual để thêm sound cho từng vũ khí
    public virtual void MakeSound()
    {
        
    }
}
