/*
 * Weapon pickup that, on touching the player, switches the player's weapon or, for Grenade,
 * refills grenades instead, then hides itself.
 */
using UnityEngine;

public class WeaponItems : MonoBehaviour
{
    public Weapon weapon;

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == TagManagers.PlayerTag)
        {
            if(weapon != Weapon.Grenade)
                coll.GetComponent<CharacterWeaponController>().ChangeWeapon(this.weapon);
            else
                coll.GetComponent<CharacterWeaponController>().FillGrenade();
            gameObject.SetActive(false);
        }
    }
}
