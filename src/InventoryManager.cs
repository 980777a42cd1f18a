/*
 * Finds the object's active weapon and tells its animator state behaviours which weapon type is in
 * use, then sends attacks to that weapon.
 */
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public TypeWeapon currentTypeWeapon;
    public const string const_slotWeapon = "gunSlot";

    public SkillController currentWeapon;

    void Awake()
    {
        // Looks in the child named gunSlot, then its child named after currentTypeWeapon, and
        // takes the first active child's SkillController.
        Transform slotTypeWeapons = StaticFunctions.GetChildByName(this.transform, const_slotWeapon).Find(currentTypeWeapon.ToString());
        for (int i = 0; i < slotTypeWeapons.childCount; i++)
        {
            if (slotTypeWeapons.GetChild(i).gameObject.activeSelf)
            {
                currentWeapon = slotTypeWeapons.GetChild(i).GetComponent<SkillController>();
                break;
            }
        }
    }

    void OnEnable()
    {
        SetStateSBM[] data = this.GetComponent<Animator>().GetBehaviours<SetStateSBM>();
        foreach (var item in data)
        {
            // The type's index is shifted by one, so the first TypeWeapon gives 1.
            item.weaponSelectIndex = StaticFunctions.GetIndexByType<TypeWeapon>(currentTypeWeapon).Value + 1;
        }
    }

    public void Attack()
    {
        currentWeapon.AttackSkill();
    }
}
