/// <summary>
/// Three values, Jump, Shot and Grenade, one per action.
/// </summary>
public enum HandleButon
{
    Jump,
    Shot,
    Grenade
}
