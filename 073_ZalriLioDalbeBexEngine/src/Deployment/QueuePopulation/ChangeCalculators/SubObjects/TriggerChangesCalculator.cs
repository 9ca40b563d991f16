using System;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects {
    /// <summary>
    /// Decides which DML triggers to drop, create or alter. Triggers are matched across sides by
    /// fully qualified name.
    /// </summary>
    public class TriggerChangesCalculator {
        readonly Messages m_Warnings;
        readonly DmlTriggersChanges m_DMLTriggersChanges;
        readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        readonly Options m_Options;
        readonly ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning.IFeatureChecker m_TargetFeatures;

        internal TriggerChangesCalculator(Messages warnings, DmlTriggersChanges dmlTriggersChanges, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, Options options, ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning.IFeatureChecker targetFeatures) {
            m_Warnings = warnings;
            m_DMLTriggersChanges = dmlTriggersChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
        }

        public void CalculateWork(Triggers sourceTriggers, Triggers targetTriggers) {
            foreach (var targetTrigger in targetTriggers) {
                var sourceTrigger = sourceTriggers[targetTrigger.FullyQualifiedName];

                if (sourceTrigger == null) {
                    QueueObjectForDrop(targetTrigger);
                }
            }

            foreach (var sourceTrigger in sourceTriggers) {
                // Every source trigger is checked for WITH APPEND, whether or not it changes.
                AddAppendWarning(sourceTrigger);
                var targetTrigger = targetTriggers[sourceTrigger.FullyQualifiedName];

                if (targetTrigger == null) {
                    QueueObjectForCreate(sourceTrigger);

                    continue;
                }

                if (sourceTrigger.Equals(targetTrigger, m_Options)) {
                    continue;
                }

                // A change in the CLR flag cannot be done by an alter, so the trigger is dropped
                // and re-created. An unreadable trigger is left untouched.
                if (sourceTrigger.CLRObject != targetTrigger.CLRObject) {
                    if (CheckDecryptionAndGenerateWarning(sourceTrigger)) {
                        continue;
                    }

                    QueueObjectForDrop(targetTrigger);
                    QueueObjectForCreate(sourceTrigger);
                } else {
                    QueueObjectForAlter(sourceTrigger, targetTrigger);
                }
            }
        }

        internal void QueueObjectForDrop(Trigger targetTrigger)
        {
            m_DMLTriggersChanges.TriggersToDrop.AddIfNotExists(targetTrigger);
        }

        internal void QueueObjectForCreate(Trigger trigger)
        {
            if (m_DMLTriggersChanges.TriggersToCreate.Contains(trigger)) {
                return;
            }

            // Triggers whose text cannot be recovered are never queued. A warning is raised
            // instead.
            if (CheckDecryptionAndGenerateWarning(trigger)) {
                return;
            }

            m_DMLTriggersChanges.TriggersToCreate.AddIfNotExists(trigger);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(trigger.ExtendedProperties, null, null);
        }

        internal void QueueObjectForAlter(Trigger sourceTrigger, Trigger targetTrigger)
        {
            if (CheckDecryptionAndGenerateWarning(sourceTrigger)) {
                return;
            }

            // Records which target trigger is altered, so later steps can compare the two.
            m_DMLTriggersChanges.TriggerTargets[sourceTrigger] = targetTrigger;
            m_DMLTriggersChanges.TriggersToAlter.Add(sourceTrigger);

            if (!m_Options.AreAllEnabled(Options.IgnoreTriggerOrder))
            {
                // When the triggers are equal once order is ignored, only the firing order
                // differs, and the trigger is marked so.
                if (sourceTrigger.Equals(targetTrigger, m_Options.Plus(Options.IgnoreTriggerOrder)))
                {
                    m_DMLTriggersChanges.TriggerOrderDifferenceOnly.Add(sourceTrigger);
                    return;
                }
            }

            // Clears any earlier order-only mark, since the trigger now differs in more than its
            // order.
            m_DMLTriggersChanges.TriggerOrderDifferenceOnly.Remove(sourceTrigger);
        }

        internal void DropTriggers(Triggers triggers) {
            foreach (var target in triggers) {
                QueueObjectForDrop(target);
            }
        }

        private void AddAppendWarning(Trigger sourceTrigger) {
            if ((sourceTrigger.Text != null) && (sourceTrigger.Text.IndexOf("WITH APPEND", 0, StringComparison.OrdinalIgnoreCase) != -1)) {
                // The deprecated-warning wording is chosen when the target requires WITH APPEND to
                // be removed. Otherwise the unsupported wording is used.
                var type = m_TargetFeatures.RequiresWithAppendToBeRemovedFromTriggers ? "TargetDeprecatedWithAppendOption" : "TargetUnsupportedWithAppendOption";
                var message = m_TargetFeatures.RequiresWithAppendToBeRemovedFromTriggers ? "The trigger {0} contains the WITH APPEND clause which is deprecated in the target database version." : "The trigger {0} contains the WITH APPEND clause which is not supported in the target database version.";
                m_Warnings.Add(new Message(type, "With Append", sourceTrigger, WarningSeverity.Serious, message, sourceTrigger.FullyQualifiedName));
            }
        }

        private bool CheckDecryptionAndGenerateWarning(Trigger trigger) {
            if (trigger.HasNonRecoverableContent) {
                m_Warnings.Add(new Message("NondecryptableTrigger", "Trigger can not be decrypted", trigger, WarningSeverity.Serious, "The trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", trigger.FullyQualifiedName));
                return true;
            }
            return false;
        }
    }
}
