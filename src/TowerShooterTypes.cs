/// <summary>
/// Lower-case names; tests build LED towers with led and the speaker with speaker.
/// </summary>
public enum TowerShooterTypes
{
    led,
    speaker
}
