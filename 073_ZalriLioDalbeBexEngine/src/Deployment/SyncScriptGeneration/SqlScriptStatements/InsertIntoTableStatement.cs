
/*
 * Models copying rows from a source table into a target table, holding the target, the source, a
 * list of per-column mappings and one more name string. Each FieldTransfer pairs a target field
 * with its source field, a cast to apply and a flag that marks the target column to be defaulted.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class InsertIntoTableStatement : DeploymentScriptStatementBase<string, string, System.Collections.Generic.List<InsertIntoTableStatement.FieldTransfer>, string>
	{
		public string InsertIntoTable { get { return Item1; } }
		public string SelectFromTable { get { return Item2; } }
		public System.Collections.Generic.List<FieldTransfer> FieldTransfers  { get { return Item3; } }
		public string NameToInsertIntoTable { get { return Item4; } }

		public InsertIntoTableStatement(string insertIntoTable, string selectFromTable, System.Collections.Generic.List<FieldTransfer> fieldTransfers, string nameToInsertIntoTable)
			: base(insertIntoTable, selectFromTable, fieldTransfers, nameToInsertIntoTable, BatchType.DataDefinition, ObjectType.Table)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as InsertIntoTableStatement);
		}

		/// <summary>
		/// Once built it cannot change, because every setter is private.
		/// </summary>
		internal class FieldTransfer
		{
			/// <summary>
			/// No argument is checked, so either field may be null as passed.
			/// </summary>
			public FieldTransfer(IField insertIntoField, IField selectFromField, CastType castType, bool shouldBeDefaulted)
			{
				InsertIntoField = insertIntoField;
				SelectFromField = selectFromField;
				CastType = castType;
				ShouldBeDefaulted = shouldBeDefaulted;
			}

			public IField InsertIntoField { get; private set; }

			public IField SelectFromField { get; private set; }

			public CastType CastType { get; private set; }

			public bool ShouldBeDefaulted { get; private set; }
		}

	}
}
