using UnityEngine;

/// <summary>
/// Inspector attribute for a string field that names one of the statistics in TrophyStatistics.
/// </summary>
public class StatisticTagAttribute : PropertyAttribute
{
}
