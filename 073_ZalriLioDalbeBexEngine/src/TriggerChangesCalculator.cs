/*
 * Works out DML trigger creates, drops and alters for one owner by matching source and target
 * triggers on fully qualified name. It writes into a shared DmlTriggersChanges and adds warnings
 * to a shared message list. Non-recoverable triggers are reported instead of queued. A changed
 * trigger is dropped and recreated when CLRObject differs, otherwise altered, with order-only
 * alters tracked separately.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine
{
    public class TriggerChangesCalculator
    {
        readonly Messages m_Warnings;
        readonly DmlTriggersChanges m_DMLTriggersChanges;

        public TriggerChangesCalculator(Messages warnings, DmlTriggersChanges dmlTriggersChanges)
        {
            m_DMLTriggersChanges = dmlTriggersChanges;
            m_Warnings = warnings;
        }

        /// <summary>
        /// Queues one trigger for creation unless one with the same fully qualified name is already
        /// queued; a non-recoverable trigger gets an error instead.
        /// </summary>
        public void AddTrigger(IDatabaseObject owner, IDatabase targetDatabase, Options options, Trigger trigger)
        {
            var triggersToCreate = m_DMLTriggersChanges.TriggersToCreate;
            // A null result is treated as not yet queued.
            var existingTrigger = triggersToCreate[trigger.FullyQualifiedName];
            if (existingTrigger != null)
            {
                //trigger already being created
                return;
            }

            if (trigger.HasNonRecoverableContent)
            {
                // Trigger cannot be recovered because at least one of the datasources has it encrypted
                m_Warnings.Add(new Message("NondecryptableTrigger", trigger, WarningSeverity.Error, "The trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", trigger.FullyQualifiedName));
            }
            else
            {
                triggersToCreate.AddIfNotExists(trigger);
            }
        }

        /// <summary>
        /// The first loop warns about WITH APPEND, then creates, recreates or alters each source
        /// trigger. The second loop drops target triggers that have no source counterpart. Create
        /// paths check Contains first, so a trigger is not queued twice.
        /// </summary>
        public void CalculateWorkTableTriggers(Options options, IDatabaseObject sourceOwner, Triggers sourceTriggers, Triggers targetTriggers, Database targetDatabase)
        {
            var databaseVersion = targetDatabase.GetSupportedFeatures();
            var dropTriggers = m_DMLTriggersChanges.TriggersToDrop;

            foreach (var sourceTrigger in sourceTriggers)
            {
                // Ordinal case-insensitive search, so any casing matches; null Text skips the
                // check. The warning does not stop the trigger from being processed.
                if (sourceTrigger.Text != null && sourceTrigger.Text.IndexOf("WITH APPEND", 0, System.StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // Only the code and wording vary with the target version; the severity is
                    // Error either way.
                    var warning = databaseVersion.RequiresWithAppendToBeRemovedFromTriggers ? "TargetUnsupportedWithAppendOption"
                        : "TargetDeprecatedWithAppendOption";
                    var message = databaseVersion.RequiresWithAppendToBeRemovedFromTriggers ? "The trigger {0} contains the WITH APPEND clause which is not supported in the target database version."
                        : "The trigger {0} contains the WITH APPEND clause which is deprecated in the target database version.";

                    m_Warnings.Add(new Message(warning, sourceTrigger, WarningSeverity.Error, message,
                                               sourceTrigger.FullyQualifiedName));
                }

                var targetTrigger = targetTriggers[sourceTrigger.FullyQualifiedName];
                var triggersToCompile = m_DMLTriggersChanges.TriggersToCreate;
                if (targetTrigger == null)
                {
                    // This trigger doesn't exist in the target database

                    if (sourceTrigger.HasNonRecoverableContent)
                    {
                        // This trigger is encrypted in the source database, and so we're unable to
                        // retrieve its text and thus can't recreate it
                        m_Warnings.Add(new Message("NondecryptableTrigger", sourceTrigger, WarningSeverity.Error, "The trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", sourceTrigger.FullyQualifiedName));
                    }
                    else if (!triggersToCompile.Contains(sourceTrigger))
                    {
                        triggersToCompile.Add(sourceTrigger);
                    }
                }
                else if (!sourceTrigger.Equals(targetTrigger, options))
                {
                    if (sourceTrigger.HasNonRecoverableContent)
                    {
                        // This trigger is encrypted in the source database, and so we're unable to
                        // retrieve its text and thus can't recreate it
                        m_Warnings.Add(new Message("NondecryptableTrigger", sourceTrigger, WarningSeverity.Error, "The trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", sourceTrigger.FullyQualifiedName));
                    }
                    else if (sourceTrigger.CLRObject != targetTrigger.CLRObject)
                    {
                        dropTriggers.Add(targetTrigger);
                        if (!triggersToCompile.Contains(sourceTrigger))
                        {
                            triggersToCompile.Add(sourceTrigger);
                        }
                    }
                    else
                    {
                        m_DMLTriggersChanges.TriggerTargets[sourceTrigger] = targetTrigger;
                        m_DMLTriggersChanges.TriggersToAlter.Add(sourceTrigger);

                        var triggerOrderDifferenceOnly = m_DMLTriggersChanges.TriggerOrderDifferenceOnly;

                        // Compares again with IgnoreTriggerOrder added, so equality then means
                        // order is the only difference. Otherwise the trigger is removed, clearing
                        // an entry left from an earlier call.
                        if (!options.AreAllEnabled(Options.IgnoreTriggerOrder)
                            && sourceTrigger.Equals(targetTrigger, options.Plus(Options.IgnoreTriggerOrder)))
                        {
                            triggerOrderDifferenceOnly.Add(sourceTrigger);
                        }
                        else
                        {
                            triggerOrderDifferenceOnly.Remove(sourceTrigger);
                        }
                    }
                }
            }

            // AddIfNotExists avoids a duplicate when the CLR path above already queued this drop.
            foreach (var targetTrigger in targetTriggers)
            {
                var sourceTrigger = sourceTriggers[targetTrigger.FullyQualifiedName];
                if (sourceTrigger == null)
                {
                    dropTriggers.AddIfNotExists(targetTrigger);
                }
            }
        }

        /// <summary>
        /// Queues every given trigger for drop, skipping any already queued.
        /// </summary>
        public void DropTriggers(Triggers triggers)
        {
            foreach (var t in triggers)
            {
                m_DMLTriggersChanges.TriggersToDrop.AddIfNotExists(t);
            }
        }
    }
}
