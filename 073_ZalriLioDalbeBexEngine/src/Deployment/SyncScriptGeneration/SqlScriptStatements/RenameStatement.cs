/*
 * Models renaming a database object. It keeps the object before and after the rename, plus an
 * optional parent name, under an object type chosen by the caller.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class RenameStatement : DeploymentScriptStatementBase<IDatabaseObject, IDatabaseObject, string>
	{
		public IDatabaseObject OldDatabaseObject {  get { return Item1; } }
		public IDatabaseObject NewDatabaseObject {  get { return Item2; } }
		public string ParentName {  get { return Item3; } }

		/// <summary>
		/// parentName comes after options and defaults to null, so a caller that passes neither
		/// gets null options and a null parent name.
		/// </summary>
		public RenameStatement(IDatabaseObject oldDatabaseObject, IDatabaseObject newDatabaseObject, ObjectType objectType, Options? options = null, string parentName = null)
			: base(oldDatabaseObject, newDatabaseObject, parentName, BatchType.DataDefinition, objectType, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as RenameStatement);
		}
	}
}
