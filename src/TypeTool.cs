/// <summary>
/// An enum with one value, ChangeSprite, which is also its default.
/// </summary>
public enum TypeTool
{
    ChangeSprite
}
