
/*
 * Holds the parent name (Item1) and the FullTextChangeTracking setting (Item2) for a
 * change-tracking alter on a full-text index, with its SQL produced by the generator overload
 * Accept selects.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents a ALTER FULLTEXT INDEX ... SET CHANGE_TRACKING statement.
    /// </summary>
    internal class AlterFullTextIndexSetChangeTrackingStatement : DeploymentScriptStatementBase<string, FullTextChangeTracking>
    {
        /// <summary>
        /// The constructor has no options parameter and always passes null options to the base.
        /// </summary>
        public AlterFullTextIndexSetChangeTrackingStatement(string parentName, FullTextChangeTracking changeTracking)
            : base(parentName, changeTracking, BatchType.DataDefinition, ObjectType.FullTextIndex, null)
        {
        }

        public string ParentName
        {
            get { return Item1; }
        }

        public FullTextChangeTracking ChangeTracking
        {
            get { return Item2; }
        }

        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public override bool Equals(IDeploymentScriptStatement other)
        {
            return EqualsImpl(other as AlterFullTextIndexSetChangeTrackingStatement);
        }
    }
}
