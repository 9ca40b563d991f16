using System;

namespace ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer
{
    /// <summary>
    /// The state the studio reports for a database node; any flag but Online is a non-normal state
    /// (written from IconChooser).
    /// </summary>
    [Flags]
    public enum DatabaseStatus
    {
        Online = 1,
        Offline = 2,
        Restoring = 4,
        Recovering = 8,
        NotRecovered = 16,
        Suspect = 32
    }
}
