/// <summary>
/// The outcome of an encounter: none, success, or failure.
/// </summary>
public enum EncounterResult
{
    None,
    Succes,
    Fail
}
