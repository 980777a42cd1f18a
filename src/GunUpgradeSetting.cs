/*
 * A ScriptableObject asset holding a gun's price, its weapon sound id and one GunConfig per level,
 * where index = level - 1.
 */
using UnityEngine;
using System;

[Serializable]
public class GunConfig
{
    public int totalAmountBullet;
    public int numberSpawn;
    public float fireRate;
    public Bullet bullet;
    public int priceUpgrade;
    public Sprite spriteGun;
    public TypeActiveShot typeActive;
}

[CreateAssetMenu(fileName = "GunUpgradeSetting", menuName = "GunConfig/GunUpgradeSetting", order = 1)]
public class GunUpgradeSetting : ScriptableObject, ISerializationCallbackReceiver
{
    public Weapon weapon;
    public int price;
    public GunConfig[] arrayGunConfigs;

    public void OnAfterDeserialize()
    {
        for (int i = 0; i < arrayGunConfigs.Length; i++)
        {
            // Zero in the inspector becomes int.MaxValue after loading, so a zero total acts as
            // practically unlimited ammo.
            if (arrayGunConfigs[i].totalAmountBullet == 0)
            {
                arrayGunConfigs[i].totalAmountBullet = int.MaxValue;
            }
        }
    }

    public void OnBeforeSerialize()
    {
    }
}
