namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// One change of an object between the database and source control, as the grids list it.
    /// </summary>
    public interface IDifference
    {
        string OwnerName { get; }

        string ObjectName { get; }

        /// <summary>Whether the change is ticked to be committed or retrieved.</summary>
        bool Selected { get; set; }

        /// <summary>Whether the user may tick the change (selectors and grids skip it otherwise).</summary>
        bool CanBeSelected { get; }

        /// <summary>Who last changed the object (shared development model).</summary>
        Model.Comparison.TwoDatabase.User.AssociatedUser AssociatedUser { get; }

        Model.Comparison.Object.PresentableObjectType ObjectType { get; }

        Model.Comparison.ThreeDatabase.ChangeType ChangeType { get; }

        /// <summary>Whether the change takes part in a conflict (also when it can't be ticked).</summary>
        bool RelatedToConflict { get; }

        /// <summary>The other changes that go with this one (the grid scrolls them into view with it).</summary>
        System.Collections.Generic.IEnumerable<IDifference> RelatedChanges { get; }

        /// <summary>
        /// The database's script (left) against source control's (right), a row a line, with the
        /// regions the viewer may collapse.
        /// </summary>
        System.Collections.Generic.List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString> GetComparisonStrings(out System.Collections.Generic.List<ObjectDifferencePane.ComparisonRegion> collapsedRegions);
    }
}
