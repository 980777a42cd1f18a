/*
 * Updates the weapon HUD. SetCurrentMainWeapon shows the main gun's sprite for its level, sized to
 * fit a box 278.3 wide and 84.6 high, and writes its ammo count or "~" for unlimited. The other
 * public methods rewrite the main or secondary ammo text as counts change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponController : MonoBehaviour
{
    public Image gunMainWeaponImage;
    public Text amountBulletsMWText;
    public Text amountBulletsSWText;
    private readonly float maxHeight = 84.6f;
    private readonly float maxWidth = 278.3f;

    private int maxBulletMW,maxBUlletSW,currentWeaponInt;

    public void SetCurrentMainWeapon(GunPlayer weapon)
    {
        // levelGun is 1-based: level 1 reads arrayGunConfigs[0].
        gunMainWeaponImage.sprite = weapon.gunSetting.arrayGunConfigs[weapon.levelGun - 1].spriteGun;
        // Native size is set first so the fit scale is computed from the sprite's own pixel size.
        gunMainWeaponImage.SetNativeSize();
        gunMainWeaponImage.transform.localScale = GunShopElement.ScaleSprite(gunMainWeaponImage.sprite, maxHeight, maxWidth);
        // int.MaxValue stands for unlimited ammo and is shown as "~".
        if (weapon.maxAmountAmmo != int.MaxValue) amountBulletsMWText.text =ValidateStringBullet(weapon.maxAmountAmmo);
        else amountBulletsMWText.text = "~";
    }
    public void SetCurrentSecondaryWeapon(int amount)
    {
        amountBulletsSWText.text = amount.ToString();
    }

    /// <summary>
    /// Returns the index of the first entry whose weapon matches, enables its Image and writes
    /// amountBullets into maxAmmo; if none match, it logs an error and returns -1.
    /// </summary>
    private int SetWeaponUI(UIWeaponIdentify[] uiWeapons, ref int maxAmmo,Weapon weapon, int amountBullets = int.MaxValue)
    {
        for (int i = 0; i < uiWeapons.Length; i++)
        {
            if (uiWeapons[i].weapon == weapon)
            {
                uiWeapons[i].GetComponent<Image>().enabled = true;
                maxAmmo = amountBullets;
                return i;
            }
        }
        Debug.LogError("Weapon can not find!");
        return -1;
    }

    private string ValidateStringBullet(int number)
    {
        // The "0" format prints a plain integer with no group separators: 1200 gives "1200" and -5
        // gives "-5".
        return string.Format("{0:0}", number);
    }
    public void MainBulletUpdate(int amount)
    {
        amountBulletsMWText.text = ValidateStringBullet(amount);
    }
    public void SecondaryBulletUpdate(int amount)
    {
        amountBulletsSWText.text = ValidateStringBullet(amount);
    }
}
