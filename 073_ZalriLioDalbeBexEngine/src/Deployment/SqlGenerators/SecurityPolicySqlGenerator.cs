/*
 * Scripts create, drop and alter statements for security policies, one policy per call. Each call
 * logs a noncritical message, appends statements followed by one error-handling block, advances
 * progress and then checks for cancellation. Alter diffs the policy against its target counterpart
 * from the dictionary passed to the constructor.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SqlScriptStatements.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using SecurityPolicy = ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies.SecurityPolicy;

namespace ZalriLio.DalbeBex.Engine.Deployment.SqlGenerators
{
    internal class SecurityPolicySqlGenerator
    {
        private readonly Messages m_Messages;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Canceler m_Canceler;
        private readonly Dictionary<SecurityPolicy, SecurityPolicy> m_SecurityPolicyTargets;

        public SecurityPolicySqlGenerator(Dictionary<SecurityPolicy, SecurityPolicy> securityPolicyTargets, Messages messages, ProgressTracker progressTracker, Canceler canceler)
        {
            m_SecurityPolicyTargets = securityPolicyTargets;
            m_Messages = messages;
            m_ProgressTracker = progressTracker;
            m_Canceler = canceler;
        }

        /// <summary>
        /// Cancellation is checked only after the batch is added, so even if a cancel was requested
        /// earlier, this policy's CREATE is already in the script.
        /// </summary>
        public void BuildSecurityPolicyCreate(ISqlSectionBuilder sqlBuilder, SecurityPolicy securityPolicy, Options options)
        {
            m_Messages.Add(new Message("SecurityPoliciesCreate", securityPolicy, WarningSeverity.Noncritical, "Creating security policy {0}", securityPolicy.FullyQualifiedName));
            sqlBuilder.AddBatch(new CreateSecurityPolicyStatement(securityPolicy, options));
            sqlBuilder.AddErrorHandling(options);
            m_ProgressTracker.Increment();
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildSecurityPolicyDrop(ISqlSectionBuilder sqlBuilder, SecurityPolicy securityPolicy, Options options)
        {
            m_Messages.Add(new Message("SecurityPoliciesDrop", securityPolicy, WarningSeverity.Noncritical, "Dropping security policy {0}", securityPolicy.FullyQualifiedName));
            sqlBuilder.AddBatch(new DropSecurityPolicyStatement(securityPolicy, options));
            sqlBuilder.AddErrorHandling(options);
            m_ProgressTracker.Increment();
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildSecurityPolicyAlter(ISqlSectionBuilder sqlBuilder, SecurityPolicy securityPolicy, Options options)
        {
            m_Messages.Add(new Message("SecurityPoliciesAlter", securityPolicy, WarningSeverity.Noncritical, "Altering security policy {0}", securityPolicy.FullyQualifiedName));
            // The dictionary needs an entry for every altered policy; otherwise the indexer throws
            // KeyNotFoundException.
            var securityPolicyTarget = m_SecurityPolicyTargets[securityPolicy];
            // Predicate changes are emitted in a fixed order, each as its own batch: drops, then
            // alters, then adds.
            foreach (var securityPredicate in securityPolicy.DroppedSecurityPredicates(securityPolicyTarget))
            {
                sqlBuilder.AddBatch(new AlterSecurityPolicyDropSecurityPredicateStatement(securityPolicy.FullyQualifiedName, securityPredicate));
            }
            foreach (var securityPredicate in securityPolicy.AlteredSecurityPredicates(securityPolicyTarget))
            {
                sqlBuilder.AddBatch(new AlterSecurityPolicyAlterSecurityPredicateStatement(securityPolicy.FullyQualifiedName, securityPredicate));
            }
            foreach (var securityPredicate in securityPolicy.AddedSecurityPredicates(securityPolicyTarget))
            {
                sqlBuilder.AddBatch(new AlterSecurityPolicyAddSecurityPredicateStatement(securityPolicy.FullyQualifiedName, securityPredicate));
            }
            // State and NOT FOR REPLICATION get batches only when they differ from the target, so
            // a change to predicates alone emits no SET statement.
            if (securityPolicy.State != securityPolicyTarget.State)
            {
                sqlBuilder.AddBatch(new AlterSecurityPolicySetStateStatement(securityPolicy, options));
            }
            if (securityPolicy.NotForReplication != securityPolicyTarget.NotForReplication)
            {
                sqlBuilder.AddBatch(new AlterSecurityPolicySetNotForReplicationStatement(securityPolicy, options));
            }
            // One error-handling block follows all of the policy's alter batches, even when no
            // batch was added.
            sqlBuilder.AddErrorHandling(options);
            m_ProgressTracker.Increment();
            m_Canceler.ThrowIfCancelled();
        }
    }
}
