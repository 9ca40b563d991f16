/*
 * Accepts a DifferenceFilter only if every filtered object type can be filtered and each type's
 * condition is null, True, or an OR whose items are each a single Condition or an AND made only of
 * Conditions.
 */
using System;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Filter
{
    public class UIFilterFormatValidator : IFilterValidator
    {
        public bool IsValid(DifferenceFilter filter)
        {
            foreach (var objectFilter in filter.ObjectFilters)
            {
                if (!DifferenceFilter.CanBeFiltered(objectFilter.Key))
                {
                    return false;
                }

                var objectTypeFilter = objectFilter.Value;
                var filterCondition = objectTypeFilter.Filter;

                // A missing or always-true condition places no restriction, so it is accepted.
                if (filterCondition == null || filterCondition == True<FilterableObjectId>.Value)
                {
                    continue;
                }

                var orCond = filterCondition as OR<FilterableObjectId>;
                if (orCond == null)
                {
                    return false;
                }

                // An InvalidCastException while walking the OR counts as an invalid filter and is
                // not rethrown.
                try
                {
                    foreach (var andCond in orCond)
                    {
                        if (andCond is Condition)
                        {
                            continue;
                        }

                        var andCondAsAnd = andCond as AND<FilterableObjectId>;
                        if (andCondAsAnd == null)
                        {
                            return false;
                        }

                        // Anything deeper than one level fails here, such as an OR nested inside
                        // an AND.
                        if (andCondAsAnd.Any(andCon => !(andCon is Condition)))
                        {
                            return false;
                        }
                    }
                }
                catch (InvalidCastException)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
