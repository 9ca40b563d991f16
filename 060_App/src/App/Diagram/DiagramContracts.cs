/*
 * Declares a predicate delegate over IDependency, a filter-change handler taking
 * DatabaseColorChangedEventArgs, and four enums that share the same three members valued 0 to 2.
 */
using Dependencies;

namespace App.Diagram
{
    internal delegate bool DependencyFilter(IDependency dependency);

    internal delegate void FilterChangedHandler(object sender, DatabaseColorChangedEventArgs e);

    internal enum SortColumn
    {
        Default = 0,
        Alternate = 1,
        Extended = 2,
    }

    internal enum SortOrder2
    {
        Default = 0,
        Alternate = 1,
        Extended = 2,
    }

    internal enum GroupMode
    {
        Default = 0,
        Alternate = 1,
        Extended = 2,
    }

    internal enum ViewMode
    {
        Default = 0,
        Alternate = 1,
        Extended = 2,
    }
}
