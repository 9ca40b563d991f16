/*
 * Models switching a security policy's not-for-replication setting, reduced to the policy's fully
 * qualified name and a keyword string.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SecurityPolicies
{
	internal class AlterSecurityPolicySetNotForReplicationStatement : DeploymentScriptStatementBase<string, string>
	{
		public string SecurityPolicyName { get { return Item1; } }
		public string NotForReplicationChange { get { return Item2; } }

		/// <summary>
		/// The keyword follows the model: a policy with NotForReplication true gives "ADD", and
		/// false gives "DROP", so the statement records which way the setting must change to match
		/// the policy.
		/// </summary>
		public AlterSecurityPolicySetNotForReplicationStatement(SecurityPolicy securityPolicy, Options? options = null)
			: base(securityPolicy.FullyQualifiedName, securityPolicy.NotForReplication ? "ADD" : "DROP" ,
					BatchType.DataDefinition, ObjectType.SecurityPolicy, options) {}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterSecurityPolicySetNotForReplicationStatement);
		}
	}
}
