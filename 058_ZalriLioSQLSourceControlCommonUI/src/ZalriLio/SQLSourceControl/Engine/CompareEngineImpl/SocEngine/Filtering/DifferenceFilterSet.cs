using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters;
using Entries = ZalriLio.SQLSourceControl.Engine.LinkedDatabaseStoreSerializable;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.SocEngine.Filtering
{
    /// <summary>
    /// A kind of object a filter rule can name (written from the callers): the object types
    /// EngineUtils.IsRelevantToFiltering lets the filter menu item act on.
    /// </summary>
    internal sealed class FilterType : IFilterType
    {
        internal static readonly FilterType[] All = Enum.GetValues(typeof(PresentableObjectType)).Cast<PresentableObjectType>()
            .Where(EngineUtils.IsRelevantToFiltering).Select(t => new FilterType(t)).ToArray();

        private FilterType(PresentableObjectType objectType)
        {
            ObjectType = objectType;
        }

        internal PresentableObjectType ObjectType { get; }

        public string Name => ObjectType.GetSingularNameFor();

        public bool IsSchemaType => ObjectType == PresentableObjectType.Schema;
    }

    /// <summary>
    /// The filter rules of a linked database (written from the callers: the filtering window edits
    /// one and hands it back to the bound database, which keeps it with the link). Every type is
    /// included and has no rule until the user sets one.
    /// </summary>
    internal sealed class DifferenceFilterSet : IDifferenceFilterSet
    {
        private readonly HashSet<IFilterType> m_Excluded = new HashSet<IFilterType>();
        private readonly Dictionary<IFilterType, OrFilterSet> m_Rules = new Dictionary<IFilterType, OrFilterSet>();

        public IEnumerable<IFilterType> FilterTypes => FilterType.All;

        public bool IsIncluded(IFilterType filterType) => !m_Excluded.Contains(filterType);

        public void SetIncluded(IFilterType filterType, bool included)
        {
            if (included)
                m_Excluded.Remove(filterType);
            else
                m_Excluded.Add(filterType);
        }

        public OrFilterSet GetRule(IFilterType filterType) => m_Rules.TryGetValue(filterType, out var rule) ? rule : null;

        public void SetRule(IFilterType filterType, OrFilterSet rule)
        {
            if (rule == null)
                m_Rules.Remove(filterType);
            else
                m_Rules[filterType] = rule;
        }

        /// <summary>
        /// The stored entries name each type by its Name, and the property and operator of each
        /// condition by the text the rule grid shows.
        /// </summary>
        internal static List<Entries.FilterEntry> ToEntries(IDifferenceFilterSet filterSet) =>
            filterSet.FilterTypes.Where(t => !filterSet.IsIncluded(t) || filterSet.GetRule(t) != null).Select(t =>
            {
                var rule = filterSet.GetRule(t);
                return new Entries.FilterEntry
                {
                    FilterType = t.Name,
                    Excluded = !filterSet.IsIncluded(t),
                    Rule = rule == null ? null : new Entries.FilterRuleEntry
                    {
                        IsInclusionFilter = rule.IsInclusionFilter,
                        Conditions = rule.SubFilters.OfType<AndFilterSet>().SelectMany((and, group) => and.SubFilters.OfType<Filter>().Select(f =>
                            new Entries.FilterConditionEntry { Group = group, Property = f.ObjectProperty.ToString(), Operator = f.OperatorType.ToString(), Expression = f.OperatorExpression })).ToList()
                    }
                };
            }).ToList();

        internal static DifferenceFilterSet FromEntries(IEnumerable<Entries.FilterEntry> entries)
        {
            var filterSet = new DifferenceFilterSet();
            foreach (var entry in entries ?? Enumerable.Empty<Entries.FilterEntry>())
            {
                var filterType = FilterType.All.FirstOrDefault(t => t.Name == entry.FilterType);
                if (filterType == null)
                    continue;
                filterSet.SetIncluded(filterType, !entry.Excluded);
                if (entry.Rule == null)
                    continue;
                var rule = new OrFilterSet(entry.Rule.IsInclusionFilter);
                foreach (var group in entry.Rule.Conditions.GroupBy(c => c.Group))
                {
                    var and = new AndFilterSet();
                    and.SubFilters.AddRange(group.Select(c => new Filter(
                        FilterConversions.GetFilterableProperties(false).First(p => p.ToString() == c.Property),
                        FilterConversions.GetPropertyOperators().First(o => o.ToString() == c.Operator), c.Expression)));
                    rule.SubFilters.Add(and);
                }
                filterSet.SetRule(filterType, rule);
            }
            return filterSet;
        }
    }
}
