using System;
using System.Globalization;

/// <summary>
/// What the player last got for watching a rewarded ad. Times are saved as DateTime.ToBinary
/// written as a decimal string; a time never set is DateTime.MinValue.
/// </summary>
public class IncentifiedAds : IArchivable
{
    /// <summary>
    /// When the upgrade wheel last levelled a sword.
    /// </summary>
    public DateTime PreviousSwordUpgradeTime { get; set; }

    public void Load(Archive archive)
    {
        string time = archive.LoadStr("previousSwordUpgradeTime", string.Empty);
        PreviousSwordUpgradeTime = string.IsNullOrEmpty(time)
            ? DateTime.MinValue
            : DateTime.FromBinary(long.Parse(time, CultureInfo.InvariantCulture));
    }

    public void Save(Archive archive)
    {
        archive.Save("previousSwordUpgradeTime", PreviousSwordUpgradeTime.ToBinary().ToString(CultureInfo.InvariantCulture));
    }
}
