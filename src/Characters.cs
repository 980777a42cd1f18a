/// <summary>
/// Each playable value names its prefab under Resources/Characters.
/// </summary>
public enum Characters
{
    None,
    Soldier,
    Ranger
}
