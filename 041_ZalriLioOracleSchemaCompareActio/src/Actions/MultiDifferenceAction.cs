/*
 * Base for actions that cover several differences of one type at once. The constructor copies the
 * given differences into a private list, and Differences exposes that list.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    public abstract class MultiDifferenceAction<T> : Action where T : IDifference
    {
        private readonly IList<T> m_Diffs;

        internal MultiDifferenceAction(IEnumerable<T> diffs, SyncScriptInformation scriptinfo) : base(scriptinfo)
        {
            // Copying means later changes to the caller's sequence have no effect; a null sequence
            // throws ArgumentNullException.
            m_Diffs = new List<T>(diffs);
        }

        internal IList<T> Differences
        {
            // This is the internal list itself, so code that adds to it changes the action's
            // differences.
            get { return m_Diffs; }
        }
    }
}
