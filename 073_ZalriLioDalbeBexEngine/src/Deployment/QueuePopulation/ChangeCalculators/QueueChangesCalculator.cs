/*
 * Decides how each matched pair of Service Broker queues is deployed and records the result in a
 * shared QueuesChanges instance, cascading to services, permissions, extended properties and
 * authorization. Nothing is queued when the target lacks Service Broker. A matched pair whose file
 * groups match, or whose file group difference is ignored, is compared and altered if different.
 * When script actions are generated, a matched pair is never rebuilt. Otherwise the queue is
 * rebuilt: the target is dropped, its services are rebuilt against the source's services, and the
 * source is created with its permissions either applied or restored from the target.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    /// <summary>
    /// Logic that determines how to script changes for Queues
    /// </summary>
    internal class QueueChangesCalculator : IChangesCalculator
    {
        /// <summary>
        /// Shared message list; it receives an informational entry when the target has no Service
        /// Broker support.
        /// </summary>
        private readonly Messages m_Warnings;
        private readonly QueuesChanges m_QueuesChanges;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly ServiceChangesCalculator m_ServiceChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Options m_Options;
        /// <summary>
        /// When true, a matched pair is never rebuilt, and file group differences are handled by an
        /// alter.
        /// </summary>
        private readonly bool m_GeneratingScriptActions;
        private readonly IFeatureChecker m_TargetFeatures;

        public QueueChangesCalculator(Messages warnings, QueuesChanges queuesChanges, PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, ServiceChangesCalculator serviceChangesCalculator, DependenciesCollector dependenciesCollector, Options options, IFeatureChecker targetFeatures, bool generatingScriptActions)
        {
            m_Warnings = warnings;
            m_QueuesChanges = queuesChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_ServiceChangesCalculator = serviceChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_Options = options;
            m_GeneratingScriptActions = generatingScriptActions;
            m_TargetFeatures = targetFeatures;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceQueue = sourceObject as Queue;
            var targetQueue = targetObject as Queue;

            // The message names the source queue when present and the target otherwise, so at
            // least one must be non-null. Nothing is queued in this case.
            if (!m_TargetFeatures.SupportsServiceBroker)
            {
                m_Warnings.Add(new Message("TargetUnsupportedQueue", "Queue not supported", sourceQueue ?? targetQueue,
                    WarningSeverity.Information,
                    "The queue {0} is not supported in the target database version.",
                    sourceQueue != null ? sourceQueue.FullyQualifiedName : targetQueue.FullyQualifiedName));
                return;
            }

            if (sourceQueue == null)
            {
                QueueObjectForDrop(targetQueue);
                return;
            }
            if (targetQueue == null)
            {
                QueueObjectForCreate(sourceQueue);
                return;
            }

            // True when file group differences are ignored or the file groups match. Example: with
            // the source on PRIMARY, the target on FG2 and IgnoreFileGroups off, this is false, so
            // the queue is rebuilt unless script actions are being generated.
            var fg = m_Options.AreAnyEnabled(Options.IgnoreFileGroups) || sourceQueue.FileGroup == targetQueue.FileGroup;
            if (fg || m_GeneratingScriptActions)
            {
                // Make sure we record which queue our sourceQueue was matched against
                m_QueuesChanges.QueueTargets[sourceQueue] = targetQueue;

                if (m_GeneratingScriptActions)
                {
                    // For script actions the comparison keeps the file group unless the options
                    // already ignore it, so a queue that differs only in file group is altered
                    // instead of rebuilt.
                    var queueHasDifferences = !sourceQueue.Equals(targetQueue, m_Options.Plus(new[] { Options.IgnoreExtendedProperties, Options.IgnorePermissions, Options.IgnoreSchemaObjectAuthorization }));
                    if (queueHasDifferences)
                    {
                        QueueObjectForAlter(sourceQueue, targetQueue);
                    }
                    else
                    {
                        // When the queue itself shows no difference, the source's event
                        // notifications are still checked, and any mismatch alters the queue.
                        AlterForEventNotifications(sourceQueue, targetQueue);
                    }
                }
                else
                {
                    // Here the file groups are known to match or to be ignored, so
                    // IgnoreFileGroups is added to keep that setting out of the comparison.
                    var queueHasDifferences = !sourceQueue.Equals(targetQueue, m_Options.Plus(new[] { Options.IgnoreExtendedProperties, Options.IgnorePermissions, Options.IgnoreSchemaObjectAuthorization, Options.IgnoreFileGroups }));

                    // If differences in queue settings or subobjects then alter
                    if (queueHasDifferences)
                    {
                        QueueObjectForAlter(sourceQueue, targetQueue);
                    }
                    else
                    {
                        AlterForEventNotifications(sourceQueue, targetQueue);
                    }
                }
                // Permissions, extended properties and authorization are reconciled for every
                // matched pair that is not rebuilt, whether or not the queue itself was altered.
                ProcessSubObjectsForAlter(sourceQueue, targetQueue);
            }
            else
            {
                QueueObjectForRebuild(sourceQueue, targetQueue);
            }
        }

        /// <summary>
        /// Each source event notification is looked up in the target by fully qualified name, with
        /// null when absent, and compared using the current options; any mismatch queues the alter.
        /// Target notifications with no source counterpart are not examined here.
        /// </summary>
        private void AlterForEventNotifications(Queue sourceQueue, Queue targetQueue)
        {
            // Consider EventNotifications - if they are different then alter the queue
            foreach (var sourceQueueEventNotification in sourceQueue.EventNotifications)
            {
                var targetEventNotification = targetQueue.EventNotifications.ContainsKey(sourceQueueEventNotification.FullyQualifiedName) ? targetQueue.EventNotifications[sourceQueueEventNotification.FullyQualifiedName] : null;
                if (!sourceQueueEventNotification.Equals(targetEventNotification, m_Options))
                {
                    QueueObjectForAlter(sourceQueue, targetQueue);
                }
            }
        }

        /// <summary>
        /// A null sourceQueue means a plain drop; a non-null one means the drop is part of a
        /// rebuild. The queue is added to the drop list either way, but services are cascaded only
        /// when IncludeDependencies is enabled.
        /// </summary>
        private void QueueObjectForDrop(Queue targetQueue, Queue sourceQueue = null)
        {
            m_QueuesChanges.QueuesToDrop.AddIfNotExists(targetQueue);

            if (!m_Options.AreAnyEnabled(Options.IncludeDependencies))
                return;

            // If sourceQueue is null then we are just dropping the targetQueue, otherwise we are rebuilding
            if (sourceQueue == null)
            {
                // Check if targetQueue has any associated services, drop them
                foreach (var targetService in targetQueue.Services)
                {
                    m_DependenciesCollector.AddDependencyForUi(targetService, targetQueue);
                    m_ServiceChangesCalculator.QueueObjectForDrop(targetService);
                }
            }
            else
            {
                // Check if targetQueue has any associated services, rebuild them
                foreach (var targetService in targetQueue.Services)
                {
                    m_DependenciesCollector.AddDependencyForUi(targetService, targetQueue);

                    // Rebuild the targetService against its counterpart in sourceQueue
                    var sourceService = sourceQueue.Services[targetService.FullyQualifiedName];

                    // During a rebuild, each target service is rebuilt against the service with
                    // the same fully qualified name on the source queue instead of being dropped
                    // outright.
                    m_ServiceChangesCalculator.QueueObjectForRebuild(sourceService, targetService);
                }
            }
        }

        /// <summary>
        /// The create is added only once. Permissions, extended properties and authorization are
        /// processed with no target object.
        /// </summary>
        private void QueueObjectForCreate(Queue sourceQueue)
        {
            m_QueuesChanges.QueuesToCreate.AddIfNotExists(sourceQueue);
            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceQueue);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceQueue.ExtendedProperties, null, null);
            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceQueue, null);
        }

        private void QueueObjectForAlter(Queue sourceQueue, Queue targetQueue)
        {
            m_QueuesChanges.QueuesToAlter.AddIfNotExists(sourceQueue);
            ProcessSubObjectsForAlter(sourceQueue, targetQueue);
        }

        /// <summary>
        /// Drops the target with the source supplied, so its services are rebuilt, then creates the
        /// source. Example: with IgnorePermissions on, the target's existing permissions are
        /// restored on the new queue; with it off, the source's permissions are applied.
        /// </summary>
        private void QueueObjectForRebuild(Queue sourceQueue, Queue targetQueue)
        {
            QueueObjectForDrop(targetQueue, sourceQueue);
            QueueObjectForCreate(sourceQueue);

            if (m_Options.AreAnyEnabled(Options.IgnorePermissions))
            {
                m_PermissionChangesCalculator.AddPermissionToRestore(targetQueue.Permissions);
            }
            else
            {
                m_PermissionChangesCalculator.AddAlterPermission(sourceQueue.Permissions);
            }
        }

        // Processes SubObjects for an Alter
        private void ProcessSubObjectsForAlter(Queue sourceQueue, Queue targetQueue)
        {
            // Permissions
            if (!sourceQueue.Permissions.Equals(targetQueue.Permissions, m_Options))
            {
                // Permission work is queued only when the permission sets differ under the current
                // options. AddTarget pairs the two sets first; then either the target's
                // permissions are restored or the source's are applied, following the same rule as
                // a rebuild.
                m_PermissionChangesCalculator.AddTarget(sourceQueue.Permissions, targetQueue.Permissions);

                // Check if ignoring existing permissions - if so add existing permissions to the queue as permissions to restore.
                if (m_Options.AreAnyEnabled(Options.IgnorePermissions))
                {
                    m_PermissionChangesCalculator.AddPermissionToRestore(targetQueue.Permissions);
                }
                else
                {
                    m_PermissionChangesCalculator.AddAlterPermission(sourceQueue.Permissions);
                }
            }

            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceQueue.ExtendedProperties, targetQueue.ExtendedProperties, targetQueue);

            // Authorization is compared for the matched pair whether or not the permissions
            // differed.
            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceQueue, targetQueue);
        }
    }
}
