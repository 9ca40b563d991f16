using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff.ConflictResolutionStores
{
    /// <summary>
    /// The side the user chose for each conflicted object of one database (written from the
    /// callers): the lists are fetched anew on each refresh, and the selection restorer ticks again
    /// only the rows that can be ticked, so a resolved conflict must stay resolved across them.
    /// </summary>
    public sealed class ConflictResolutionStore
    {
        private readonly Dictionary<string, ConflictResolution> m_Resolutions = new Dictionary<string, ConflictResolution>();

        public ConflictResolution this[string objectKey]
        {
            get
            {
                lock (m_Resolutions)
                    return m_Resolutions.TryGetValue(objectKey, out var resolution) ? resolution : ConflictResolution.None;
            }
            set
            {
                lock (m_Resolutions)
                    m_Resolutions[objectKey] = value;
            }
        }

        /// <summary>
        /// Forgets the objects no longer in conflict, so a later conflict of one starts unresolved.
        /// </summary>
        public void KeepOnly(IEnumerable<string> objectKeys)
        {
            var kept = new HashSet<string>(objectKeys);
            lock (m_Resolutions)
                foreach (var objectKey in m_Resolutions.Keys.Where(k => !kept.Contains(k)).ToList())
                    m_Resolutions.Remove(objectKey);
        }
    }
}
