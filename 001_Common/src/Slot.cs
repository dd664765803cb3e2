using UnityEngine;

[System.Serializable]
public struct Slot
{
    public Group[] Groups;
    public Enemy[] Enemies;
#if UNITY_EDITOR
    [SerializeField]
    private bool _isEnemiesOpen;
    [SerializeField]
    private bool _isGroupsOpen;

    [SerializeField]
    private bool _duplicate;
    #endif


}
