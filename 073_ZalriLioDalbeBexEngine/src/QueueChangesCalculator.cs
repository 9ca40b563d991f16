/*
 * Decides whether a queue pair is dropped, created, altered or rebuilt, and records the result in
 * QueuesChanges. A rebuild happens only on a live target whose file group differs while
 * IgnoreFileGroups is not enabled. A queue dropped with dependencies included also drops its
 * services through ServiceChangesCalculator. Services that still exist in the source are queued
 * for recreation in ServicesChanges. In each branch, permissions, the extended properties of the
 * queue and of its event notifications, and authorization are handled by their own calculators.
 * For the new queue in the create and rebuild branches, these are compared against a null target.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine {
    internal class QueueChangesCalculator {
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Differences m_Differences;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly ServiceChangesCalculator m_ServiceChangesCalculator;
        private readonly QueuesChanges m_QueuesChanges;
        private readonly ServicesChanges m_ServicesChanges;

        public QueueChangesCalculator(PermissionChangesCalculator permissionChangesCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator, Differences differences, DependenciesCollector dependenciesCollector, ServiceChangesCalculator serviceChangesCalculator,
            QueuesChanges queuesChanges, ServicesChanges servicesChanges) {
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_Differences = differences;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_QueuesChanges = queuesChanges;
            m_ServiceChangesCalculator = serviceChangesCalculator;
            m_ServicesChanges = servicesChanges;
        }

        public void CalculateWork(Queue queue, Queue targetQueue, Options options, IFeatureChecker targetFeatures)
        {
            if (queue == null) {
                //Target has value
                PrepareQueueForDropOrRebuild(null, targetQueue, options);
            } else if (targetQueue == null) {
                //Source has value
                m_QueuesChanges.QueuesToCreate.AddIfNotExists(queue);
                // A new queue gets its permissions from PermissionChangesCalculator as a
                // post-create step.
                m_PermissionChangesCalculator.AlterPermissionsAfterCreate(queue, options);

                // Every event notification of a new queue has its extended properties treated as
                // new.
                foreach (EventNotification eventNotification in queue.EventNotifications) {
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(eventNotification.ExtendedProperties, null, options, null, targetFeatures);
                }
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(queue.ExtendedProperties, null, options, null, targetFeatures);
                m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(queue, null, options);
            } else {
                //Both have values
                if (targetQueue.Database.DatabaseSource == DatabaseSource.ScriptFolder ||
                    options.AreAnyEnabled(Options.IgnoreFileGroups) || (queue.FileGroup == targetQueue.FileGroup)) {
                    // The pairing is stored before the comparison, so it exists even when the
                    // queue ends up unchanged.
                    m_QueuesChanges.QueueTargets[queue] = targetQueue;
                    Queues QueuesChanged = m_QueuesChanges.QueuesToAlter;
                    // Extended properties, permissions and authorization are left out because each
                    // is compared separately below.
                    Options optionsForQueue = options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions, Options.IgnoreSchemaObjectAuthorization);
                    if (targetQueue.Database.DatabaseSource == DatabaseSource.ScriptFolder) {
                        if (!queue.Equals(targetQueue, optionsForQueue)) {
                            QueuesChanged.AddIfNotExists(queue);
                        }
                    } else {
                        //The target is not a script folder, so file groups are ignored here
                        if (!queue.Equals(targetQueue, optionsForQueue.Plus(Options.IgnoreFileGroups))) {
                            QueuesChanged.AddIfNotExists(queue);
                        }
                    }
                    //Check permissions too
                    if (!(queue.Permissions.Equals(targetQueue.Permissions, options))) {
                        m_PermissionChangesCalculator.AddTarget(queue.Permissions, targetQueue.Permissions);
                        if (options.AreAnyEnabled(Options.IgnorePermissions)) {
                            m_PermissionChangesCalculator.AddPermissionToRestore(targetQueue.Permissions);
                        } else {
                            m_PermissionChangesCalculator.AddAlterPermission(queue.Permissions);
                        }
                    }
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(queue.ExtendedProperties, targetQueue.ExtendedProperties, options, targetQueue, targetFeatures);
                    // There's nothing we can do if the event notification isn't present on the target
                    if (!options.AreAllEnabled(Options.IgnoreExtendedProperties)) {
                        foreach (EventNotification item in queue.EventNotifications) {
                            //Compare the two notifications of the same name.
                            EventNotification eventNotification = targetQueue.EventNotifications[item.FullyQualifiedName];
                           if (eventNotification != null) {
                                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(item.ExtendedProperties, eventNotification.ExtendedProperties, options, eventNotification, targetFeatures);
                            }
                        }
                    }

                    m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(queue, targetQueue, options);
                } else {
                    //we must rebuild the queue as the file group has changed
                    PrepareQueueForDropOrRebuild(queue, targetQueue, options);

                    m_QueuesChanges.QueuesToCreate.AddIfNotExists(queue);
                    if (options.AreAnyEnabled(Options.IgnorePermissions)) {
                        m_PermissionChangesCalculator.AddPermissionToRestore(targetQueue.Permissions);
                    } else {
                        m_PermissionChangesCalculator.AddAlterPermission(queue.Permissions);
                    }

                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(queue.ExtendedProperties, null, options, null, targetFeatures);
                    foreach (EventNotification eventNotification in queue.EventNotifications) {
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(eventNotification.ExtendedProperties, null, options, null, targetFeatures);
                    }
                    m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(queue, null, options);
                }
            }
        }

        /// <summary>
        /// queue is the source counterpart, or null for a plain drop. The target is always added to
        /// the drop list, and services are handled only when IncludeDependencies is enabled.
        /// </summary>
        private void PrepareQueueForDropOrRebuild(Queue queue, Queue targetQueue, Options options) {
            m_QueuesChanges.QueuesToDrop.AddIfNotExists(targetQueue);
            if (options.AreAnyEnabled(Options.IncludeDependencies)) {
                Difference targetDiff = m_Differences.GetDifferenceFromObject(targetQueue);
                if (queue == null) {
                    //OK, there is no queue on the source, the target is being dropped, we must drop services and dependencies too
                    foreach (Service service in targetQueue.Services) {
                        m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(service), targetDiff, false);
                        m_ServiceChangesCalculator.PrepareServiceForDropOrRebuild(null, service, options);
                    }
                } else {
                    foreach (Service service in targetQueue.Services) {
                        m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(service), targetDiff, false);
                        // Services are looked up by fully qualified name in the source queue; one
                        // not there gives null and is only dropped.
                        Service actual = queue.Services[service.FullyQualifiedName];
                        m_ServiceChangesCalculator.PrepareServiceForDropOrRebuild(actual, service, options);
                        if (actual != null) {
                            // A service that still exists in the source is added directly to
                            // ServicesToCreate, so it is recreated along with the queue.
                            m_ServicesChanges.ServicesToCreate.AddIfNotExists(actual);
                        }
                    }
                }
            }
        }
    }
}
