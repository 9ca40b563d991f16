/*
 * Offers one shared data-definition statement that holds no items. Callers reach it through
 * Instance, and the private constructor keeps any other copy from being made.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	internal class EnableSelectiveXmlIndexesStatement : DeploymentScriptStatementBase
	{
		private static readonly EnableSelectiveXmlIndexesStatement s_Instance = new EnableSelectiveXmlIndexesStatement();
		private EnableSelectiveXmlIndexesStatement() : base(BatchType.DataDefinition, ObjectType.Unknown) { }
		public static EnableSelectiveXmlIndexesStatement Instance
		{
			get { return s_Instance; }
		}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}
	}
}
