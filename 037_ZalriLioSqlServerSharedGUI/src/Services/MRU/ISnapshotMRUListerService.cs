/*
 * Returns the recently read snapshot file names and records a newly read snapshot.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
    public interface ISnapshotMRUListerService
    {
        IEnumerable<string> GetRecentlyReadSnapshots();
        void AddRecentlyReadSnapshot(string fileName);
    }
}
