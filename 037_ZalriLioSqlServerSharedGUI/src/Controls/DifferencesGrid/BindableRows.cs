/*
 * Keeps every wrapped difference row in one list and exposes only the rows that pass the current
 * filter through the base collection's Items, which is what the grid binds to. AddRows wraps each
 * incoming row with the subclass's WrapRow, appends it to both lists, and records the object type
 * names and owners it sees. ApplyFilter rebuilds Items from the full list and re-runs the find
 * phrase. The FindPhrase setter marks each visible row as matching or not. CountItemsInFindGroup
 * memoises counts per match flag, so counts stay stale until the caches are cleared: ApplyFilter
 * and the FindPhrase setter clear them, and other changes, such as a row's inclusion, need an
 * explicit FlushObjectCountCaches call.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Model;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid
{
    // This is like a ObservableCollection<> but optimised for number crunching.
    internal abstract class BindableRows<TBoundRow> : System.Collections.ObjectModel.ReadOnlyCollection<TBoundRow>, IFilterableDataBinding
        where TBoundRow : BindableRow
    {
        /// <summary>
        /// Every row ever added, in insertion order and regardless of the filter; Items is rebuilt
        /// from this list, so hidden rows are never lost.
        /// </summary>
        protected readonly List<TBoundRow> m_DifferenceRows = new List<TBoundRow>();

        /// <summary>
        /// Each cache is keyed by the find-match flag, so it holds at most two entries, one for
        /// matching rows and one for non-matching rows.
        /// </summary>
        private readonly Dictionary<bool, int> m_FindCacheAll = new Dictionary<bool, int>();
        private readonly Dictionary<bool, int> m_FindCacheAllExcludingEquals = new Dictionary<bool, int>();
        private readonly Dictionary<bool, int> m_FindCacheInclude = new Dictionary<bool, int>();
        /// <summary>
        /// The sets remove duplicate names and only grow, because no code in this class removes
        /// from them.
        /// </summary>
        private readonly ISet<string> m_ObjectTypes = new HashSet<string>();
        private readonly ISet<string> m_Owners = new HashSet<string>();

        private string m_FindPhrase;

        /// <summary>
        /// The empty list given to the base becomes Items, which lets this class change a
        /// collection that callers see as read-only.
        /// </summary>
        protected BindableRows()
            : base(new List<TBoundRow>())
        {
            MultipleOwners = false;
        }

        /// <summary>
        /// Once set to true it is never reset, even if later filtering hides the row that set it.
        /// </summary>
        public bool MultipleOwners { get; private set; }

        public ICollection<string> ObjectTypeNames => m_ObjectTypes;

        public ICollection<string> Owners => m_Owners;

        public void ApplyFilter(IDifferenceFilter differenceFilter)
        {
            FlushObjectCountCaches();
            Items.Clear();
            foreach (var row in m_DifferenceRows)
            {
                // Every row gets its flag refreshed, including the ones about to be hidden, so
                // row-level state that depends on the filter stays consistent.
                row.ExcludedByFilter = differenceFilter.IsExcluded(row.DifferenceRow);
                if (!row.ExcludedByFilter)
                    Items.Add(row);
            }
            // Reassigning the stored phrase re-evaluates MatchesFind for the rebuilt Items and
            // clears the find caches; when no phrase has been set, this step is skipped.
            if (m_FindPhrase != null)
                FindPhrase = m_FindPhrase;
        }

        public string FindPhrase
        {
            get => m_FindPhrase;
            set
            {
                m_FindPhrase = value;

                // The match is a case-insensitive substring test on either side's name or owner,
                // with nulls treated as empty; for example, "cust" matches LName "Customers". Only
                // visible rows are evaluated.
                foreach (TBoundRow row in Items)
                    row.MatchesFind = (row.LName ?? "").ToUpperInvariant().Contains(m_FindPhrase.ToUpperInvariant())
                                      || (row.RName ?? "").ToUpperInvariant().Contains(m_FindPhrase.ToUpperInvariant())
                                      || (row.LOwner ?? "").ToUpperInvariant().Contains(m_FindPhrase.ToUpperInvariant())
                                      || (row.ROwner ?? "").ToUpperInvariant().Contains(m_FindPhrase.ToUpperInvariant());

                m_FindCacheInclude.Clear();
                m_FindCacheAll.Clear();
                m_FindCacheAllExcludingEquals.Clear();
            }
        }

        /// <summary>
        /// total leaves out rows that cannot be synced, while totalIncludingEquals counts every
        /// visible row in the group.
        /// </summary>
        public void GetFilterDifferenceCounts(bool matches, out int total, out int totalIncludingEquals,
            out int selected)
        {
            selected = CountItemsInFindGroup(matches, CountMethod.Selected);
            total = CountItemsInFindGroup(matches, CountMethod.TotalExcludingEquals);
            totalIncludingEquals = CountItemsInFindGroup(matches, CountMethod.Total);
        }

        public int UnfilteredCount => m_DifferenceRows.Count;

        /// <summary>
        /// Virtual so that subclasses can clear their own caches as well; overrides should call
        /// this base method.
        /// </summary>
        public virtual void FlushObjectCountCaches()
        {
            m_FindCacheInclude.Clear();
            m_FindCacheAll.Clear();
            m_FindCacheAllExcludingEquals.Clear();
        }


        /// <summary>
        /// Adding rows neither applies the current filter nor clears the caches, so new rows are
        /// visible until the next ApplyFilter call.
        /// </summary>
        public virtual void AddRows(IEnumerable<IDifferenceRow> differenceRows)
        {
            foreach (var differenceRow in differenceRows)
            {
                var boundRow = WrapRow(differenceRow);
                m_DifferenceRows.Add(boundRow);
                Items.Add(boundRow);

                // A side contributes a type name and an owner only when the object exists there;
                // null or empty owners stay out of the owner set.
                if (differenceRow.LExists)
                {
                    m_ObjectTypes.Add(boundRow.LObjectTypeName);
                    if (!string.IsNullOrEmpty(boundRow.LOwner))
                        m_Owners.Add(boundRow.LOwner);

                    // The flag becomes true as soon as any existing side has an owner other than
                    // "dbo"; for example, owners "dbo" then "sales" set it on the second row.
                    if (!string.IsNullOrEmpty(boundRow.LOwner) && differenceRow.LOwner != "dbo")
                        MultipleOwners = true;
                }

                if (differenceRow.RExists)
                {
                    m_ObjectTypes.Add(boundRow.RObjectTypeName);
                    if (!string.IsNullOrEmpty(boundRow.ROwner))
                        m_Owners.Add(boundRow.ROwner);

                    if (!string.IsNullOrEmpty(boundRow.ROwner) && differenceRow.ROwner != "dbo")
                        MultipleOwners = true;
                }
            }
        }

        protected abstract TBoundRow WrapRow(IDifferenceRow differenceRow);

        /// <summary>
        /// Returns -1 for a method without a cache. Otherwise the count for a given method and
        /// match flag is computed once over the visible Items and reused until flushed. Selected
        /// requires both IsIncluded and IsSyncable.
        /// </summary>
        public int CountItemsInFindGroup(bool matches, CountMethod method)
        {
            Dictionary<bool, int> cache = null;
            switch (method)
            {
                case CountMethod.Selected:
                    cache = m_FindCacheInclude;
                    break;
                case CountMethod.Total:
                    cache = m_FindCacheAll;
                    break;
                case CountMethod.TotalExcludingEquals:
                    cache = m_FindCacheAllExcludingEquals;
                    break;
            }

            // fail -1 on invalid input (None)
            if (cache == null)
                return -1;

            if (!cache.ContainsKey(matches))
            {
                var count = -1;
                switch (method)
                {
                    case CountMethod.Selected:
                        count = Items.Count(row => row.IsIncluded && row.IsSyncable && row.MatchesFind == matches);
                        break;
                    case CountMethod.Total: // ignore Include flag (select all is used)
                        count = Items.Count(row => row.MatchesFind == matches);
                        break;
                    case CountMethod.TotalExcludingEquals:
                        count = Items.Count(row => row.IsSyncable && row.MatchesFind == matches);
                        break;
                }
                cache.Add(matches, count);
            }
            return cache[matches];
        }
    }
}
