using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Decides drop, create or alter for server-level DDL triggers, and handles drops of DDL
    /// triggers forced by an assembly rebuild.
    /// </summary>
    internal class DdlTriggerChangesCalculator
    {
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Messages m_Warnings;
        private readonly DdlTriggersChanges m_DDLTriggersChanges;

        /// <summary>
        /// Initializes a new instance of the <see cref="DdlTriggerChangesCalculator"/> class.
        /// </summary>
        /// <param name="warnings">The warnings.</param>
        /// <param name="extendedPropertyChangesCalculator">The extended property changes calculator.</param>
        /// <param name="ddlTriggersChanges">The DDL trigger changes.</param>
        /// <param name="dependenciesCollector">The dependencies collector.</param>
        public DdlTriggerChangesCalculator(Messages warnings, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, DdlTriggersChanges ddlTriggersChanges, DependenciesCollector dependenciesCollector)
        {
            m_DDLTriggersChanges = ddlTriggersChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_Warnings = warnings;
        }

        /// <summary>
        /// Calculates the work that needs to be performed to perform the specified action for
        /// DDL triggers between the source and a target database.
        /// </summary>
        /// <param name="ddlTrigger">The item in the source database (null if this item should be dropped).</param>
        /// <param name="targetDdlTrigger">The item in the target database (null if this item should be added).</param>
        /// <param name="targetDatabase">The target database.</param>
        /// <param name="options">The options being used in the compare.</param>
        public void CalculateWork(DdlTrigger ddlTrigger, DdlTrigger targetDdlTrigger, IDatabase targetDatabase, Options options)
        {
            DdlTriggers ddlTriggersToDrop = m_DDLTriggersChanges.DdlTriggersToDrop;
            if (ddlTrigger == null)
            {
                ddlTriggersToDrop.AddIfNotExists(targetDdlTrigger);
                return;
            }
            
            IFeatureChecker targetFeatures = targetDatabase.GetSupportedFeatures();
            DdlTriggers ddlTriggersToCreate = m_DDLTriggersChanges.DdlTriggersToCreate;
            if (targetDdlTrigger == null)
            {
                // if trigger can't be deciphered, simply notify the user that it won't be added
                if (ddlTrigger.HasNonRecoverableContent)
                {
                    // An undecryptable trigger is skipped with a warning instead of being created
                    // with unknown content.
                    m_Warnings.Add(new Message("NondecryptableDdlTrigger", ddlTrigger, WarningSeverity.High, "The DDL trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", ddlTrigger.FullyQualifiedName));
                    return;
                }
                // When the forced drop-create check passes, a drop of the same trigger is queued
                // before the create.
                if (ViewChangesCalculator.ForceDropCreate(ddlTrigger, targetDatabase, options))
                {
                    ddlTriggersToDrop.AddIfNotExists(ddlTrigger); // can't create an existing DDL trigger
                }
                ddlTriggersToCreate.AddIfNotExists(ddlTrigger);
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(ddlTrigger.ExtendedProperties, null, options, null, targetFeatures);
            }
            else
            {
                // if trigger can't be deciphered, simply notify the user that it won't be altered
                if (ddlTrigger.HasNonRecoverableContent || targetDdlTrigger.HasNonRecoverableContent)
                {
                    m_Warnings.Add(new Message("NondecryptableDdlTrigger", ddlTrigger, WarningSeverity.High, "The DDL trigger {0} cannot be decrypted in one or more of the datasources. Its contents cannot be compared and it cannot be synchronized.", ddlTrigger.FullyQualifiedName));
                    return;
                }

                // detect whether anything is different
                if (!ddlTrigger.Equals(targetDdlTrigger,
                                       options.Plus(Options.IgnoreExtendedProperties)))
                {
                    // A change between CLR and T-SQL form, or the drop-and-create option, forces
                    // drop plus create. A script folder target skips the CLR check because it can
                    // simply be rewritten.
                    if ((targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder && ddlTrigger.CLRObject != targetDdlTrigger.CLRObject)
                        || options.AreAnyEnabled(Options.DropAndCreateInsteadOfAlter))
                    {
                        ddlTriggersToDrop.AddIfNotExists(targetDdlTrigger); // can't ALTER a CLR DDL trigger
                        ddlTriggersToCreate.AddIfNotExists(ddlTrigger); // can't ALTER a CLR DDL trigger
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(ddlTrigger.ExtendedProperties, null, options, null, targetFeatures);
                    }
                    else
                    {
                        // The pairing is recorded so that the alter script can find the target
                        // definition.
                        m_DDLTriggersChanges.DdlTriggerTargets[ddlTrigger] = targetDdlTrigger;
                        DdlTriggers ddlTriggersToAlter = m_DDLTriggersChanges.DdlTriggersToAlter;
                        if(!ddlTriggersToAlter.Contains(ddlTrigger))
                        {
                            ddlTriggersToAlter.Add(ddlTrigger);
                            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(ddlTrigger.ExtendedProperties, targetDdlTrigger.ExtendedProperties, options, targetDdlTrigger, targetDdlTrigger.Database.GetSupportedFeatures());
                        }
                    }
                }
                else
                {
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(ddlTrigger.ExtendedProperties, targetDdlTrigger.ExtendedProperties, options, targetDdlTrigger, targetDdlTrigger.Database.GetSupportedFeatures());
                }
            }
        }

        /// <summary>
        /// Prepares the DDL trigger create so it can then be alter later.
        /// </summary>
        /// <param name="ddlTrigger">The source DDL trigger.</param>
        /// <param name="differences">The differences.</param>
        /// <param name="assemblyDifference">The assembly difference.</param>
        /// <param name="rebuild">if set to <c>true</c> [rebuild].</param>
        public void CreateTargetDdlTrigger(DdlTrigger ddlTrigger, Differences differences,
                                            Difference assemblyDifference, bool rebuild)
        {
            // The trigger is always dropped and made dependent on the assembly difference; it is
            // re-created only when the assembly is rebuilt.
            m_DDLTriggersChanges.DdlTriggersToDrop.AddIfNotExists(ddlTrigger);
            m_DependenciesCollector.AddDependency(differences.GetDifferenceFromObject(ddlTrigger), assemblyDifference,
                                                  false);

            if (rebuild)
            {
                m_DDLTriggersChanges.DdlTriggersToCreate.AddIfNotExists(ddlTrigger);
            }
        }
    }
}
