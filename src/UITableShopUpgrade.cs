/*
 * Tabbed shop table in which contents[i] pairs with arrayButtonLabels[i]. Awake records each
 * panel's local position. InitialUIShop restores those positions and selects tab 0. ClickButton
 * shows one panel and deactivates that tab's label while reactivating the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITableShopUpgrade : MonoBehaviour
{
    public SmartButton[] arrayButtonLabels;
    public GameObject[] contents;
    private Vector3[] backupPositions;
    
    void Awake()
    {
        backupPositions=new Vector3[contents.Length];
        for(int i=0;i<contents.Length;i++)
        {
            backupPositions[i]=contents[i].transform.localPosition;    
        }
    }
    public void ClickButton(int index)
    {
        // arrayButtonLabels must have at least as many entries as contents, and index must be a
        // valid contents index.
        for(int i=0;i<contents.Length;i++)
        {
            contents[i].gameObject.SetActive(false);
            arrayButtonLabels[i].ActiveButton();
        }
        contents[index].gameObject.SetActive(true);
        arrayButtonLabels[index].DeactiveButton();
    }
    public void InitialUIShop()
    {
        for(int i=0;i<contents.Length;i++)
        {
            // Returns panels that were moved, for example by scrolling, to where they were at
            // Awake.
            contents[i].transform.localPosition=backupPositions[i];
        }
        for(int i=0;i<contents.Length;i++)
        {
            contents[i].gameObject.SetActive(false);
            arrayButtonLabels[i].ActiveButton();
        }
        contents[0].gameObject.SetActive(true);
        arrayButtonLabels[0].DeactiveButton();
    }
}
