/// <summary>
/// Length parts fit only Length holes; Other parts fit any hole that is not None.
/// </summary>
public enum ItemType
{
    Other,
    Length
}
