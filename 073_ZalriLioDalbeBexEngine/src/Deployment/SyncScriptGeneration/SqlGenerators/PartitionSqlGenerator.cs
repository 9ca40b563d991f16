using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Emits the partition function and partition scheme sections. A scheme names its function,
    /// so schemes are dropped before functions and created after them. The alter lists hold only
    /// objects of a script folder target, which are written again from the source definition.
    /// </summary>
    internal class PartitionSqlGenerator
    {
        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;

        public PartitionSqlGenerator(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker)
        {
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
        }

        public void BuildPartitionSchemesDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var schemes = m_WorkFields.PlannedChanges.PartitionSchemes.PartitionSchemesToDrop;
            if (schemes.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping partition schemes");
            foreach (PartitionScheme scheme in schemes)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("PartitionSchemesDrop", null, scheme, WarningSeverity.Information, "Drop partition scheme {0}", scheme.FullyQualifiedName));
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(scheme, "DROP PARTITION SCHEME " + scheme.FullyQualifiedName, options), BatchType.DataDefinition, scheme.ObjectType));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildPartitionFunctionsDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var functions = m_WorkFields.PlannedChanges.PartitionFunctions.PartitionFunctionsToDrop;
            if (functions.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping partition functions");
            foreach (PartitionFunction function in functions)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("PartitionFunctionsDrop", null, function, WarningSeverity.Information, "Drop partition function {0}", function.FullyQualifiedName));
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(function, "DROP PARTITION FUNCTION " + function.FullyQualifiedName, options), BatchType.DataDefinition, function.ObjectType));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildPartitionFunctionsCreate(ISqlSectionBuilder sqlBuilder, Options options, IFeatureChecker targetFeatures)
        {
            var functions = m_WorkFields.PlannedChanges.PartitionFunctions.PartitionFunctionsToCreate;
            if (functions.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating partition functions");
            foreach (PartitionFunction function in functions)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("PartitionFunctionsCreate", null, function, WarningSeverity.Information, "Create partition function {0}", function.FullyQualifiedName));
                function.GetSql(sqlBuilder, options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildPartitionFunctionsAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var functions = m_WorkFields.PlannedChanges.PartitionFunctions.PartitionFunctionsToAlter;
            if (functions.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Altering partition functions");
            foreach (PartitionFunction function in functions)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("PartitionFunctionsAlter", null, function, WarningSeverity.Information, "Alter partition function {0}", function.FullyQualifiedName));
                function.GetSql(sqlBuilder, options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        /// <summary>
        /// Creates new and rebuilt schemes, then writes the altered ones again.
        /// </summary>
        public void BuildPartitionSchemesCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var changes = m_WorkFields.PlannedChanges.PartitionSchemes;
            if (changes.PartitionSchemesToCreate.Count == 0 && changes.PartitionSchemesToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating partition schemes");
            foreach (PartitionScheme scheme in changes.PartitionSchemesToCreate)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("PartitionSchemesCreate", null, scheme, WarningSeverity.Information, "Create partition scheme {0}", scheme.FullyQualifiedName));
                scheme.GetSql(sqlBuilder, options);
                m_ProgressTracker.Increment();
            }
            foreach (PartitionScheme scheme in changes.PartitionSchemesToAlter)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("PartitionSchemesAlter", null, scheme, WarningSeverity.Information, "Alter partition scheme {0}", scheme.FullyQualifiedName));
                scheme.GetSql(sqlBuilder, options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }
    }
}
