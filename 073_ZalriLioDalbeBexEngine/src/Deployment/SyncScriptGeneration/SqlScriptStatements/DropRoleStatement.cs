namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops a database or application role.
	/// </summary>
	internal class DropRoleStatement : DeploymentScriptStatementBase<Role, string, bool>
	{
		public DropRoleStatement(Role role, string roleName, bool isAppRole, Options? options = null)
			: base(role, roleName, isAppRole, BatchType.DataDefinition, ObjectType.Role, options)
		{}

		public Role Role { get { return Item1; } }
		public string RoleName { get { return Item2; } }
		public bool IsAppRole { get { return Item3; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropRoleStatement);
		}
	}
}
