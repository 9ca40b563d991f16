using System;
using System.Collections.Generic;
using Xunit;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Helpers;
using ZalriLio.LogRescue.Engine.LogEntries;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;
using ZalriLio.LogRescue.Search;

namespace Backend.Tests
{
    /// <summary>
    /// LogRecovery's engine over log entries built here (no SQL Server, and the log record reader
    /// is in no file): the filtered and sorted results and the search.
    /// </summary>
    public class LogRecoveryEngineTests
    {
        private static LogEngine NewEngine()
        {
            LogEngine engine = new LogEngine(new ConnectionProperties("(local)", "shop"));
            engine.TableNameDictionary[101] = "dbo.Orders";
            engine.TableNameDictionary[202] = "dbo.Customers";
            engine.UserNameDictionary[(short)5] = "zoe";
            engine.UserNameDictionary[(short)7] = "adam";
            return engine;
        }

        private static LogEntryExtract Entry(uint block, LogEntryExtract.SimpleOperation operation, int table, short user, out LogEntrySummary summary, params object[] nameOldNew)
        {
            var details = new LogTransaction.TransactionDetails(new TransactionID(0, block), new DateTime(2026, 1, 1).AddMinutes(block), user);
            var lex = new LogEntryExtract(new LogSequenceNumber(1, block, 1), (LogEntry.LogOperation)0, details, table, 1, 0, 0);
            lex.OperationValue = operation;
            var fields = new List<LogEntrySummary.Field>();
            for (int i = 0; i < nameOldNew.Length; i += 3)
            {
                var field = new LogEntrySummary.Field((string)nameOldNew[i], nameOldNew[i + 1], nameOldNew[i + 2], false);
                field.BaseDataTypeValue = SqlDataTypeExtract.BaseSqlDataTypes.VarChar;
                fields.Add(field);
            }
            summary = new LogEntrySummary(fields.ToArray());
            return lex;
        }

        private static LogEngine EngineWithEntries()
        {
            LogEngine engine = NewEngine();
            LogEntrySummary s1, s2, s3;
            LogEntryExtract e1 = Entry(10, LogEntryExtract.SimpleOperation.InsertRow, 101, 5, out s1, "item", null, "teapot");
            LogEntryExtract e2 = Entry(20, LogEntryExtract.SimpleOperation.DeleteRow, 202, 7, out s2, "name", "Ann Smith", null);
            LogEntryExtract e3 = Entry(30, LogEntryExtract.SimpleOperation.UpdateRow, 101, 7, out s3, "item", "teapot", "kettle");
            engine.AddLogEntries(new[] { e1, e2 }, new[] { s1, s2 });
            engine.AddLogEntries(new[] { e3 }, new[] { s3 });
            engine.InitPostProcessLogEntryExtracts();
            return engine;
        }

        /// <summary>
        /// The results hold the entries the filter allows, sorted by the criteria given
        /// (user name through the engine's names, then log position).
        /// </summary>
        [Fact]
        public void FilteredResultsKeepTheAllowedTablesAndSortByUserName()
        {
            LogEngine engine = EngineWithEntries();

            Assert.Equal(3, engine.GetFilteredLogEntryExtracts().Count);

            engine.GetFilter().Tables.Add(new TableConstraint(101));
            FilteredLogEntryExtracts results = engine.GetFilteredLogEntryExtracts();
            results.SortCriteria.Add(new SortCriterion(FilteredLogEntryExtracts.SortBy.UserName, false));
            results.Sort();

            Assert.Equal(2, results.Count);
            Assert.Equal("adam", engine.UserIDToName(results[0].UserID));
            Assert.Equal(LogEntryExtract.SimpleOperation.UpdateRow, results[0].Operation);
            Assert.Equal("zoe", engine.UserIDToName(results[1].UserID));
        }

        /// <summary>
        /// The finder marks and reports the entries whose table name or changed values
        /// match the text, whatever its case.
        /// </summary>
        [Fact]
        public void FinderReportsEntriesWhoseValuesMatch()
        {
            LogEngine engine = EngineWithEntries();
            var found = new List<LogEntryExtract>();
            var finder = new Finder();
            finder.MatchFound += (sender, e) => found.Add(e.Extract);

            finder.Find(engine, new FilteredLogEntryExtractList(engine.GetFilteredLogEntryExtracts()), new StringSearchQuery("TEAPOT"));

            Assert.Equal(2, finder.MatchesFound);
            Assert.All(found, lex => Assert.Equal(101, lex.TableID));
            Assert.All(found, lex => Assert.True(lex.UserFindSelected));
        }

        /// <summary>
        /// Row history: once processed, the entries of one row (by row ID) are linked in
        /// log order, whichever source they came from, and other rows' entries are left out.
        /// </summary>
        [Fact]
        public void RowHistoryListsTheEntriesOfOneRowOldestFirst()
        {
            LogEngine engine = NewEngine();
            LogEntrySummary s1, s2, s3;
            LogEntryExtract insert = Entry(10, LogEntryExtract.SimpleOperation.InsertRow, 101, 5, out s1, "item", null, "teapot");
            LogEntryExtract other = Entry(20, LogEntryExtract.SimpleOperation.InsertRow, 101, 5, out s2, "item", null, "cup");
            LogEntryExtract update = Entry(30, LogEntryExtract.SimpleOperation.UpdateRow, 101, 7, out s3, "item", "teapot", "kettle");
            insert.SetRowId(new RowId(80u, (ushort)1, (short)3));
            other.SetRowId(new RowId(80u, (ushort)1, (short)4));
            update.SetRowId(new RowId(80u, (ushort)1, (short)3));
            engine.AddLogEntries(new[] { update }, new[] { s3 });
            engine.AddLogEntries(new[] { insert, other }, new[] { s1, s2 });
            engine.InitPostProcessLogEntryExtracts();

            HistoryRow[] history = engine.GetRowHistory(update);

            Assert.Equal(2, history.Length);
            Assert.Same(insert, history[0].LogEntryExtract);
            Assert.Same(update, history[1].LogEntryExtract);
            Assert.Same(s3, history[1].LogEntrySummary);
            Assert.Same(history, engine.GetRowHistory(insert));
        }
    }
}
