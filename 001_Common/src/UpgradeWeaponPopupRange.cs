/// <summary>
/// One slice of the upgrade wheel: the part of a full turn, from Min to Max in 0..1, that lands on
/// its sword.
/// </summary>
public class UpgradeWeaponPopupRange
{
    public float Min;
    public float Max;
    public TelmeRix.Sword Sword;
}
