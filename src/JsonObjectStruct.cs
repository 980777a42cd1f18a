using UnityEngine;

/// <summary>
/// One object of a mission's data: the prefab name and where it stands.
/// </summary>
[System.Serializable]
public struct JsonObjectStruct
{
    public string name;
    public Vector3 postion;
}
