namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates a database or application role, with its owner when one is given (null for none).
	/// </summary>
	internal class CreateRoleStatement : DeploymentScriptStatementBase<Role, string, bool, string>
	{
		public CreateRoleStatement(Role role, string roleName, bool isAppRole, string owner, Options? options = null)
			: base(role, roleName, isAppRole, owner, BatchType.DataDefinition, ObjectType.Role, options)
		{}

		public Role Role { get { return Item1; } }
		public string RoleName { get { return Item2; } }
		public bool IsAppRole { get { return Item3; } }
		public string Owner { get { return Item4; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateRoleStatement);
		}
	}
}
