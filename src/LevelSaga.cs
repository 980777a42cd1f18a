/*
 * Level button on a saga map: it shows a number taken from the object's name as digit sprites,
 * swaps its lock sprite, and when unlocked loads the level field's map through UIManager on click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Set level cho cac nut o Saga
/// </summary>
public class LevelSaga : MonoBehaviour, IPointerClickHandler
{
    public int level;
    public Image unLook;

    public SetIntLevel levelSprite;
    public Sprite[] SpriteUnLook;

    UIManager uiManager;

    void Awake()
    {
        uiManager = FindObjectOfType<UIManager>();
        // int.Parse throws if the object's name is not an integer; the shown number comes from the
        // name, while loading uses the level field.
        int numberSet = int.Parse(gameObject.name);
        levelSprite.SetInt(numberSet);
    }

    public void UnlockMission()
    {
        if (!unlock)
        {
            unlock = true;

            // Runs only on the first unlock, so the ButtonController is added once.
            gameObject.AddComponent<ButtonController>().animatorButton = GetComponent<Animator>();
            unLook.sprite = SpriteUnLook[0];
        }
    }

    public void InitalMission(bool unlock)
    {
        this.unlock = unlock;

        if (unlock)
            unLook.sprite = SpriteUnLook[0];
        else
            unLook.sprite = SpriteUnLook[1];
    }

    bool unlock = true;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (unlock)
        {
            uiManager.LoadMap(level);
            AudioManager.Instance.SoundButtonClick();
        }
    }
}
