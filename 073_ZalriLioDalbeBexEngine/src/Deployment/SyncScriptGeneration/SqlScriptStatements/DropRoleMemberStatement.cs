namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Removes a member from a role; the role is kept for the existence test.
	/// </summary>
	internal class DropRoleMemberStatement : DeploymentScriptStatementBase<Role, string, string>
	{
		public DropRoleMemberStatement(Role role, string roleName, string memberName, Options? options = null)
			: base(role, roleName, memberName, BatchType.DataDefinition, ObjectType.Role, options)
		{}

		public Role Role { get { return Item1; } }
		public string RoleName { get { return Item2; } }
		public string MemberName { get { return Item3; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropRoleMemberStatement);
		}
	}
}
