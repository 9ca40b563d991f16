/*
 * Decides how a source/target security policy pair reaches the SecurityPolicyChanges queues,
 * handing extended properties, permissions and authorization to three sub-calculators. On a target
 * without row-level security the pair only adds a warning. Otherwise, pairs with only a target are
 * dropped. Pairs with only a source are created along with their sub-objects. Pairs present on
 * both sides always have their sub-objects compared, and the policy joins the alter queue when it
 * differs beyond them. Options and target features are fixed by the first constructor or replaced
 * by each call of the four-argument CalculateWork.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    /// <summary>
    /// Queues the security policies chosen to be created, dropped, altered.
    /// </summary>
    internal class SecurityPolicyChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly SecurityPolicyChanges m_SecurityPolicyChanges;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        /// <summary>
        /// Not readonly because the four-argument CalculateWork overwrites it; after the short
        /// constructor it holds default(Options) until that call.
        /// </summary>
        private Options m_Options;
        /// <summary>
        /// Null after the short constructor, yet the three-argument CalculateWork reads
        /// SupportsRowLevelSecurity from it, so with that constructor the four-argument overload
        /// must run first.
        /// </summary>
        private IFeatureChecker m_TargetFeatures;
        /// <summary>
        /// When true, QueueForRebuild queues nothing.
        /// </summary>
        private readonly bool m_GeneratingScriptActions;

        public SecurityPolicyChangesCalculator(Messages warnings, SecurityPolicyChanges securityPolicyChanges, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, Options options, IFeatureChecker targetFeatures, bool generatingScriptActions)
        {
            m_Warnings = warnings;
            m_SecurityPolicyChanges = securityPolicyChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        /// <summary>
        /// The form DifferenceCalculatorFactory builds: the options and target features come with
        /// each <see cref="CalculateWork(SecurityPolicy, SecurityPolicy, Options, IFeatureChecker)"/>.
        /// </summary>
        public SecurityPolicyChangesCalculator(SecurityPolicyChanges securityPolicyChanges, Messages warnings, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator)
            : this(warnings, securityPolicyChanges, permissionChangesCalculator, extendedPropertyChangesCalculator, alterAuthorizationChangesCalculator, default(Options), null, false)
        {
        }

        public void CalculateWork(SecurityPolicy sourceSecurityPolicy, SecurityPolicy targetSecurityPolicy, Options options, IFeatureChecker targetFeatures)
        {
            // Both fields are set before delegating, so this call's options and features reach
            // every later step and sub-calculator, and they stay in place for subsequent calls.
            m_Options = options;
            m_TargetFeatures = targetFeatures;
            CalculateWork(sourceSecurityPolicy, targetSecurityPolicy);
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceSecurityPolicy = sourceObject as SecurityPolicy;
            var targetSecurityPolicy = targetObject as SecurityPolicy;
            // Unlike the key and certificate calculators, a pair with neither side present throws
            // ArgumentException; a non-SecurityPolicy argument counts as absent because of the
            // as-cast.
            if (sourceSecurityPolicy == null && targetSecurityPolicy == null)
            {
                throw new System.ArgumentException("Both source and target objects are null.");
            }
            // Checked before any queueing, so on such a target nothing is dropped, created or
            // altered. Since both-null was rejected above, the coalescing falls back to the target
            // only when the source is missing.
            if (!m_TargetFeatures.SupportsRowLevelSecurity)
            {
                m_Warnings.Add(new Message("TargetUnsupportedSecurityPolicy", "Security policy not supported", sourceSecurityPolicy ?? targetSecurityPolicy, WarningSeverity.High,
                                           "The security policy {0} is not supported in the target database version.", sourceSecurityPolicy?.FullyQualifiedName ?? targetSecurityPolicy.FullyQualifiedName));
                return;
            }
            if (sourceSecurityPolicy == null)
            {
                QueueObjectForDrop(targetSecurityPolicy);
            }
            else if (targetSecurityPolicy == null)
            {
                QueueObjectForCreate(sourceSecurityPolicy);
            }
            else
            {
                // True when the policies still differ with permissions, extended properties and
                // schema-object authorization ignored. For example, two policies that differ only
                // in a permission compare equal, so isAlterable is false and only sub-objects are
                // queued.
                var isAlterable = !sourceSecurityPolicy.Equals(targetSecurityPolicy, m_Options.Plus(Options.IgnorePermissions, Options.IgnoreExtendedProperties, Options.IgnoreSchemaObjectAuthorization));

                if (isAlterable)
                {
                    QueueObjectForAlter(sourceSecurityPolicy, targetSecurityPolicy);
                }
                else
                {
                    // Both branches compare sub-objects, so permission, extended property and
                    // authorization differences are found whether or not the policy itself is
                    // altered.
                    QueueSubObjectsForAlter(sourceSecurityPolicy, targetSecurityPolicy);
                }
            }
        }

        private void QueueObjectForDrop(SecurityPolicy targetSecurityPolicy)
        {
            m_SecurityPolicyChanges.SecurityPoliciesToDrop.AddIfNotExists(targetSecurityPolicy);
        }

        private void QueueObjectForCreate(SecurityPolicy sourceSecurityPolicy)
        {
            m_SecurityPolicyChanges.SecurityPoliciesToCreate.AddIfNotExists(sourceSecurityPolicy);

            // A null target collection and a null target object make every source extended
            // property new; permissions and authorization are likewise set up with no target to
            // compare against.
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(sourceSecurityPolicy.ExtendedProperties, null, m_Options, null, m_TargetFeatures);
            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceSecurityPolicy, this.m_Options);
            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(sourceSecurityPolicy, null, m_Options);
        }

        private void QueueObjectForAlter(SecurityPolicy sourceSecurityPolicy, SecurityPolicy targetSecurityPolicy)
        {
            m_SecurityPolicyChanges.SecurityPoliciesToAlter.AddIfNotExists(sourceSecurityPolicy);
            QueueSubObjectsForAlter(sourceSecurityPolicy, targetSecurityPolicy);
        }

        internal void QueueForRebuild(IEnumerable<SecurityPolicy> targetPolicies)
        {
            foreach (var targetSecurityPolicy in targetPolicies)
            {
                // The flag is tested inside the loop. When it is set nothing is queued; when it is
                // clear every policy is queued for both drop and create. An empty sequence queues
                // nothing.
                if (m_GeneratingScriptActions) return;
                QueueObjectForDrop(targetSecurityPolicy);
                // The same target policy is queued for creation, so it is recreated as it stands,
                // together with its extended properties, permissions and authorization.
                QueueObjectForCreate(targetSecurityPolicy);
            }
        }

        private void QueueSubObjectsForAlter(SecurityPolicy sourceSecurityPolicy, SecurityPolicy targetSecurityPolicy)
        {
            // Set for every pair present on both sides, whether or not the policy itself is in the
            // alter queue.
            m_SecurityPolicyChanges.SecurityPolicyTargets[sourceSecurityPolicy] = targetSecurityPolicy;

            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(sourceSecurityPolicy.ExtendedProperties, targetSecurityPolicy.ExtendedProperties, m_Options, targetSecurityPolicy, m_TargetFeatures);
            m_PermissionChangesCalculator.AlterPermissions(sourceSecurityPolicy, targetSecurityPolicy, this.m_Options);
            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(sourceSecurityPolicy, targetSecurityPolicy, m_Options);
        }
    }
}
