/*
 * Loads one database's metadata into a DatabasePopulationResult by running a schema step and then
 * the provider's ordered population steps over one shared SqlCommand. The steps share mutable
 * dictionaries for schemas, table columns, objects and data types that are created here, so the
 * schema step runs first. Collected columns are handed to the result only after every step has
 * run. Cancellation is checked between phases and also cancels the running command. A failing step
 * is logged and reported, its timing is recorded as an error, and the remaining steps still run.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using log4net;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Logging;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population
{
    internal sealed class DatabasePopulator
    {
        private readonly IDatabasePopulationStepsProvider _stepsProvider;
        private readonly InclusionExclusionFilter _filter;
        private readonly DatabaseCacheTimer _databaseCacheTimer;
        private readonly DatabaseProperties _databaseProperties;
        /// <summary>
        /// Set as CommandTimeout on the single command that every step reuses.
        /// </summary>
        private readonly int _sQLCommandTimeout;

        public DatabasePopulator(IDatabasePopulationStepsProvider stepsProvider, InclusionExclusionFilter filter,
            DatabaseCacheTimer databaseCacheTimer, DatabaseProperties databaseProperties, int sqlCommandTimeout)
        {
            _stepsProvider = stepsProvider;
            _filter = filter;
            _databaseCacheTimer = databaseCacheTimer;
            _databaseProperties = databaseProperties;
            _sQLCommandTimeout = sqlCommandTimeout;
        }

        /// <summary>
        /// Raised before each step with a message and the share of steps finished. The schema step
        /// reports 0.
        /// </summary>
        public event Action<string, float> LoadingProgress;

        public DatabasePopulationResult Populate(SqlConnection sqlConnection, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var schemas = new Dictionary<int, ISchemaCandidate>();
            // The same schemas dictionary goes to the query factory and to the schema step that
            // fills it.
            var queryFactory = _filter.GetQueryFactory(_databaseProperties.ServerVersion, schemas);
            var schemaPopulationStep = _stepsProvider.GetSchemaPopulationStep(queryFactory, _filter.GetSchemaFilter(), schemas);

            cancellationToken.ThrowIfCancellationRequested();

            var tableColumns = new Dictionary<int, IDictionary<int, IColumnCandidate>>();
            var databasePopulationResult = new DatabasePopulationResult(_databaseProperties.IsCaseSensitive);

            // ToList fixes the step count used for the percentages. The object and data type
            // dictionaries are created fresh here and are seen only by these steps.
            var populationSteps = _stepsProvider.GetPopulationSteps(_databaseProperties.DatabaseName == "master",
                databasePopulationResult,
                queryFactory,
                schemas,
                tableColumns,
                new Dictionary<int, IDbObject>(),
                new Dictionary<int, IDataType>()).ToList();

            cancellationToken.ThrowIfCancellationRequested();

            var timingData = _databaseCacheTimer.StartTimingFor(_databaseProperties.ServerName, _databaseProperties.DatabaseName);
            var logger = new DebugLogger(s_Log);
            // The registration queues command.Cancel on the thread pool so a query in progress is
            // interrupted. Both the registration and the command are disposed when the block ends.
            using (var command = sqlConnection.CreateCommand())
            using (cancellationToken.Register(() => ThreadPool.QueueUserWorkItem(x => command.Cancel())))
            {
                command.CommandTimeout = _sQLCommandTimeout;

                logger.Log("Loading schema [{0}]", _databaseProperties.DatabaseName);
                cancellationToken.ThrowIfCancellationRequested();
                var stepTim = PopulateStep(logger, command, schemaPopulationStep, _databaseProperties.DatabaseName, overallPercentageComplete: 0);
                timingData.AddStepTiming(stepTim);

                // Percentages count steps, not work. With 4 steps they are 25, 50, 75 and 100, and
                // each is reported as that step starts.
                var populationStepPercentagesWithNumber = populationSteps.Select((step, index) => new {PopulationStep = step, Percentage = 100f * (index + 1) / populationSteps.Count});
                foreach (var x in populationStepPercentagesWithNumber)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    stepTim = PopulateStep(logger, command, x.PopulationStep, _databaseProperties.DatabaseName, x.Percentage);
                    timingData.AddStepTiming(stepTim);
                }
                cancellationToken.ThrowIfCancellationRequested();
                // The column step fills tableColumns, so the lists are flattened only after all
                // steps have run.
                var columns = tableColumns.Values.SelectMany(x => x.Values);
                databasePopulationResult.SetColumns(columns);
            }
            cancellationToken.ThrowIfCancellationRequested();

            // dbo sorts first because true orders before false under descending. The other schemas
            // follow by name, and each schema's candidates are ordered before it is added.
            foreach (var schema in (from x in schemas.Values orderby x.Name == "dbo" descending, x.Name select x))
            {
                schema.Candidates.Order();
                databasePopulationResult.Schemas.Add(schema);
            }

            cancellationToken.ThrowIfCancellationRequested();

            databasePopulationResult.Order();

            timingData.TimingComplete();

            logger.Log("Total time taken [{0}] = {1}", _databaseProperties.DatabaseName, timingData.Duration);

            return databasePopulationResult;
        }

        /// <summary>
        /// Opens the connection if it is not open, runs one step and returns its timing with the
        /// row count. Exceptions are caught here, so Populate moves on to the next step.
        /// </summary>
        private StepTimingData PopulateStep(DebugLogger logger, SqlCommand command, IDatabasePopulationStep populationStep, string databaseName, float overallPercentageComplete)
        {
            var stepName = populationStep.Name;
            LoadingProgress?.Invoke($"Processing {stepName}...", overallPercentageComplete);

            var timer = Stopwatch.StartNew();
            long rows;
            try
            {
                if (command.Connection.State != System.Data.ConnectionState.Open)
                {
                    command.Connection.Open();
                }

                rows = populationStep.Populate(command);
            }
            catch (Exception e)
            {
                var errorMessage = $"Database population step failed for database {databaseName} - step {stepName}";
                s_Log.Warn(errorMessage, e);
                ReportError(errorMessage, e);
                return StepTimingData.ForError(stepName, e);
            }
            finally
            {
                timer.Stop();
            }

            logger.Log("    Time taken for {0} [{1}] = {2} [{3} rows]", stepName, databaseName, timer.Elapsed, rows);
            return StepTimingData.ForSuccess(stepName, timer.Elapsed, rows);

            void ReportError(string message, Exception exception)
            {
                // Every failure is logged, but a SqlException with this number is not sent. A
                // non-SqlException yields a null number, which never equals -2, so it is always
                // sent.
                const int s_ErrorConnectionTimeOut = -2;
                if (!((exception as SqlException)?.Number == s_ErrorConnectionTimeOut))
                // ignore command timeouts
                {
                    ErrorReporter.SendErrorWithoutRateLimit(message, exception);
                }
            }
        }

        private static readonly ILog s_Log = LogService.GetLogger(typeof(DatabasePopulator));
    }
}
