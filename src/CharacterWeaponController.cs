/*
 * Holds a main and a secondary weapon skill for the character, found among its children, and keeps
 * the animator and weapon UI in step with them. Awake indexes every child SkillController by
 * parsing its object name as a Weapon, so each name must match a Weapon member, appear once, and
 * one must be Grenade. OnEnable and OnDisable attach and detach ammo handlers as a pair, and a
 * picked-up main weapon reverts to the initial one when it runs out. Grenade throws go through an
 * animator trigger, and the state machine behaviour's UpdateSuccess event makes the actual attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterWeaponController : MonoBehaviour
{
    /// <summary>
    /// effect
    /// </summary>
    public GameObject fx_ChangeWeapon;

    /// <summary>
    /// param of list weapon of player
    /// </summary>
	private Weapon currentWeapon;
	private Animator animCharacter;
	private Dictionary<Weapon, SkillController> weaponsDictionary;
    private bool canThrow = true;
    private SkillController skillCurrentWeapon;
    private SkillController skillSecondaryWeapon;

    public bool canSpawnBullet { get; set; }

    /// <summary>
    /// Default weapon, player get this weapon
    /// </summary>
    public Weapon InitalWeapon = Weapon.Pistol;
    /// <summary>
    /// Assumes the main skill is a GunPlayer; another SkillController type throws on the cast.
    /// </summary>
    public Weapon GetCurrentMainWeapon { get { return ((GunPlayer)skillCurrentWeapon).gunSetting.weapon; } }
    public int GetCurrentNumberBullet { get { return ((GunPlayer)skillCurrentWeapon).CurrentNumberBullet; } }
    #region Animation params
    private SMBDelegateEvent smbThrowGrenade;
    private UIWeaponController uiWeaponController;
    private bool isActtacking;
	private TypeActiveShot currentTypeActiveMainWeapon;
    /// <summary>
    /// Set by CallResetWeapon; the next disable reverts to the initial weapon, and the next enable
    /// raises the jump flag and clears this.
    /// </summary>
    private bool isReset = false;
    #endregion

    private void Awake()
    {
        weaponsDictionary = new Dictionary<Weapon, SkillController>();
        animCharacter = GetComponent<Animator>();
        uiWeaponController = FindObjectOfType<UIWeaponController>();
        SkillController[] weapons = GetComponentsInChildren<SkillController>(true);
        for (int i = 0; i < weapons.Length; i++)
        {
            Weapon key = (Weapon)System.Enum.Parse(typeof(Weapon), weapons[i].gameObject.name);
            weaponsDictionary.Add(key, weapons[i]);
        }
        currentWeapon = InitalWeapon;
        // Throws if no child is named Grenade.
        skillSecondaryWeapon = weaponsDictionary[Weapon.Grenade];
        uiWeaponController.SetCurrentSecondaryWeapon(skillSecondaryWeapon.maxAmountAmmo);
        canSpawnBullet = false;
    }
	private void OnEnable ()
    {
        if (isReset)
        {
            animCharacter.SetBool(HashIDs.Instance.JumpBool, true);
        }
        isReset = false;
        // Only non-initial weapons carry the out-of-ammo and ammo-update handlers; here
        // skillCurrentWeapon still holds the skill from before the disable, matching what
        // OnDisable removed.
        if (currentWeapon != InitalWeapon)
        {
            skillCurrentWeapon.OutAmmo += ChangeOriginalWeapon;
            skillCurrentWeapon.AttackComplete += UpdateMWAmmo;
        }
        weaponsDictionary[currentWeapon].gameObject.SetActive(true);
        skillCurrentWeapon = weaponsDictionary[currentWeapon];
        skillCurrentWeapon.spawmPoint.gameObject.SetActive(true);
        uiWeaponController.SetCurrentMainWeapon((GunPlayer)skillCurrentWeapon);
        currentTypeActiveMainWeapon = ((GunPlayer)skillCurrentWeapon).CurrentTypeActiveShot;
        skillSecondaryWeapon.OutAmmo += GrenadeOutAmmo; 
        skillSecondaryWeapon.AttackComplete += UpdateSWAmmo;
        uiWeaponController.SetCurrentSecondaryWeapon(skillSecondaryWeapon.maxAmountAmmo);
        canThrow = true;
        // Takes the first SMBDelegateEvent on the animator; OnDisable removes this handler again.
        smbThrowGrenade = animCharacter.GetBehaviour<SMBDelegateEvent>();
        smbThrowGrenade.UpdateSuccess += AttackSecondaryWeapon;
    }
	private void OnDisable()
    {
        skillSecondaryWeapon.OutAmmo -= GrenadeOutAmmo;
        skillSecondaryWeapon.AttackComplete -= UpdateSWAmmo;
        weaponsDictionary[currentWeapon].gameObject.SetActive(false);
        if (currentWeapon != InitalWeapon)
        {
            skillCurrentWeapon.OutAmmo -= ChangeOriginalWeapon;
            skillCurrentWeapon.AttackComplete -= UpdateMWAmmo;
        }
        if (isReset)
        {
            currentWeapon = InitalWeapon;
        }
        smbThrowGrenade.UpdateSuccess -= AttackSecondaryWeapon;
    }
    private int? CheckTypeWeapon(Weapon weapon)
    {
        // Returns the 1-based position of the first TypeWeapon value whose bits cover all of the
        // weapon's bits, or null; e.g. with weapon value 4 and TypeWeapon values 3 then 12, 4&3 is
        // 0 and 4&12 is 4, so the result is 2. A weapon value of 0 matches the first entry.
        System.Array constraintArray = System.Enum.GetValues(typeof(TypeWeapon));
        for (int i = 0; i < constraintArray.Length; i++)
        {
            if(((int)weapon & (int)constraintArray.GetValue(i)) == (int)weapon)
            {
                return i + 1;
            }
        }
        return null;
    }
    public void ChangeWeapon(Weapon newWeapon)
    {
        // Handlers come off the outgoing skill before skillCurrentWeapon is replaced, otherwise
        // they would stay attached to it.
        if(currentWeapon != InitalWeapon)
        {
            skillCurrentWeapon.OutAmmo -= ChangeOriginalWeapon;
            skillCurrentWeapon.AttackComplete -= UpdateMWAmmo;
        }
        // A null type result makes Value throw, so every weapon passed in must fall under some
        // TypeWeapon.
        animCharacter.SetInteger(HashIDs.Instance.IntegerTypeWeapon, CheckTypeWeapon(newWeapon).Value);
		animCharacter.SetTrigger(HashIDs.Instance.ChangeWeaponTrigger);
        skillCurrentWeapon.spawmPoint.gameObject.SetActive(false);
        weaponsDictionary[currentWeapon].gameObject.SetActive(false);
		currentWeapon = newWeapon;
        weaponsDictionary[currentWeapon].gameObject.SetActive(true);
		skillCurrentWeapon = weaponsDictionary[currentWeapon];
        skillCurrentWeapon.spawmPoint.gameObject.SetActive(true);
        currentTypeActiveMainWeapon = ((GunPlayer)skillCurrentWeapon).CurrentTypeActiveShot;
        uiWeaponController.SetCurrentMainWeapon((GunPlayer)skillCurrentWeapon);
        // Switching back to the initial weapon plays no effect or sound.
        if (currentWeapon != InitalWeapon)
        {
            skillCurrentWeapon.OutAmmo += ChangeOriginalWeapon;
            skillCurrentWeapon.AttackComplete += UpdateMWAmmo;
            fx_ChangeWeapon.gameObject.SetActive(true);
            AudioManager.Instance.SoundSwitchWeapon();
        }
    }
    public void FillGrenade()
    {
        // Re-enables the throwing that GrenadeOutAmmo blocked.
        canThrow = true;
        skillSecondaryWeapon.ResetSkill();
        uiWeaponController.SecondaryBulletUpdate(skillSecondaryWeapon.CurrentNumberBullet);
    }
    public void CallResetWeapon()
    {
        isReset = true;
    }
    void GrenadeOutAmmo()
    {
        canThrow = false;
    }
    void ChangeOriginalWeapon()
    {
        ChangeWeapon(InitalWeapon);
    }
    void UpdateMWAmmo()
    {
        uiWeaponController.MainBulletUpdate(skillCurrentWeapon.CurrentNumberBullet);
    }
    void UpdateSWAmmo()
    {
        uiWeaponController.SecondaryBulletUpdate(skillSecondaryWeapon.CurrentNumberBullet);
    }
    #region Attack
    public void AttackSecondaryWeapon()
    {
        skillSecondaryWeapon.AttackSkill();
    }
    /// <summary>
    /// method call in animation on weapon
    /// </summary>
	public void AttackMainWeapon()
    {
        // Non-Hand shot types fire on every call; Hand fires once and then waits for
        // ResetAttacking or AttackMainWeaponReset.
        if (currentTypeActiveMainWeapon != TypeActiveShot.Hand)
        {
            skillCurrentWeapon.AttackSkill();
            return;
        }else
        if (!isActtacking)
        {
            isActtacking = true;
            skillCurrentWeapon.AttackSkill();
        }
    }
    /// <summary>
    /// Resets the attack in animation SMBFire
    /// </summary>
    public void ResetAttacking()
    {
		isActtacking = false;
	}
    public void AttackMainWeaponReset()
    {
        isActtacking = false;
    }
    public void ThrowGrenade()
    {
        // Only updates the UI and sets the throw trigger; the grenade itself is thrown by
        // AttackSecondaryWeapon when the animation behaviour reports success.
        if (canThrow)
        {
            uiWeaponController.SecondaryBulletUpdate(skillSecondaryWeapon.CurrentNumberBullet);
            animCharacter.SetTrigger(HashIDs.Instance.ThrowTrigger);
        }
    }
    #endregion
}
