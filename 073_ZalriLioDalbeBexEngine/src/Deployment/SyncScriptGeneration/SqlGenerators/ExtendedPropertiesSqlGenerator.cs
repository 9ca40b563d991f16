using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Emits the extended property sections: drops early in the transaction, then updates and adds
    /// once every object they describe exists. Nothing is written when extended properties are
    /// ignored.
    /// </summary>
    internal class ExtendedPropertiesSqlGenerator
    {
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Messages m_Messages;
        private readonly ExtendedPropertiesChanges m_ExtendedPropertiesChanges;

        public ExtendedPropertiesSqlGenerator(IDatabaseObject renamedObject, Canceler canceler, ProgressTracker progressTracker, Messages messages, ExtendedPropertiesChanges extendedPropertiesChanges)
        {
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
            m_Messages = messages;
            m_ExtendedPropertiesChanges = extendedPropertiesChanges;
        }

        public void BuildExtendedPropertiesDrops(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            if (options.AreAllEnabled(Options.IgnoreExtendedProperties) || m_ExtendedPropertiesChanges.PropertiesToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping extended properties");
            foreach (ExtendedProperty extendedProperty in m_ExtendedPropertiesChanges.PropertiesToDrop)
            {
                m_Messages.Add(new Message("ExtendedPropertiesDrop", null, extendedProperty, WarningSeverity.Information, "Drop extended property {0}", extendedProperty.Name));
                sqlBuilder.AddBatch(new DropExtendedPropertyStatement(extendedProperty, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildExtendedPropertiesAltersCreates(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            if (options.AreAllEnabled(Options.IgnoreExtendedProperties))
                return;

            if (m_ExtendedPropertiesChanges.PropertiesToAlter.Count > 0)
            {
                sqlBuilder.AddPrintStatement(options, "Altering extended properties");
                foreach (ExtendedProperty extendedProperty in m_ExtendedPropertiesChanges.PropertiesToAlter)
                {
                    m_Messages.Add(new Message("ExtendedPropertiesAlter", null, extendedProperty, WarningSeverity.Information, "Alter extended property {0}", extendedProperty.Name));
                    sqlBuilder.AddBatch(new UpdateExtendedPropertyStatement(extendedProperty, options));
                    sqlBuilder.AddErrorHandling(options);
                    m_ProgressTracker.Increment();
                }
            }

            if (m_ExtendedPropertiesChanges.PropertiesToCreate.Count > 0)
            {
                sqlBuilder.AddPrintStatement(options, "Creating extended properties");
                foreach (ExtendedProperty extendedProperty in m_ExtendedPropertiesChanges.PropertiesToCreate)
                {
                    m_Messages.Add(new Message("ExtendedPropertiesCreate", null, extendedProperty, WarningSeverity.Information, "Create extended property {0}", extendedProperty.Name));
                    sqlBuilder.AddBatch(new AddExtendedPropertyStatement(extendedProperty, options));
                    sqlBuilder.AddErrorHandling(options);
                    m_ProgressTracker.Increment();
                }
            }
            m_Canceler.ThrowIfCancelled();
        }
    }
}
