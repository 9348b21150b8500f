public enum PinPosition
{
    Left,
    Right
}
