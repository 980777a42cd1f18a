/*
 * Tags a UI object with the Weapon value it stands for, so lookups can match on it.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIWeaponIdentify : MonoBehaviour
{
    public Weapon weapon;
}
