/// <summary>
/// Each map names its house prefab folder under Resources/Prefabs/Houses.
/// </summary>
public enum Map
{
    None,
    City,
    Jungle
}
