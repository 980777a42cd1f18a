/// <summary>
/// Bit masks: each TypeWeapon value holds the bits of its weapons, and the TypeWeapon values rise
/// in the order of AnimatorParams.SelectWeapon.
/// </summary>
public enum Weapon
{
    Pistol = 1,
    AK = 2,
    AKS = 4,
    ShotGun = 8,
    Mortal = 32,
    Grenade = 16
}

public enum TypeWeapon
{
    SmallGun = Weapon.Pistol,
    Gun = Weapon.AK | Weapon.AKS | Weapon.ShotGun,
    Grenade = Weapon.Grenade,
    Mortar = Weapon.Mortal
}
