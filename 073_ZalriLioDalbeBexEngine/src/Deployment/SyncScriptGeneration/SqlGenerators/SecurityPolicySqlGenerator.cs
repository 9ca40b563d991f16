/*
 * Emits the SQL batches that create, drop or alter security policies in a sync script, logging an
 * informational message for each policy. Every public method follows the same sequence: add a
 * message, add one or more batches to the section builder, add error handling once, then increment
 * progress and check for cancellation. Because the cancellation check comes last, a cancel takes
 * effect only after the current policy's batches are written. Altering compares the policy with
 * its counterpart from the dictionary passed to the constructor. It then emits batches only for
 * the predicates, state and not-for-replication flag that differ.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    class SecurityPolicySqlGenerator
    {
        private readonly Messages m_Messages;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Canceler m_Canceler;
        /// <summary>
        /// Maps each policy to be altered to the policy it is compared against. It is indexed
        /// directly, so altering a policy that is not a key throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<SecurityPolicy, SecurityPolicy> m_SecurityPolicyTargets;

        public SecurityPolicySqlGenerator(Dictionary<SecurityPolicy, SecurityPolicy> securityPolicyTargets,
                                   Messages messages, ProgressTracker progressTracker, Canceler canceler)
        {
            m_SecurityPolicyTargets = securityPolicyTargets;
            m_Messages = messages;
            m_ProgressTracker = progressTracker;
            m_Canceler = canceler;
        }

        /// <summary>
        /// Emits a single create batch followed by its error handling.
        /// </summary>
        public void BuildSecurityPolicyCreate(ISqlSectionBuilder sqlBuilder, SecurityPolicy securityPolicy, Options options)
        {
            m_Messages.Add(new Message("SecurityPoliciesCreate",
                                       null,
                                       securityPolicy,
                                       WarningSeverity.Informational,
                                       "Creating security policy {0}",
                                       securityPolicy.FullyQualifiedName
                               ));

            sqlBuilder.AddBatch(new CreateSecurityPolicyStatement(securityPolicy, options));
            sqlBuilder.AddErrorHandling(options);

            // Progress counts this policy before the cancellation check, so a cancel raised here
            // still leaves the increment in place.
            m_ProgressTracker.Increment();
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Emits a single drop batch followed by its error handling, mirroring the create path.
        /// </summary>
        public void BuildSecurityPolicyDrop(ISqlSectionBuilder sqlBuilder, SecurityPolicy securityPolicy, Options options)
        {
            m_Messages.Add(new Message("SecurityPoliciesDrop",
                                       null,
                                       securityPolicy,
                                       WarningSeverity.Informational,
                                       "Dropping security policy {0}",
                                       securityPolicy.FullyQualifiedName
                               ));

            sqlBuilder.AddBatch(new DropSecurityPolicyStatement(securityPolicy, options));
            sqlBuilder.AddErrorHandling(options);

            m_ProgressTracker.Increment();
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildSecurityPolicyAlter(ISqlSectionBuilder sqlBuilder, SecurityPolicy securityPolicy, Options options)
        {
            m_Messages.Add(new Message("SecurityPoliciesAlter",
                                       null,
                                       securityPolicy,
                                       WarningSeverity.Informational,
                                       "Altering security policy {0}",
                                       securityPolicy.FullyQualifiedName
                               ));

            // The counterpart supplies the values the diffs below are computed against.
            var targetSecurityPolicy = m_SecurityPolicyTargets[securityPolicy];

            // Predicate drops are emitted first, then alterations, then additions. Each batch
            // names the policy by its fully qualified name rather than passing the whole policy.
            foreach (var s in securityPolicy.DroppedSecurityPredicates(targetSecurityPolicy))
            {
                sqlBuilder.AddBatch(new AlterSecurityPolicyDropSecurityPredicateStatement(securityPolicy.FullyQualifiedName, s));
            }

            foreach (var s in securityPolicy.AlteredSecurityPredicates(targetSecurityPolicy))
            {
                sqlBuilder.AddBatch(new AlterSecurityPolicyAlterSecurityPredicateStatement(securityPolicy.FullyQualifiedName, s));
            }

            foreach (var s in securityPolicy.AddedSecurityPredicates(targetSecurityPolicy))
            {
                sqlBuilder.AddBatch(new AlterSecurityPolicyAddSecurityPredicateStatement(securityPolicy.FullyQualifiedName, s));
            }

            // State and the not-for-replication flag each get their own batch, and only when they
            // differ. If nothing differs, no alter batch is added and only the error handling
            // follows.
            if (securityPolicy.State != targetSecurityPolicy.State)
            {
                sqlBuilder.AddBatch(new AlterSecurityPolicySetStateStatement(securityPolicy, options));
            }

            if (securityPolicy.NotForReplication != targetSecurityPolicy.NotForReplication)
            {
                sqlBuilder.AddBatch(new AlterSecurityPolicySetNotForReplicationStatement(securityPolicy, options));
            }

            // Error handling is added once after all alter batches rather than after each one.
            sqlBuilder.AddErrorHandling(options);

            m_ProgressTracker.Increment();
            m_Canceler.ThrowIfCancelled();
        }
    }
}
