using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A change set's changes, as the lists bind them; Filtered holds those the filter lets
    /// through (written from the callers: the commit tab's notifications read Filtered).
    /// </summary>
    public class DifferenceList : List<IDifference>
    {
        /// <summary>Whether the filter lets a change through; null lets every change through.</summary>
        public Predicate<IDifference> Filter { get; set; }

        public IList<IDifference> Filtered => Filter == null ? (IList<IDifference>)this : FindAll(Filter);
    }
}
