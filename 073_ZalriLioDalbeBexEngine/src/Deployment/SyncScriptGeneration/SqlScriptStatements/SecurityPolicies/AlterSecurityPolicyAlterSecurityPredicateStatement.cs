/*
 * Models altering one security predicate of a named security policy. Like the add and drop
 * predicate statements, it holds the policy name and a predicate.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SecurityPolicies
{
	internal class AlterSecurityPolicyAlterSecurityPredicateStatement
		: DeploymentScriptStatementBase<string, SecurityPredicate>
	{
		/// <summary>
		/// The predicate passed here is the one SecurityPredicate later returns to the generator.
		/// </summary>
		public AlterSecurityPolicyAlterSecurityPredicateStatement(string securityPolicyName,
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
			return EqualsImpl(other as AlterSecurityPolicyAlterSecurityPredicateStatement);
		}
	}
}
