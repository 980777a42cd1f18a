/*
 * An asset that holds an array of prefab transforms.
 */
using UnityEngine;
public class TileSet : ScriptableObject
{
	public Transform[] prefabs = new Transform[0];
}
