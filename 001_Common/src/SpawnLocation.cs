/// <summary>
/// Names where something spawns: at the source, at the target, or at the center.
/// </summary>
public enum SpawnLocation
{
    Source,
    Target,
    Center,
}
