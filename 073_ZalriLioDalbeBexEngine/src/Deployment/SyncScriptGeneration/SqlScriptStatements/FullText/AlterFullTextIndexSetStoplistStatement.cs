
/*
 * Holds three values for a stoplist alter on a full-text index: the parent name (Item1), the
 * FullTextStoplistType (Item2) and the FullTextStoplist (Item3). Accept passes it to the matching
 * SqlFor overload, and Equals compares only against the same type through EqualsImpl.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents a ALTER FULLTEXT INDEX ... SET STOPLIST statement.
    /// </summary>
    internal class  AlterFullTextIndexSetStoplistStatement : DeploymentScriptStatementBase<string, FullTextStoplistType, FullTextStoplist>
    {
        /// <summary>
        /// No options can be supplied; the base always receives null.
        /// </summary>
        public AlterFullTextIndexSetStoplistStatement(string parentName, FullTextStoplistType stoplistType, FullTextStoplist stoplist)
            : base(parentName, stoplistType, stoplist, BatchType.DataDefinition, ObjectType.FullTextIndex, null)
        {
        }

        public string ParentName
        {
            get { return Item1; }
        }

        public FullTextStoplistType StoplistType
        {
            get { return Item2; }
        }
     
        public FullTextStoplist Stoplist
        {
            get { return Item3; }
        }

        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public override bool Equals(IDeploymentScriptStatement other)
        {
            return EqualsImpl(other as AlterFullTextIndexSetStoplistStatement);
        }
    }
}
