/*
 * Holds inspector data only: a TypeTool value, two sprites and a folder path.
 */
using UnityEngine;

public class SpriteTool : MonoBehaviour {
    public TypeTool typeTool;
    public Sprite spriteTarget;
    public Sprite spriteChange;
    public string PathFolderAsset = "Art/SpritePacker/CityBg02";
}
