/*
 * Models dropping a security predicate from a named security policy, holding the policy's name and
 * the predicate to remove.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SecurityPolicies
{
	internal class AlterSecurityPolicyDropSecurityPredicateStatement
		: DeploymentScriptStatementBase<string, SecurityPredicate>
	{
		/// <summary>
		/// Only the name string is kept, not the policy object, so the generator needs nothing else
		/// from the policy.
		/// </summary>
		public AlterSecurityPolicyDropSecurityPredicateStatement(string securityPolicyName,
			SecurityPredicate securityPredicateToDrop, Options? options = null)
			: base (securityPolicyName, securityPredicateToDrop, BatchType.DataDefinition, ObjectType.SecurityPolicy, options) {}

		public string SecurityPolicyName { get { return Item1; } }
		public SecurityPredicate SecurityPredicate { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterSecurityPolicyDropSecurityPredicateStatement);
		}
	}
}
