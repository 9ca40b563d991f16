using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Alters a function. When the caller gives the ALTER text (for example with schema binding removed) that text is used; otherwise the function scripts itself as an ALTER.
	/// </summary>
	internal class AlterFunctionStatement : DeploymentScriptStatementBase<Function, bool, string>
	{
		public AlterFunctionStatement(Function function, bool targetIsEncrypted, Options? options = null, string sql = null)
			: base(function, targetIsEncrypted, sql, BatchType.DataDefinition, ObjectType.Function, options)
		{}

		public Function Function { get { return Item1; } }
		public bool TargetIsEncrypted { get { return Item2; } }
		public string Sql { get { return Item3; } }

		/// <summary>
		/// The caller's ALTER text is only given for the function with its schema binding removed.
		/// </summary>
		public bool IsSchemaBindingRemoval { get { return Sql != null; } }

		public string GetSql(IFeatureChecker targetFeatures, Options options)
		{
			return Sql ?? Function.GetSql(options, TargetIsEncrypted, true, targetFeatures);
		}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterFunctionStatement);
		}
	}
}
