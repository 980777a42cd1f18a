/*
 * Provides Animator parameter hashes for UI and character animators through a singleton that
 * creates itself on first use, plus a helper that sets an integer parameter by enum name.
 */
using UnityEngine;

public static class AnimatorParams
{
    /// <summary>
    /// The member names are used as the literal Animator parameter names.
    /// </summary>
    public enum AnimaParam
    {
        Random,
        SelectWeapon
    }

    /// <summary>
    /// Values start at 1 and are meant for the SelectWeapon integer parameter.
    /// </summary>
    public enum SelectWeapon
    {
        SmallGun = 1,
        Gun = 2,
        Grenade = 3,
        Mortar = 4
    }

    /// <summary>
    /// The parameter is looked up by name, so AnimaParam.SelectWeapon with 3 sets the integer
    /// "SelectWeapon" to 3; a renamed enum member would no longer match.
    /// </summary>
    public static void SetTriggetStateTransition(Animator anim, AnimaParam animParam, int value)
    {
        anim.SetInteger(animParam.ToString(), value);
    }
}

public class HashIDs : MonoBehaviour
{
    private static HashIDs instance;

    /// <summary>
    /// Each field holds Animator.StringToHash of a parameter name, and the field names do not
    /// always match the strings, for example ChangeWeaponTrigger hashes "Change".
    /// </summary>
    public int UIHomeTrigger;
    public int UISelectCharacterTrigger;
    public int UIBackTrigger;
    public int UISelectMapTrigger;
    public int UIGamePlayTrigger;
    public int UIPauseTriger;
    public int UIGameOverTrigger;
    public int UIVictoryTrigger;
    public int UIWeaponUpgrade;
    public int UIWeaponFinalUpgrade;
    public int UIShopUpgradeBool;
    public int UIShopBuyBool;
    public int UIBuyFail;
    public int UIHighScore;
    public int UITotalHighScore;
    public int UIComboTrigger;
    public int UIShowCombo;

    public int JumpBool;
    public int RunBool;
    public int ShotBool;
    public int ShotTrigger;
    public int DecisionTrigger;
    public int DeadTrigger;
    public int DetectTrigger;
    public int ThrowTrigger;
    public int ChangeWeaponTrigger;
    public int ShieldActiveBool;
    public int GetHitTrigger;
    public int IntegerDirectShot;
    public int IntegerTypeWeapon;

    /// <summary>
    /// The first access creates a new GameObject, fills in the hashes and keeps the object across
    /// scene loads, so the scene does not need to contain one.
    /// </summary>
    public static HashIDs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("HashIDs").AddComponent<HashIDs>();
                instance.InitalHashIDs();
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }

    /// <summary>
    /// Hashes are computed once here; each string must match the controller's parameter name
    /// exactly, case included.
    /// </summary>
    private void InitalHashIDs()
    {
        UIHomeTrigger = Animator.StringToHash("home");
        UISelectCharacterTrigger = Animator.StringToHash("selectCharacter");
        UISelectMapTrigger = Animator.StringToHash("selectMap");
        UIGamePlayTrigger = Animator.StringToHash("gameplay");
        UIPauseTriger = Animator.StringToHash("pause");
        UIGameOverTrigger = Animator.StringToHash("gameover");
        UIVictoryTrigger = Animator.StringToHash("victory");
        UIBackTrigger = Animator.StringToHash("back");
        UIHighScore = Animator.StringToHash("highScore");
        UITotalHighScore = Animator.StringToHash("totalHighScore");
        UIWeaponUpgrade = Animator.StringToHash("Upgrade");
        UIWeaponFinalUpgrade = Animator.StringToHash("FinalUpgrade");
        UIShopUpgradeBool = Animator.StringToHash("shopUpgarde");
        UIShopBuyBool = Animator.StringToHash("shopBuy");
        UIBuyFail = Animator.StringToHash("BuyFail");
        UIComboTrigger = Animator.StringToHash("Combo");
        UIShowCombo = Animator.StringToHash("ShowCombo");

        JumpBool = Animator.StringToHash("IsJump");
        RunBool = Animator.StringToHash("IsRun");
        ShotBool = Animator.StringToHash("IsShot");
        ShieldActiveBool = Animator.StringToHash("Shield");
        ShotTrigger = Animator.StringToHash("Shot");
        DecisionTrigger = Animator.StringToHash("Decision");
        DeadTrigger = Animator.StringToHash("Dead");
        DetectTrigger = Animator.StringToHash("Detect");
        ThrowTrigger = Animator.StringToHash("Throw");
        ChangeWeaponTrigger = Animator.StringToHash("Change");
        GetHitTrigger = Animator.StringToHash("GetHit");
        IntegerDirectShot = Animator.StringToHash("DirectShot");
        IntegerTypeWeapon = Animator.StringToHash("TypeWeapon");
    }
}
