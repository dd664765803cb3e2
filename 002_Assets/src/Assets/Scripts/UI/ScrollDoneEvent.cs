using System;
using UnityEngine.Events;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Raised with the page a paged scroll came to rest on.
    /// </summary>
    [Serializable]
    public class ScrollDoneEvent : UnityEvent<int>
    {
    }
}
