/*
 * Result types describe how generating one table, or the whole run, ended. Each result sets
 * GenerationResultLevel in its constructor and builds its report lines on demand in Descriptions.
 * The table results render rows as invariant N0 counts and add the start time and duration. The
 * whole-run failure results write their exception to the shared log every time Descriptions is
 * read. TableGenerationAborted chooses between two fixed messages based on its Error flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Text;
using ZalriLio.SQLDataGenerator.Engine.Utils;
using Action = ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans.Action;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports
{
    #region TableGeneration specific
    /// <summary>
    /// Reports the information about the failure of table
    /// generation
    /// </summary>
    public class TableGenerationErrorResult : TableGenerationResult
    {
        private readonly long m_RowsInserted;
        private DateTime m_StartTime;
        private TimeSpan m_TimeTaken;

        /// <summary>
        /// The caller supplies the row count and timing up to the point of failure, and those
        /// figures are shown in Descriptions.
        /// </summary>
        public TableGenerationErrorResult
            (SDGTable sdgTable, Exception exception, long rowsInserted, DateTime start, TimeSpan timeSpan)
            : base(sdgTable)
        {
            GenerationResultLevel = GenerationResultLevel.Error;
            Exception = exception;
            m_RowsInserted = rowsInserted;
            m_TimeTaken = timeSpan;
            m_StartTime = start;
        }

        public Exception Exception { get; private set; }
        #region implemented abstract members of GenerationResult

        public override GenerationResultType GenerationResultType
        {
            get { return GenerationResultType.TableGenerationErrorResult; }
        }

        public override IList<string> Descriptions
        {
            get
            {
                var ret = new List<string>();
                ret.Add(Exception.Message);
                // For SQL errors, generation errors and aborts, the message alone is enough. For
                // any other exception the full ToString output, including its stack trace, is
                // added as well.
                if( !(Exception is System.Data.SqlClient.SqlException || Exception is GenerationException || Exception is System.Data.OperationAbortedException) )
                {
                    ret.Add(Exception.ToString());
                }
                // The invariant N0 format groups digits with commas and drops decimals, so 1234567
                // rows is reported as "Inserted 1,234,567 rows".
                ret.Add(string.Format("Inserted {0} rows", m_RowsInserted.ToString("N0", System.Globalization.CultureInfo.InvariantCulture)));
                ret.Add(string.Format("Generation started at {0} {1}, taken: {2}", m_StartTime.ToLongDateString(), m_StartTime.ToLongTimeString(), m_TimeTaken.ToDescription()));

                return ret;
            }
        }

        #endregion
    }

    /// <summary>
    /// Reports the information about the Successful success of table
    /// generation
    /// </summary>
    public class TableGenerationSuccessfulResult : TableGenerationResult
    {
        private readonly IList<InvalidCellValue> m_IgnoredRows;
        private readonly TimeSpan m_TimeTaken;
        private DateTime m_StartTime;
        private readonly IEnumerable<string> m_CheckConstraintMessages;

        /// <summary>
        /// ExpectedRowsInserted may be null when no target count was set. Messages and
        /// checkConstraintMessages must be non-null because Descriptions reads Length and calls
        /// AddRange on them.
        /// </summary>
        public TableGenerationSuccessfulResult
            (SDGTable sdgTable, string[] messages, long? expectedRowsInserted, long actualRowsInserted, IList<InvalidCellValue> ignoredRows, CompletionReason completionReason, DateTime start, TimeSpan timeTaken, IEnumerable<string> checkConstraintMessages)
            : base(sdgTable)
        {
            Messages = messages;
            ExpectedRowsInserted = expectedRowsInserted;
            ActualRowsInserted = actualRowsInserted;
            m_IgnoredRows = ignoredRows;
            CompletionReason = completionReason;
            m_StartTime = start;
            m_TimeTaken = timeTaken;
            m_CheckConstraintMessages = checkConstraintMessages;

            GenerationResultLevel = GenerationResultLevel.Information;
        }

        public string[] Messages { get; private set; }

        public long? ExpectedRowsInserted { get; private set; }

        public long ActualRowsInserted { get; private set; }
        #region implemented abstract members of GenerationResult

        public override GenerationResultType GenerationResultType
        {
            get { return GenerationResultType.TableGenerationSuccessfulResult; }
        }

        public IEnumerable<InvalidCellValue> IgnoredRows
        {
            get { return m_IgnoredRows;  }
        }

        public CompletionReason CompletionReason { get; private set; }

        public override IList<string> Descriptions
        {
            get
            {
                List<string> ret = new List<string>();
                // A table that stopped by meeting its population details gets no termination line.
                // Every other event gets one line describing why it stopped early.
                if( CompletionReason.TerminationEvent != TerminationEvent.SatisfiedPopulationDetails )
                {
                    switch( CompletionReason.TerminationEvent )
                    {
                        case TerminationEvent.MappedDataEmpty:    
                            ret.Add(GenerationReportMessages.TGSRTerminationEventMappedDataEmpty);
                            break;
                        case TerminationEvent.NoMoreValidForeignKeys: 
                            var text = new System.Text.StringBuilder();
                            // A null expected count also takes the first message, because a null
                            // long? compared with 0 is not equal.
                            text.AppendFormat(ExpectedRowsInserted != 0 ? GenerationReportMessages.TGSRTerminationEventNoMoreValidForeignKeysNoMore : GenerationReportMessages.TGSRTerminationEventNoMoreValidForeignKeysNone);
                            // Builds the column list in the form "column A" or "columns A, B, C",
                            // using the names recorded in CompletionReason.Columns.
                            text.Append(CompletionReason.Columns.Count == 1 ? " column " : " columns ");
                            for( int i = 0; i < CompletionReason.Columns.Count; i++ )
                            {
                                if( i > 0 )
                                {
                                    text.Append(", ");
                                }
                                text.Append(CompletionReason.Columns[i]);
                            }
                            ret.Add(text.ToString());
                            break;
                        case TerminationEvent.GeneratorHasNoMoreValues:   
                            // Only the first recorded column is named, so this event needs at
                            // least one entry in Columns.
                            ret.Add(string.Format(GenerationReportMessages.TGSRTerminationEventGeneratorHasNoMoreValues, CompletionReason.Columns[0]));
                            break;
                    }
                }

                // When no target was set, or the target was met, one line reports the count.
                // Otherwise expected and actual are shown, followed by a reason: invalid data if
                // any rows were ignored, duplicates if none were.
                if( ExpectedRowsInserted == null || ExpectedRowsInserted == ActualRowsInserted )
                {
                    ret.Add(string.Format(GenerationReportMessages.TGSRRowsInserted, ActualRowsInserted.ToString("N0", System.Globalization.CultureInfo.InvariantCulture)));    
                }
                else
                {
                    ret.Add(string.Format(GenerationReportMessages.TGSRExpectedRowsInserted, ExpectedRowsInserted.Value.ToString("N0", System.Globalization.CultureInfo.InvariantCulture)));
                    ret.Add(string.Format(GenerationReportMessages.TGSRActualRowsInserted, ActualRowsInserted.ToString("N0", System.Globalization.CultureInfo.InvariantCulture)));
                    ret.Add(m_IgnoredRows != null && m_IgnoredRows.Count > 0 ? string.Format(GenerationReportMessages.TGSRRowsSkipedInvalidData) : string.Format(GenerationReportMessages.TGSRRowsSkippedDuplicates));
                }

                if( Messages.Length > 0 )
                {
                    ret.Add(GenerationReportMessages.TGSRMessages);
                    // Each message is indented by two spaces so it reads as part of the list under
                    // the heading.
                    ret.AddRange(Messages.Select(message => string.Format("  {0}", message)));
                }

                if( m_IgnoredRows != null )
                {
                    if( m_IgnoredRows.Count > 0 )
                    {
                        ret.Add(GenerationReportMessages.TGSRInvalidRows);
                    }
                    // Rows whose reason text comes out empty are dropped, so the number of lines
                    // shown can be lower than m_IgnoredRows.Count.
                    ret.AddRange(m_IgnoredRows.Select(
                        invalidCellValue => invalidCellValue.CellReasonToErrorText(false)).
                                                      Where(
                                                      errorText => !string.IsNullOrEmpty(errorText)));
                    // The note is added whenever five or more rows were ignored, based only on the
                    // list's size.
                    if( m_IgnoredRows.Count >= 5 )
                    {
                        ret.Add(string.Format(GenerationReportMessages.TGSROnly5Shown));
                    }

                }

                ret.AddRange(m_CheckConstraintMessages);
                ret.Add(string.Format("Generation started at {0} {1}, taken: {2}", m_StartTime.ToLongDateString(), m_StartTime.ToLongTimeString(), m_TimeTaken.ToDescription()));

                return ret;
            }
        }
        #endregion
    }

    /// <summary>
    /// Reports the information about the failure of table
    /// generation due to user aborting the generation
    /// </summary>
    public class TableGenerationAborted : TableGenerationResult
    {
        /// <summary>
        /// Error selects the error wording instead of the canceled wording, while the level stays
        /// Information in both cases.
        /// </summary>
        public TableGenerationAborted(SDGTable sdgTable, bool error)
            : base(sdgTable)
        {
            Error = error;
            GenerationResultLevel = GenerationResultLevel.Information;
        }

        public bool Error { private set; get; }

        #region Overrides of TableGenerationResult

        public override GenerationResultType GenerationResultType
        {
            get { return GenerationResultType.TableGenerationSuccessfulResult; }
        }

        public override IList<string> Descriptions
        {
            get { return new List<string> { Error ? GenerationReportMessages.TableGenerationAbortedError : GenerationReportMessages.TableGenerationAbortedCanceled }; }
        }

        #endregion
    }
    #endregion


    #region SDG generation

    /// <summary>
    /// Reports the information about the failure of SDG generation
    /// </summary>
    public class GenerationFailed : GenerationResult
    {
        /// <summary>
        /// The action supplies both the report title and the action name and message shown in
        /// Descriptions.
        /// </summary>
        public GenerationFailed(Exception exception, Action action)
        {
            Exception = exception;
            Action = action;
        }

        public Exception Exception { get; private set; }

        /// <summary>
        /// The action that failed
        /// </summary>
        public Action Action { get; private set; }
        #region implemented abstract members of GenerationResult

        public override GenerationResultType GenerationResultType
        {
            get { return GenerationResultType.GenerationFailed; }
        }

        public override string TitleMessage
        {
            get { return Action.Title; }
        }

        public override IList<string> Descriptions
        {
            get
            {
                var ret = new List<string>();
                ret.Add(GenerationReportMessages.GenerationFailedGenerationStopped);
                ret.Add(string.Format(GenerationReportMessages.GenerationFailedAction, Action.Title, Action.Message));
                ret.Add(string.Format(GenerationReportMessages.GenerationFailedException, Exception.Message));

                // Logging happens inside the getter, so every read of Descriptions, including one
                // made through ToString, logs the exception again.
                Log.Error(Exception);

                return ret;
            }
        }

        #endregion
    }

    /// <summary>
    /// Reports the information about the failure of SDG generation
    /// </summary>
    public class ErrorConnecting : GenerationResult
    {
        /// <summary>
        /// A connection failure is reported under the same GenerationFailed result type as a failed
        /// action, but with a fixed title.
        /// </summary>
        public ErrorConnecting(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
        #region implemented abstract members of GenerationResult

        public override GenerationResultType GenerationResultType
        {
            get { return GenerationResultType.GenerationFailed; }
        }

        public override string TitleMessage
        {
            get { return GenerationReportMessages.ErrorConnectingTitle; }
        }

        public override IList<string> Descriptions
        {
            get
            {
                var ret = new List<string>();
                ret.Add(GenerationReportMessages.ErrorConnectingGenerationStopped);
                ret.Add(string.Format(GenerationReportMessages.ErrorConnectingException, Exception.Message));
                // As with GenerationFailed, each read of Descriptions writes the exception to the
                // log again.
                Log.Error(Exception);
                return ret;
            }
        }

        #endregion
    }

    #endregion
}
