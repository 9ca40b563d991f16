/*
 * Represents switching a security policy on or off. The constructor reduces the policy to two
 * strings, its fully qualified name and "ON" or "OFF" taken from State, so the statement keeps no
 * reference to the SecurityPolicy itself.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SecurityPolicies
{
    /// <summary>
    /// "Alter Security Policy" statement that sets whether or not a Security Policy is active
    /// </summary>
    internal class AlterSecurityPolicySetStateStatement : DeploymentScriptStatementBase<string, string>
    {
        /// <summary>
        /// Example: a policy whose State is false is stored with Item2 set to "OFF", which State
        /// then returns as text rather than as a bool.
        /// </summary>
        public AlterSecurityPolicySetStateStatement(SecurityPolicy securityPolicy, Options? options = null)
            : base(securityPolicy.FullyQualifiedName, securityPolicy.State ? "ON" : "OFF", BatchType.DataDefinition, ObjectType.SecurityPolicy, options)
        {
        }

        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public override bool Equals(IDeploymentScriptStatement other)
        {
            return EqualsImpl(other as AlterSecurityPolicySetStateStatement);
        }

        public string SecurityPolicyName
        {
            get { return Item1; }
        }

        public string State
        {
            get { return Item2; }
        }

    }
}
