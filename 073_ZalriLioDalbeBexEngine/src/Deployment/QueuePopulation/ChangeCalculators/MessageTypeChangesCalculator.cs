/*
 * Decides, for each matched pair of message types from the source and target databases, whether to
 * drop, create or alter, and records the decision in a shared MessageTypesChanges instance.
 * CalculateWork first checks that the target supports Service Broker. It then treats a missing
 * source as a drop and a missing target as a create, and otherwise compares the two while ignoring
 * extended properties and permissions. Drops cascade to the message type's contracts through the
 * contract calculator, and a rebuild drops then recreates both the message type and those
 * contracts. Every queueing path skips objects whose ID is 65535 or lower, so system message types
 * are never scripted.
 */
using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    /// <summary>
    /// Logic that determines how to script changes for Message Types
    /// </summary>
    internal class MessageTypeChangesCalculator : IChangesCalculator
    {
        /// <summary>
        /// Shared message list; it receives an informational entry when the target cannot hold
        /// message types at all.
        /// </summary>
        private readonly Messages m_Warnings;
        private readonly MessageTypesChanges m_MessageTypesChanges;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly ContractChangesCalculator m_ContractChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Options m_Options;
        /// <summary>
        /// Feature set of the target server version; only SupportsServiceBroker is consulted here.
        /// </summary>
        private readonly IFeatureChecker m_TargetFeatures;

        public MessageTypeChangesCalculator(Messages warnings, MessageTypesChanges messageTypesChanges,PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, ContractChangesCalculator contractChangesCalculator, DependenciesCollector dependenciesCollector, Options options, IFeatureChecker targetFeatures)
        {
            m_Warnings = warnings;
            m_MessageTypesChanges = messageTypesChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_ContractChangesCalculator = contractChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_TargetFeatures = targetFeatures;
            m_Options = options;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceMessageType = sourceObject as MessageType;
            var targetMessageType = targetObject as MessageType;

            // When the target lacks Service Broker, nothing is queued for either side. The message
            // names whichever object exists, preferring the source, so at least one of the pair
            // must be non-null.
            if (!m_TargetFeatures.SupportsServiceBroker)
            {
                m_Warnings.Add(new Message("TargetUnsupportedMessageType", "Message type not supported", sourceMessageType ?? targetMessageType,
                    WarningSeverity.Information,
                    "The message type {0} is not supported in the target database version.",
                    sourceMessageType != null ? sourceMessageType.FullyQualifiedName : targetMessageType.FullyQualifiedName));
                return;
            }

            if (sourceMessageType == null)
            {
                QueueObjectForDrop(targetMessageType);
                return;
            }
            if (targetMessageType == null)
            {
                QueueObjectForCreate(sourceMessageType);
                return;
            }

            // Extended properties and permissions are left out of this comparison because
            // QueueSubObjectsForAlter handles them separately. A pair that differs only in those
            // still reaches that method without the message type itself being altered.
            var messageTypeHasDifferences = !sourceMessageType.Equals(targetMessageType, m_Options.Plus(new[] { Options.IgnoreExtendedProperties, Options.IgnorePermissions }));
            if (messageTypeHasDifferences)
            {
                // If we are acting here then the message types are different in some way, so we should alter.
                QueueObjectForAlter(sourceMessageType, targetMessageType);
            }
            else
            {
                QueueSubObjectsForAlter(sourceMessageType, targetMessageType);
            }
        }

        /// <summary>
        /// Internal so other calculators can cascade a drop here. The target is added at most once.
        /// Each contract using it is recorded as a UI dependency of the message type and queued for
        /// drop through the contract calculator.
        /// </summary>
        internal void QueueObjectForDrop(MessageType targetMessageType)
        {
            // 65535 and lower are always system message types
            if (targetMessageType.ID <= 65535)
                return;

            m_MessageTypesChanges.MessageTypesToDrop.AddIfNotExists(targetMessageType);

            foreach (var targetContract in targetMessageType.Contracts)
            {
                m_DependenciesCollector.AddDependencyForUi(targetContract, targetMessageType);
                m_ContractChangesCalculator.QueueObjectForDrop(targetContract);
            }
        }

        /// <summary>
        /// The Contains check lets this method be reached from both CalculateWork and
        /// QueueObjectForRebuild without queueing the same create twice or processing its
        /// permissions and extended properties twice. Extended properties are processed against a
        /// null target set.
        /// </summary>
        private void QueueObjectForCreate(MessageType sourceMessageType)
        {
            // 65535 and lower are always system message types
            if (sourceMessageType.ID <= 65535 || m_MessageTypesChanges.MessageTypesToCreate.Contains(sourceMessageType))
                return;

            m_MessageTypesChanges.MessageTypesToCreate.Add(sourceMessageType);
            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceMessageType, m_Options);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceMessageType.ExtendedProperties, null, null);
        }

        /// <summary>
        /// Records which target the source was matched against before queueing the alter, then
        /// reconciles permissions and extended properties for the pair.
        /// </summary>
        private void QueueObjectForAlter(MessageType sourceMessageType, MessageType targetMessageType)
        {
            // 65535 and lower are always system message types,
            // hence we want to alter only non system objects.
            if (sourceMessageType.ID <= 65535)
                return;

            m_MessageTypesChanges.MessageTypeTargets[sourceMessageType] = targetMessageType;

            m_MessageTypesChanges.MessageTypesToAlter.AddIfNotExists(sourceMessageType);

            QueueSubObjectsForAlter(sourceMessageType, targetMessageType);
        }

        /// <summary>
        /// Internal entry point for other calculators. The target is always dropped, which also
        /// queues its contracts for drop. With a null source only that drop happens, with no create
        /// and no contract recreation.
        /// </summary>
        internal void QueueObjectForRebuild(MessageType sourceMessageType, MessageType targetMessageType)
        {
            // Calling QueueObjectForDrop also drops this message type's contracts
            QueueObjectForDrop(targetMessageType);

            // Some calling methods of this one can pass a null
            if (sourceMessageType != null)
            {
                QueueObjectForCreate(sourceMessageType);

                // The contracts dropped above need to be recreated
                FixUpDependenciesAfterRebuild(sourceMessageType, targetMessageType);
            }
        }

        /// <summary>
        /// For each contract on the target message type, the contract with the same fully qualified
        /// name is taken from the source. It is queued for create with no target and then passed to
        /// the contract calculator's rebuild fix-up, so the contracts dropped earlier come back.
        /// Example: a message type with ID 70000 and two contracts yields two contract creates; one
        /// with ID 200 yields none.
        /// </summary>
        private void FixUpDependenciesAfterRebuild(MessageType sourceMessageType, MessageType targetMessageType)
        {
            if (sourceMessageType.ID <= 65535)
                return;

            // When dropping and rebuilding make sure contracts are always created after
            foreach (var targetContract in targetMessageType.Contracts)
            {
                var sourceContract = sourceMessageType.Contracts[targetContract.FullyQualifiedName];
                m_ContractChangesCalculator.QueueObjectForCreate(sourceContract, null);
                m_ContractChangesCalculator.FixDependenciesAfterRebuild(sourceContract, targetContract);
            }
        }

        // Processes SubObjects for an Alter
        private void QueueSubObjectsForAlter(MessageType sourceMessageType, MessageType targetMessageType)
        {
            // 65535 and lower are always system message types,
            // hence we want to handle only non system objects.
            if (sourceMessageType.ID <= 65535)
                return;

            // Permissions and extended properties are compared between the matched pair. Extended
            // property changes are applied against the target message type.
            m_PermissionChangesCalculator.ProcessPermissions(sourceMessageType, targetMessageType, m_Options);

            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceMessageType.ExtendedProperties, targetMessageType.ExtendedProperties, targetMessageType);
        }
    }
}
