using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops a security policy; only its name is kept.
	/// </summary>
	internal class DropSecurityPolicyStatement : DeploymentScriptStatementBase<string>
	{
		public DropSecurityPolicyStatement(SecurityPolicy securityPolicy, Options? options = null)
			: base(securityPolicy.FullyQualifiedName, BatchType.DataDefinition, ObjectType.SecurityPolicy, options)
		{}

		public string SecurityPolicyName { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropSecurityPolicyStatement);
		}
	}
}
