/*
 * Shows a level number with digit sprites: one image for 1 to 9, two images for tens and units
 * from 10 up, and all hidden for zero or below.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class SetIntLevel
{
    public Image sprite1;
    public Image sprite2;
    public Image sprite3;

    [Header("Array number")]
    public Sprite[] SpriteLevel;

    public void SetInt(int level)
    {
        if (level <= 0)
        {
            sprite1.gameObject.SetActive(false);
            sprite2.gameObject.SetActive(false);
            sprite3.gameObject.SetActive(false);
        }
        else if (level < 10)
        {
            sprite1.gameObject.SetActive(true);
            sprite2.gameObject.SetActive(false);
            sprite3.gameObject.SetActive(false);

            sprite1.sprite = SpriteLevel[level];
        }
        else
        {
            sprite1.gameObject.SetActive(false);
            sprite2.gameObject.SetActive(true);
            sprite3.gameObject.SetActive(true);

            // SpriteLevel is indexed by digit, so it needs entries 0 to 9. For 27 this picks
            // SpriteLevel[2] and SpriteLevel[7].
            sprite2.sprite = SpriteLevel[level / 10];
            sprite3.sprite = SpriteLevel[level % 10];
        }
    }
}
