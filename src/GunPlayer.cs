/*
 * A gun skill whose level is stored in PlayerPrefs under the GameObject's name. On enable it loads
 * that level, or stores 1 on first use. It then copies that level's config (cooldown, ammo, bullet
 * prefab, spawn count, sprite and shot type) into its fields before base.OnEnable runs.
 */
using UnityEngine;

public enum TypeActiveShot
{
    NormalShot,
    RandomShot,
    Hand
}
public class GunPlayer : SkillController
{
    public int levelGun = 1;
    /// <summary>
    /// setting gun data
    /// </summary>
    public GunUpgradeSetting gunSetting;
    public TypeActiveShot CurrentTypeActiveShot { get; set; }
    SpriteRenderer sprGun;

    void Awake()
    {
        sprGun = GetComponent<SpriteRenderer>();
    }

    public override void OnEnable()
    {
        if (PlayerPrefs.HasKey(gameObject.name))
        {
            levelGun = PlayerPrefs.GetInt(gameObject.name);
        }
        else
        {
            levelGun = 1;
            PlayerPrefs.SetInt(gameObject.name, levelGun);
        }
        ChangeLevel(levelGun);
        base.OnEnable();
    }

    public void ChangeLevel(int newLevel)
    {
        // Levels are 1-based, so level 1 reads index 0. Indexing throws for levels below 1 or
        // above the array length; this check only adds a log message.
        if (newLevel > gunSetting.arrayGunConfigs.Length)
        {
            Debug.LogError("Gun level setting out range!");
        }
        colDowm = gunSetting.arrayGunConfigs[newLevel - 1].fireRate;
        maxAmountAmmo = gunSetting.arrayGunConfigs[newLevel - 1].totalAmountBullet;
        skill = gunSetting.arrayGunConfigs[newLevel - 1].bullet;
        numberSpawn = gunSetting.arrayGunConfigs[newLevel - 1].numberSpawn;
        sprGun.sprite = gunSetting.arrayGunConfigs[newLevel - 1].spriteGun;
        CurrentTypeActiveShot = gunSetting.arrayGunConfigs[newLevel - 1].typeActive; 
    }

    public override void MakeSound()
    {
        base.MakeSound();
	// Plays the gun-specific weapon sound after the base sound.
	AudioManager.Instance.SoundWeaponPlayer(gunSetting.weapon);
    }

   
}
