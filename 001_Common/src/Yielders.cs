/*
 * Hands out shared instances: one end-of-frame wait, one fixed-update wait, and one WaitForSeconds
 * per distinct duration.
 */
using System.Collections.Generic;
using UnityEngine;
//Caches yield instructions to reduce GC

public static class Yielders
{
    private static readonly Dictionary<float, WaitForSeconds> _timeInterval = new Dictionary<float, WaitForSeconds>();

    private static readonly WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();
    public static WaitForEndOfFrame EndOfFrame { get { return _endOfFrame; } }
    private static readonly WaitForFixedUpdate _fixedUpdate = new WaitForFixedUpdate();
    public static WaitForFixedUpdate FixedUpdate { get { return _fixedUpdate; } }

    /// <summary>
    /// The static cache is never cleared, so it keeps an entry for every distinct seconds value
    /// ever requested. Asking for 0.5 twice returns the same object.
    /// </summary>
    public static WaitForSeconds Wait(float seconds)
    {
        if (!_timeInterval.ContainsKey(seconds))
        {
            _timeInterval.Add(seconds, new WaitForSeconds(seconds));
        }
        return _timeInterval[seconds];
    }

}
