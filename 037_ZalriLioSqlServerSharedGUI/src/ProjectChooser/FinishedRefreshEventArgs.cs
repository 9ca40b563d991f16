/*
 * Carries the outcome of a refresh: whether anything was updated or reset, how many items were
 * added, and integer lists for deleted and refreshed entries. All values are set once in the
 * constructor.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.ProjectChooser
{
    internal sealed class FinishedRefreshEventArgs
    {
        public FinishedRefreshEventArgs(bool updated, bool reset, int numAdded, List<int> deleted, List<int> refreshed)
        {
            Updated = updated;
            Reset = reset;
            NumAdded = numAdded;
            Deleted = deleted;
            Refreshed = refreshed;
        }

        public bool Updated { get; }

        public bool Reset { get; }

        public int NumAdded { get; }

        /// <summary>
        /// The lists are stored by reference, so later changes by the caller show through this
        /// property.
        /// </summary>
        public List<int> Deleted { get; }

        public List<int> Refreshed { get; }
    }
}
