/// <summary>
/// Each value names the Resources folder that holds the sprites of that quality.
/// </summary>
public enum QualitySetting
{
    Low,
    High
}
