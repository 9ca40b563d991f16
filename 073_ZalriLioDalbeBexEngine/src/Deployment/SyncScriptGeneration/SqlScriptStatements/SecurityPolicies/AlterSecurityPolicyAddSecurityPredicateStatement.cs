/*
 * Models adding a security predicate to a named security policy, holding the policy's name and the
 * predicate to add.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SecurityPolicies
{
	internal class AlterSecurityPolicyAddSecurityPredicateStatement : DeploymentScriptStatementBase<string, SecurityPredicate>
	{
		/// <summary>
		/// Only the policy's name is stored, not the policy object, so the generator works from
		/// this string and the predicate alone.
		/// </summary>
		public AlterSecurityPolicyAddSecurityPredicateStatement(string securityPolicyName, SecurityPredicate securityPredicateToAdd, Options? options = null)
			: base (securityPolicyName, securityPredicateToAdd, BatchType.DataDefinition, ObjectType.SecurityPolicy, options) {}

		public string SecurityPolicyName { get { return Item1; } }
		public SecurityPredicate SecurityPredicate { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterSecurityPolicyAddSecurityPredicateStatement);
		}
	}
}
