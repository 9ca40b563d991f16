using System.Diagnostics;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A compatibility layer for <see cref="SectionBuilder"/>.
    ///
    /// Provides the methods one would expect from a string builder and uses the underlying <see cref="SectionBuilder"/> to
    /// write SQL scripts to the underlying <see cref="SimpleSqlStringBuilder"/>.
    /// </summary>
    internal sealed class StringWriter : ISqlSectionBuilder
    {
        private readonly SectionBuilder m_SqlSectionBuilder;
        private readonly SimpleSqlStringBuilder m_SimpleSqlStringBuilder;

        public StringWriter(Options options, IFeatureChecker targetFeatures, SqlSetOptions sqlSetOptions = null)
        {
            m_SimpleSqlStringBuilder = new SimpleSqlStringBuilder();
            // Without given SET options, a default SqlSetOptions instance is passed to the filter.
            var optimizingFilter = new OptimizingFilter(sqlSetOptions ?? new SqlSetOptions());
            // Error handling is always switched off by adding NoErrorHandling to the caller's
            // options.
            m_SqlSectionBuilder = new SectionBuilder(options.Plus(Options.NoErrorHandling), targetFeatures, m_SimpleSqlStringBuilder, optimizingFilter);
        }

        /// <summary>
        /// Gets and sets the length of this string builder.
        /// </summary>
        /// <value>
        /// This is the same as the underlying <see cref="SimpleSqlStringBuilder.Length"/> and the value is only changed
        /// by directly setting the underlying <see cref="SimpleSqlStringBuilder"/>. Using this builder to modify the
        /// underlying <see cref="SimpleSqlStringBuilder"/> will not change the length.
        /// </value>
        public int Length
        {
            [DebuggerStepThrough]
            get { return m_SimpleSqlStringBuilder.Length; }
            [DebuggerStepThrough]
            set { m_SimpleSqlStringBuilder.Length = value; }
        }

        /// <summary>
        /// This returns the contents of the underlying <see cref="SimpleSqlStringBuilder"/> as a <see cref="string"/>.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return m_SimpleSqlStringBuilder.ToString();
        }

        /// <summary>
        /// Add a single SQL 'batch' (string) to the deployment; this is written to the output, separated by GO statements.
        /// </summary>
        /// <remarks>Unless you need to have precise control of the generated SQL, this should not be used.</remarks>
        public void AddBatch(string batch)
        {
            // Goes straight to the string builder, not through the section builder or its filter.
            m_SimpleSqlStringBuilder.AddBatch(batch);
        }

        /// <summary>
        /// Add a single script statement; this is written to the output, separated by GO statements.
        /// </summary>
        public void AddBatch(IDeploymentScriptStatement statement)
        {
            // Passes through the section builder, so the options and filter apply.
            m_SqlSectionBuilder.AddBatch(statement);
        }

        /// <summary>
        /// Add a single script statement, wrapped in a try/catch block; this is written to the output, separated by GO statements.
        /// </summary>
        /// <param name="statement">the script step to emit</param>
        public void AddBatchInTryCatch(IDeploymentScriptStatement statement)
        {
            m_SqlSectionBuilder.AddBatchInTryCatch(statement);
        }

        /// <summary>
        /// Configure a given SET option.
        /// </summary>
        public void SetOption(SqlSetOption sqlSetOption, bool value)
        {
            m_SqlSectionBuilder.SetOption(sqlSetOption, value);
        }

        /// <summary>
        /// Configure a given SET option.
        /// </summary>
        public void SetOption(SqlSetOption sqlSetOption, bool value, Options options)
        {
            // The passed options apply to this call only; they do not alter those set in the
            // constructor.
            m_SqlSectionBuilder.SetOption(sqlSetOption, value, options);
        }

        /// <summary>
        /// Interrupts the deployment script flow for error handling, depending on the options; this causes any
        /// generated script to branch to the "error handling" section in the script. If no error handling is requested,
        /// or if the deployment is not in execute mode, nothing happens.
        /// </summary>
        public void AddErrorHandling(Options options)
        {
            // Defers to the section builder with the given options, while the builder itself was
            // created with NoErrorHandling.
            m_SqlSectionBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// Print statements are not written by this builder.
        /// </summary>
        public void AddPrintStatement(Options options, string message)
        {
        }
    }
}
