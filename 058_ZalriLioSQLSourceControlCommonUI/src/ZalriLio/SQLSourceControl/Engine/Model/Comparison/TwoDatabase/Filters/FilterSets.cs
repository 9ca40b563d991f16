using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters
{
    /// <summary>
    /// One member of a filter rule: a single condition or a group of them (written from the
    /// callers: the rule grid reads and writes these).
    /// </summary>
    public abstract class FilterNode
    {
    }

    /// <summary>
    /// The rule of one filter type: its groups are OR'ed; an inclusion rule keeps the objects it
    /// matches, an exclusion rule leaves them out.
    /// </summary>
    public sealed class OrFilterSet : FilterNode
    {
        public OrFilterSet(bool isInclusionFilter)
        {
            IsInclusionFilter = isInclusionFilter;
        }

        public bool IsInclusionFilter { get; }

        public List<FilterNode> SubFilters { get; } = new List<FilterNode>();
    }

    /// <summary>
    /// Conditions that must all hold.
    /// </summary>
    public sealed class AndFilterSet : FilterNode
    {
        public List<FilterNode> SubFilters { get; } = new List<FilterNode>();
    }

    /// <summary>
    /// One condition: a property of the object compared with a text.
    /// </summary>
    public sealed class Filter : FilterNode
    {
        public Filter(ObjectPropertyType objectProperty, PropertyOperatorType operatorType, string operatorExpression)
        {
            ObjectProperty = objectProperty;
            OperatorType = operatorType;
            OperatorExpression = operatorExpression;
        }

        public ObjectPropertyType ObjectProperty { get; }

        public PropertyOperatorType OperatorType { get; }

        public string OperatorExpression { get; }
    }
}
