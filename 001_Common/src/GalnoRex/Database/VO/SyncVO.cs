using System;

namespace GalnoRex.Database.VO
{
    /// <summary>
    /// A content file's sync record, {"last_updated": timestamp}: the server's copy tells when the
    /// content file last changed, the device's copy when the local content file was fetched.
    /// </summary>
    [Serializable]
    public class SyncVO
    {
        public int last_updated;
    }
}
