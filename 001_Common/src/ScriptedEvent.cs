/// <summary>
/// A serializable wrapper holding one scripted action as its attack type.
/// </summary>
[System.Serializable]
public struct ScriptedEvent
{
    public ScriptedAction AttackType;
}
