/*
 * Specialises the row collection for schema differences by wrapping each incoming row as a
 * BindableSchemaRow. It records whether any left or right row carries a last-modified date. It
 * adds counts grouped by difference type and by grouping object-type description, computed over
 * the visible Items only and memoised in five dictionaries. The FlushObjectCountCaches override
 * clears these together with the base find caches, so ApplyFilter resets them too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.Schema
{
    internal class
        BindableSchemaRows : BindableRows<BindableSchemaRow>
    {
        public bool LeftHasALastModifiedDate { get; private set; }

        public bool RightHasALastModifiedDate { get; private set; }

        /// <summary>
        /// Checks the user's include choice on visible rows only and stops at the first one that is
        /// included; it is false when nothing is visible.
        /// </summary>
        public bool IsDifferenceSelected
        {
            get
            {
                foreach (var row in Items)
                {
                    if (row.Include)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Difference-type counts: the Include cache counts only rows the user selected, while the
        /// other cache counts all visible rows.
        /// </summary>
        private readonly Dictionary<SchemaDifferenceType, int> m_DiffTypeCacheAll =
            new Dictionary<SchemaDifferenceType, int>();

        private readonly Dictionary<SchemaDifferenceType, int> m_DiffTypeCacheInclude =
            new Dictionary<SchemaDifferenceType, int>();

        /// <summary>
        /// Object-type counts, keyed by the grouping description, with one cache for each
        /// CountMethod that has a cache.
        /// </summary>
        private readonly Dictionary<IObjectTypeDescription, int> m_ObjTypeCacheAll =
            new Dictionary<IObjectTypeDescription, int>();

        private readonly Dictionary<IObjectTypeDescription, int> m_ObjTypeCacheAllExcludingEquals =
            new Dictionary<IObjectTypeDescription, int>();

        private readonly Dictionary<IObjectTypeDescription, int> m_ObjTypeCacheInclude =
            new Dictionary<IObjectTypeDescription, int>();


        /// <summary>
        /// The sequence is enumerated again for each date flag after the base pass, so it must give
        /// the same rows each time, and every item must be an ISchemaDifferenceRow for Cast to
        /// succeed. Each call replaces the flags with values from this batch only.
        /// </summary>
        public override void AddRows(IEnumerable<IDifferenceRow> differenceRows)
        {
            base.AddRows(differenceRows);

            LeftHasALastModifiedDate = differenceRows
                                                 .Cast<ISchemaDifferenceRow>()
                                                 .Select(x => x.LLastModified)
                                                 .Any(x => x != default(DateTime));

            RightHasALastModifiedDate = differenceRows
                                                  .Cast<ISchemaDifferenceRow>()
                                                  .Select(x => x.RLastModified)
                                                  .Any(x => x != default(DateTime));
        }

        /// <summary>
        /// With include set, the Equal group always counts as 0, because Equal rows never count as
        /// selected; without include, it counts every visible row of that type. The result is
        /// cached per group until flushed.
        /// </summary>
        public int CountItemsInGroup(SchemaDifferenceType @group, bool include)
        {
            var cache = include ? m_DiffTypeCacheInclude : m_DiffTypeCacheAll;
            if (!cache.ContainsKey(@group))
            {
                var count = include
                    ? @group == SchemaDifferenceType.Equal ? 0
                        : Items.Count(row => row.Include && row.DifferenceType == @group)
                    : Items.Count(row => row.DifferenceType == @group);
                cache.Add(@group, count);
            }

            return cache[@group];
        }

        /// <summary>
        /// Uses the same caching and -1 result as the base CountItemsInFindGroup, but groups rows
        /// by GroupingObjectTypeDescription instead of by the find-match flag.
        /// </summary>
        public int CountItemsInGroup(IObjectTypeDescription group, CountMethod method)
        {
            Dictionary<IObjectTypeDescription, int> cache = null;
            switch (method)
            {
                case CountMethod.Selected:
                    cache = m_ObjTypeCacheInclude;
                    break;
                case CountMethod.Total:
                    cache = m_ObjTypeCacheAll;
                    break;
                case CountMethod.TotalExcludingEquals:
                    cache = m_ObjTypeCacheAllExcludingEquals;
                    break;
            }

            // fail -1 on invalid input (None)
            if (cache == null)
                return -1;

            if (!cache.ContainsKey(@group))
            {
                var count = -1;
                switch (method)
                {
                    case CountMethod.Selected:
                        // Include combined with a non-Equal type is the same test as the base
                        // class's IsIncluded && IsSyncable.
                        count = Items.Count(d => d.Include && d.DifferenceType != SchemaDifferenceType.Equal && d.GroupingObjectTypeDescription == group);
                        break;
                    case CountMethod.Total: // ignore Include flag (select all is used)
                        count = Items.Count(d => d.GroupingObjectTypeDescription == group);
                        break;
                    case CountMethod.TotalExcludingEquals:
                        count = Items.Count(d => d.DifferenceType != SchemaDifferenceType.Equal && d.GroupingObjectTypeDescription == group);
                        break;
                }
                cache.Add(@group, count);
            }
            return cache[@group];
        }

        public override void FlushObjectCountCaches()
        {
            m_DiffTypeCacheInclude.Clear();
            m_DiffTypeCacheAll.Clear();
            m_ObjTypeCacheInclude.Clear();
            m_ObjTypeCacheAll.Clear();
            m_ObjTypeCacheAllExcludingEquals.Clear();
            // The base call also clears the find caches, so this one override resets every count
            // this collection keeps.
            base.FlushObjectCountCaches();
        }

        protected override BindableSchemaRow WrapRow(IDifferenceRow differenceRow)
        {
            // The cast throws when a row is not an ISchemaDifferenceRow, which stops AddRows
            // midway with the earlier rows already added.
            return new BindableSchemaRow((ISchemaDifferenceRow) differenceRow);
        }
    }
}
