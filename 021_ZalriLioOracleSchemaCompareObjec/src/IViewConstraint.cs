namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Detauls about a constraint applied to a view. A subquery check constaint may be specified on a view.
    /// </summary>
    public interface IViewConstraint : IConstraint, IDatabaseObject
    {
        /// <summary>
        /// Whether the constraint is applied as a subquery check constraint or a view constraint.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        ViewConstraintType ViewConstraintType { get; }
    }
}
