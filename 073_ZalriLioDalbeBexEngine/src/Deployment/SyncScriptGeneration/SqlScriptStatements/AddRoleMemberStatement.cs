namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Adds a member to a role, by name.
	/// </summary>
	internal class AddRoleMemberStatement : DeploymentScriptStatementBase<string, string>
	{
		public AddRoleMemberStatement(string roleName, string memberName, Options? options = null)
			: base(roleName, memberName, BatchType.DataDefinition, ObjectType.Role, options)
		{}

		public string RoleName { get { return Item1; } }
		public string MemberName { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AddRoleMemberStatement);
		}
	}
}
