using System;

namespace CalvaVan.UI
{
    /// <summary>
    /// Takes the bids of the screens that react to the Android back button; each frame only the
    /// highest bid runs.
    /// </summary>
    public interface IAndroidBackButtonController
    {
        void SetBackEventObject(Action action, int priority);
    }
}
