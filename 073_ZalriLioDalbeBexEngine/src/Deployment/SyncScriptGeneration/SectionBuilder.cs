using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    /// <summary>
    /// Collects the statements of one script section in order. Each statement is preceded by the
    /// SET statements it requires and goes through the filter (when one is given), which drops
    /// redundant SET and error-handling statements. When a batch builder is given, every statement
    /// kept is also rendered into it at once, followed by a batch marker.
    /// </summary>
    internal class SectionBuilder : ISqlSectionBuilder
    {
        private readonly Options m_Options;
        private readonly IBatchBuilder m_BatchBuilder;
        private readonly IDeploymentStatementFilter m_Filter;
        private readonly DeploymentScriptSqlGenerator m_SqlGenerator;
        private readonly List<IDeploymentScriptStatement> m_DeploymentScriptStatements = new List<IDeploymentScriptStatement>();

        public SectionBuilder(Options options, IFeatureChecker targetFeatures, IBatchBuilder batchBuilder = null, OptimizingFilter filter = null)
        {
            m_Options = options;
            m_BatchBuilder = batchBuilder;
            m_Filter = filter;
            m_SqlGenerator = new DeploymentScriptSqlGenerator(options, targetFeatures);
        }

        /// <summary>
        /// The statements kept so far, in script order.
        /// </summary>
        public IEnumerable<IDeploymentScriptStatement> DeploymentScriptStatements
        {
            get { return m_DeploymentScriptStatements; }
        }

        public void AddBatch(IDeploymentScriptStatement statement)
        {
            foreach (var requiredOption in statement.RequiredSqlSetOptions)
            {
                Add(new SqlSetStatement(requiredOption.Key, requiredOption.Value));
            }
            Add(statement);
        }

        /// <summary>
        /// The statement runs in a TRY block whose CATCH re-raises the error.
        /// </summary>
        public void AddBatchInTryCatch(IDeploymentScriptStatement statement)
        {
            AddBatch(new TryCatchStatement(statement, new IDeploymentScriptStatement[] { new RaiseErrorStatement(statement.Options) }, statement.Options));
        }

        public void SetOption(SqlSetOption sqlSetOption, bool value)
        {
            Add(new SqlSetStatement(sqlSetOption, value));
        }

        public void SetOption(SqlSetOption sqlSetOption, bool value, Options options)
        {
            Add(new SqlSetStatement(sqlSetOption, value));
        }

        /// <summary>
        /// Adds the check that stops the script after a failed batch, unless this builder's or
        /// the given options turn error handling off.
        /// </summary>
        public void AddErrorHandling(Options options)
        {
            if (m_Options.AreAllEnabled(Options.NoErrorHandling) || options.AreAllEnabled(Options.NoErrorHandling))
                return;
            Add(ErrorHandlingSetNoExecStatement.Instance);
        }

        /// <summary>
        /// Writes every option of the set as SET statements (one for those on, one for those off)
        /// whatever the section is thought to have set already; the filter still records them.
        /// </summary>
        public void ForceSetOptionsAsBatch(SqlSetOptions sqlSetOptions)
        {
            foreach (var value in new[] { true, false })
            {
                var setOptions = sqlSetOptions.GetOptionsSetTo(value).ToList();
                if (setOptions.Count > 0)
                    Add(new SqlSetStatement(setOptions, value), true);
            }
        }

        public void AddPrintStatement(Options options, string message)
        {
            Add(new PrintStatement(message));
        }

        private void Add(IDeploymentScriptStatement statement, bool force = false)
        {
            var kept = m_Filter != null ? m_Filter.GetFiltered(statement).ToList() : new List<IDeploymentScriptStatement> { statement };
            if (force && kept.Count == 0)
                kept.Add(statement);
            foreach (var keptStatement in kept)
            {
                m_DeploymentScriptStatements.Add(keptStatement);
                if (m_BatchBuilder != null)
                {
                    m_BatchBuilder.AddStatement(keptStatement, m_SqlGenerator);
                    m_BatchBuilder.AddBatchMarker();
                }
            }
        }
    }
}
