/// <summary>
/// Scenes.Bug takes one of these; the tests spawn Fly and Beetle.
/// </summary>
public enum BugType
{
    Fly,
    Drone,
    Beetle
}
