using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// One named wait handle per database, so that one studio instance at a time works on a database
    /// (written from the callers: the main pane asks for the current database's handle and polls
    /// until it gets it; the Object Explorer releases the others when the selection leaves a
    /// database). The instance that made the handle holds it until it is released.
    /// </summary>
    internal sealed class DatabaseEventWaitHandleStore : IDatabaseEventWaitHandleStore
    {
        readonly Dictionary<DatabaseId, EventWaitHandle> m_Held = new Dictionary<DatabaseId, EventWaitHandle>();

        public bool RequestEventWaitHandle(DatabaseId databaseId)
        {
            lock (m_Held)
            {
                if (m_Held.ContainsKey(databaseId))
                    return true;
                var handle = new EventWaitHandle(false, EventResetMode.ManualReset, Name(databaseId), out var createdNew);
                if (!createdNew)
                {
                    // Another instance holds it.
                    handle.Dispose();
                    return false;
                }
                m_Held.Add(databaseId, handle);
                return true;
            }
        }

        /// <summary>Releases every handle but the given database's (all of them for null).</summary>
        public void ReleaseOldEventHandles(DatabaseId databaseId)
        {
            lock (m_Held)
            {
                foreach (var old in m_Held.Keys.Where(id => !id.Equals(databaseId)).ToList())
                {
                    m_Held[old].Dispose();
                    m_Held.Remove(old);
                }
            }
        }

        // Kernel object names take no backslash (a named instance has one).
        static string Name(DatabaseId databaseId) =>
            ("SQLSourceControl." + databaseId.ServerAndInstanceName + "." + databaseId.DatabaseName).ToLowerInvariant().Replace('\\', '_');
    }
}
