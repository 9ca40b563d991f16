/*
 * Decides what happens to one pair of message types matched between source and target, and records
 * the result in MessageTypesChanges. Only message types with an ID above 65535 are acted on; lower
 * IDs are skipped for drop, alter and create alike. Dropping a target message type with
 * dependencies included also drops every contract that uses it. Contracts that still exist in the
 * source are then recreated through ContractChangesCalculator. Permissions and extended properties
 * are compared by their own calculators.
 */
using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine {
    internal class MessageTypeChangesCalculator {
        private readonly ContractChangesCalculator m_ContractChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Differences m_Differences;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly MessageTypesChanges m_MessageTypesChanges;

        public MessageTypeChangesCalculator(PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            Differences differences, DependenciesCollector dependenciesCollector, ContractChangesCalculator contractChangesCalculator,
            MessageTypesChanges messageTypesChanges) {
            m_ContractChangesCalculator = contractChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_Differences = differences;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_MessageTypesChanges = messageTypesChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
        }

        public void CalculateWork(MessageType messageType, MessageType targetMessageType, Options options, IFeatureChecker targetFeatures) {
            if (messageType == null) {
                //Target has value
                if (targetMessageType.ID > 65535) {
                    PrepareMessageTypeForDropOrRebuild(null, targetMessageType, options, targetFeatures);
                }
            } else if (targetMessageType == null) {
                //Source has value
                PrepareMessageTypeForCreate(messageType, options, targetFeatures);
            } else {
                //Both have values
                if (messageType.ID > 65535) {
                    // Extended properties and permissions are excluded because the two calls below
                    // compare them separately. The pairing is stored only when the message types
                    // differ.
                    if (!messageType.Equals(targetMessageType, options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions))) {
                        m_MessageTypesChanges.MessageTypeTargets[messageType] = targetMessageType;
                        m_MessageTypesChanges.MessageTypesToAlter.AddIfNotExists(messageType);
                    }
                    m_PermissionChangesCalculator.AlterPermissions(messageType, targetMessageType, options);
                    // The extended property comparison uses the target message type's own database
                    // features, not the targetFeatures argument.
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(messageType.ExtendedProperties, targetMessageType.ExtendedProperties, options, targetMessageType, targetMessageType.Database.GetSupportedFeatures());
                }
            }
        }

        /// <summary>
        /// Returns early for IDs of 65535 or lower and for message types already queued. This means
        /// repeated calls from different paths add permissions and extended properties only once.
        /// </summary>
        public void PrepareMessageTypeForCreate(MessageType messageType, Options options, IFeatureChecker targetFeatures) {
            MessageTypes messageTypesToCreate = m_MessageTypesChanges.MessageTypesToCreate;
            //the messageTypeToCreate list is used by Services etc.
            if ((messageType.ID <= 65535) || messageTypesToCreate.Contains(messageType)) return;
            messageTypesToCreate.Add(messageType);
            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(messageType, options);

            // A null target makes every extended property of the new message type count as new.
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(messageType.ExtendedProperties, null, options, null, targetFeatures);
        }

        /// <summary>
        /// messageType is the matching source message type, or null when there is none. The target
        /// is always added to the drop list; contract handling happens only when
        /// IncludeDependencies is enabled.
        /// </summary>
        public void PrepareMessageTypeForDropOrRebuild(MessageType messageType, MessageType targetMessageType, Options options, IFeatureChecker targetFeatures) {
            m_MessageTypesChanges.MessageTypesToDrop.AddIfNotExists(targetMessageType);
            if (options.AreAnyEnabled(Options.IncludeDependencies)) {
                Difference targetDiff = m_Differences.GetDifferenceFromObject(targetMessageType);
                if (messageType == null) {
                    //OK, there is no messageType on the source, the target is being dropped, we must drop contracts too
                    foreach (Contract contract in targetMessageType.Contracts) {
                        m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(contract), targetDiff, false);
                        m_ContractChangesCalculator.PrepareContractForDropOrRebuild(null, contract, options);
                    }
                } else {
                    foreach (Contract contract in targetMessageType.Contracts) {
                        m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(contract), targetDiff, false);
                        // Contracts are matched by fully qualified name through
                        // Utils.IdenticalStrings, using the options. A contract missing from the
                        // source gives null, so it is only dropped.
                        Contract actual = messageType.Contracts.FirstOrDefault(c => Utils.IdenticalStrings(c.FullyQualifiedName, contract.FullyQualifiedName, options));
                        m_ContractChangesCalculator.PrepareContractForDropOrRebuild(actual, contract, options);
                        if (actual != null) {
                            // A contract still present in the source is recreated, because the
                            // message type's drop forces its drop too.
                            m_ContractChangesCalculator.PrepareContractForCreate(actual, options, targetFeatures);
                        }
                    }
                }
            }
        }
    }
}
