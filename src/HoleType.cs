/// <summary>
/// What a hole accepts: nothing, any part, Length parts too, or a tower.
/// </summary>
public enum HoleType
{
    None,
    Other,
    Length,
    Tower
}
