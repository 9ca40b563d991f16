using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates a security policy. Name, predicates, state and replication flag are taken from the policy when the statement is made.
	/// </summary>
	internal class CreateSecurityPolicyStatement : DeploymentScriptStatementBase<string, List<SecurityPredicate>, string, bool>
	{
		public CreateSecurityPolicyStatement(SecurityPolicy securityPolicy, Options? options = null)
			: base(securityPolicy.FullyQualifiedName, securityPolicy.SecurityPredicates, securityPolicy.State ? "ON" : "OFF", securityPolicy.NotForReplication, BatchType.DataDefinition, ObjectType.SecurityPolicy, options)
		{}

		public string SecurityPolicyName { get { return Item1; } }
		public List<SecurityPredicate> SecurityPredicates { get { return Item2; } }
		public string State { get { return Item3; } }
		public bool NotForReplication { get { return Item4; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateSecurityPolicyStatement);
		}
	}
}
