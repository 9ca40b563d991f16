using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SQLPrompt.CommonUI.QueryWindows;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Metadata.Script;

namespace Backend.Tests
{
    /// <summary>
    /// The refactorings, as 050's Refactor entry points take them from the refactor engine,
    /// on a query window's script. InsertIntoUpdateCommand and Refactor.InsertIntoUpdate take the editor
    /// window interface, whose IFocusableWindow names WPF's Window (no class of it loads under Mono), so the
    /// refactoring is run here as the runner runs it: its rewrites over the editor's script.
    /// </summary>
    public class PromptUiRefactoringTests
    {
        // The editor holds its lines with CRLF ends (as StringScriptProvider does).
        const string Script = "SELECT 1\r\nINSERT INTO dbo.Orders (id, total) VALUES (1, 2.5)\r\nSELECT 2";

        static IRefactoring InsertIntoUpdate(int caretIndex) => RefactorEngine.GetInsertIntoUpdateRefactoring(caretIndex).Single().Refactoring;

        [Fact]
        public void TheInsertAtTheCaretBecomesAnUpdateOfItsColumnsToItsValues()
        {
            var rewrite = Assert.Single(InsertIntoUpdate(Script.IndexOf("Orders")).GetRewrites(new StringScriptProvider(Script), CancellationToken.None, out var errors));
            Assert.Empty(errors);
            var result = Script.Remove(rewrite.Start, rewrite.Length).Insert(rewrite.Start, rewrite.Replacement);
            Assert.Equal("SELECT 1\r\nUPDATE dbo.Orders SET id = 1, total = 2.5\r\nSELECT 2", result);
        }

        [Fact]
        public void ApplyingTheRewriteToTheScriptTellsItsSubscribers()
        {
            var script = new StringScriptProvider(Script);
            var rewrite = Assert.Single(InsertIntoUpdate(Script.IndexOf("Orders")).GetRewrites(script, CancellationToken.None, out _));
            var changes = new List<ScriptChangeEventArgs>();
            script.ScriptChanged += (sender, e) => changes.Add(e);

            script.ReplaceText(script.PositionFromIndex(rewrite.Start), script.PositionFromIndex(rewrite.Start + rewrite.Length), rewrite.Replacement);

            var change = Assert.Single(changes);
            Assert.Equal(rewrite.Replacement, change.InsertedText);
            Assert.Equal((rewrite.Start, rewrite.Start + rewrite.Length, rewrite.Start + rewrite.Replacement.Length), (change.StartIndex, change.OldEndIndex, change.NewEndIndex));
            Assert.Equal("SELECT 1\r\nUPDATE dbo.Orders SET id = 1, total = 2.5\r\nSELECT 2", script.ToString());
        }

        [Fact]
        public void ACaretOffAnInsertOrAnInsertOfSeveralRowsIsMarkedAndLeftAsItIs()
        {
            Assert.Empty(InsertIntoUpdate(3).GetRewrites(new StringScriptProvider(Script), CancellationToken.None, out var errors));
            Assert.Equal("The cursor is not on an INSERT statement.", Assert.Single(errors).Message);

            const string rows = "INSERT INTO t (a) VALUES (1), (2)";
            Assert.Empty(InsertIntoUpdate(5).GetRewrites(new StringScriptProvider(rows), CancellationToken.None, out errors));
            Assert.StartsWith("Only an INSERT with a column list and one row", Assert.Single(errors).Message);
        }

        // Script as ALTER: ScriptAsAlterCommand hands the IAlterCandidate at the caret to QueryWindowForAlterCandidates
        // (the command itself takes the editor window: see above). The procedure is the cache's own candidate, in a
        // database not on the connected server (as a linked server's), so its ALTER comes from its cached CREATE.
        const string Create = "CREATE PROCEDURE dbo.GetOrders AS\r\nCREATE TABLE #t (id int)\r\nSELECT id FROM #t";

        sealed class Database : DatabaseCandidate
        {
            public Database() : base("Sales", "Latin1_General_CI_AS", null, null, null) { }
            public override bool IsDatabaseOnServer => false;
            public override string GetScript(int objectId) => objectId == 7 ? Create : null;
        }

        sealed class Windows : IQueryWindowFactory
        {
            public readonly List<(string Script, string Title, ConnectionProperties Connection)> Opened = new List<(string, string, ConnectionProperties)>();
            public void OpenNewQueryWindow(string initialScript, string title, ConnectionProperties connectionProperties) => Opened.Add((initialScript, title, connectionProperties));
        }

        [Fact]
        public void ScriptAsAlterOpensTheObjectsCreateScriptAsAnAlterInAWindowNamedForIt()
        {
            var windows = new Windows();
            new QueryWindowForAlterCandidates(windows, new[] { new StoredProcedureCandidate(7, "GetOrders", new SchemaCandidate("dbo", new Database()), false) }).Show();
            var opened = Assert.Single(windows.Opened);
            // Only the first CREATE becomes ALTER; the script ends with GO.
            Assert.Equal("ALTER PROCEDURE dbo.GetOrders AS\r\nCREATE TABLE #t (id int)\r\nSELECT id FROM #t\r\nGO\r\n" + Environment.NewLine, opened.Script);
            Assert.Equal("dbo.GetOrders", opened.Title);
            // A linked server's object: the window is opened unconnected.
            Assert.Equal(ConnectionProperties.Empty, opened.Connection);
        }

        [Fact]
        public void ADatabaseTriggersDropScriptNamesTheDatabaseScope()
        {
            // A trigger that the cache reads with no table owner is a database (DDL) trigger.
            Assert.Equal("DROP TRIGGER [AuditDdl] ON DATABASE", new DdlTriggerCandidate(3, "AuditDdl", new Database()).GetDropScript());
        }
    }
}
