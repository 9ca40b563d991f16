namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using ZalriLio.Oracle.SchemaCompare.Comparison;
    using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;

    /// <summary>
    /// Base for actions that script a single constraint; TObj is whichever side (source or target)
    /// the SQL is generated from.
    /// </summary>
    public abstract class ConstraintAction<TObj> : SingleDifferenceAction<IConstraintDifference> where TObj : IConstraint
    {
        private readonly IConstraintDifference m_CDiff;
        private readonly TObj m_Constraint;

        /// <summary>
        /// Construct abstract constraint Action.
        /// </summary>
        /// <param name="difference">difference corresponding to the constraint.</param>
        /// <param name="constraint">object to apply the action on (left or right)</param>
        /// <param name="scriptinfo">object name mapping</param>
        internal ConstraintAction(IConstraintDifference difference, TObj constraint, SyncScriptInformation scriptinfo) :
            base(difference, scriptinfo)
        {
            m_CDiff = difference;
            m_Constraint = constraint;
        }

        public IConstraintDifference ConstraintDifference => m_CDiff;

        protected TObj Constraint => m_Constraint;

        /// <remarks>
        /// The level of object for which the MDiff will be created.
        /// </remarks>
        public sealed override ISchemaObjectDifference TopLevelDifference => m_CDiff.GetParent()!;

        /// <remarks>
        /// Should be unique within an MDiff of the TopLevelDifference.
        /// </remarks>
        internal sealed override string ActionIdentifier => m_Constraint.Parent.FullyQualifiedName + " " + m_Constraint.FullyQualifiedName;
    }
}
