using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList.ToolTips;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.Api;

namespace Backend.Tests
{
    /// <summary>
    /// The completion list's tip panel, the one piece of the candidate
    /// list that builds. The list itself (CandidateList, CandidateListBox) can't compile: its
    /// engine (083's PromptEngineEmulator) and its box's lexer version are in no file.
    /// Also the results grid's "Script as INSERT" and the tabs' "Close All Unmodified".
    /// </summary>
    public class PromptUiTipResultsGridAndTabsTests
    {
        [Fact]
        public void ATipShowsItsHelpAndEmptyHelpBecomesAWholeEmptyDocument()
        {
            using (var tip = new ToolTipContents())
            {
                tip.Html = "<html><head><title>Column Picker</title></head><body width=\"300\" height=\"80\">" +
                           "<p>Press <b>Space</b> to tick a column.</p></body></html>";
                var text = (RichTextBox)typeof(ToolTipContents).GetField("_richTextBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tip);
                Assert.Contains("Press Space to tick a column.", text.Text);
                Assert.Equal(new Size(300, 80), tip.GetPreferredSize(Size.Empty));

                // Empty help is replaced by a whole empty document, which converts to a 0 x 0 tip
                // (bare "" would fail to convert and leave the old help showing).
                tip.Html = "";
                Assert.StartsWith("<html>", tip.Html);
                Assert.Equal(Size.Empty, tip.GetPreferredSize(Size.Empty));
                Assert.DoesNotContain("Press", text.Text);
            }
        }
    

        // A results grid holding, unless a test sets others, two rows of a varchar and an int column.
        sealed class Grid : IResultsWindow, IQueryWindowFactory
        {
            public string Script;
            public object[][] Columns = { new object[] { "Name", "varchar", 20, 0, 0 }, new object[] { "Qty", "int", 4, 10, 0 } };
            public object[,] Values = { { "O'Brien", 3 }, { "Ann", null } };
            public ConnectionProperties GetConnectionProperties() => null;
            public void OpenNewQueryWindow(string initialScript, string title, ConnectionProperties connectionProperties) => Script = initialScript;

            public IEnumerable<ResultsGridSelection> GetSelections()
            {
                var schema = new DataTable();
                foreach (var name in new[] { "BaseColumnName", "DataTypeName" })
                    schema.Columns.Add(name, typeof(string));
                foreach (var name in new[] { "ColumnSize", "NumericPrecision", "NumericScale" })
                    schema.Columns.Add(name, typeof(int));
                foreach (var column in Columns)
                    schema.Rows.Add(column);
                yield return new ResultsGridSelection(1, 1, Columns.Length, Values.GetLength(0), Enumerable.Range(0, Columns.Length).ToArray(), schema,
                    (column, row) => new ResultsGridCell(column, row) { CellData = Values[row - 1, column.ColumnNumber - 1] });
            }
        }

        [Fact]
        public void SelectedRowsAreScriptedAsInsertsIntoATempTableInANewQueryWindow()
        {
            var grid = new Grid();
            var controller = new ScriptAsInsertController(grid, grid, grid.GetConnectionProperties, new CapabilityUsagePersister());
            Assert.True(controller.CurrentSelectionIsValid());
            controller.Execute();

            var lines = grid.Script.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(new[]
            {
                "CREATE TABLE #temptable ( [Name] varchar(20), [Qty] int )",
                "INSERT INTO #temptable ([Name], [Qty])",
                "VALUES",
                "( 'O''Brien', 3 ), ",
                "( 'Ann', NULL )",
                "",
                "DROP TABLE #temptable"
            }, lines);
        }

        [Fact]
        public void AFloatColumnIsScriptedAsDoublePrecisionFloat()
        {
            // One float column, as SqlClient describes it: byte size 8, precision 15.
            var grid = new Grid { Columns = new[] { new object[] { "Price", "float", 8, 15, 0 } }, Values = new object[,] { { 0.1 } } };
            new ScriptAsInsertController(grid, grid, grid.GetConnectionProperties, new CapabilityUsagePersister()).Execute();
            // float(8) would be a 4-byte real.
            Assert.StartsWith("CREATE TABLE #temptable ( [Price] float )", grid.Script);
        }

        [Fact]
        public void ADateIsScriptedInTheIsoFormWhateverTheUsersCalendar()
        {
            var grid = new Grid { Columns = new[] { new object[] { "Placed", "datetime", 8, 23, 3 } }, Values = new object[,] { { new DateTime(2024, 5, 6, 7, 8, 9) } } };
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            try
            {
                new ScriptAsInsertController(grid, grid, grid.GetConnectionProperties, new CapabilityUsagePersister()).Execute();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Contains("( N'2024-05-06T07:08:09' )", grid.Script);
        }

        // Answers every call of an interface through one function.
        sealed class Fake : RealProxy
        {
            readonly Func<string, object> m_Answer;
            Fake(Type type, Func<string, object> answer) : base(type) { m_Answer = answer; }
            public static T Of<T>(Func<string, object> answer) => (T)Of(typeof(T), answer);
            public static object Of(Type type, Func<string, object> answer) => new Fake(type, answer).GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(m_Answer(call.MethodName), call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void CloseAllUnmodifiedClosesOnlySavedTabsAndIsOffWhileThereAreNone()
        {
            var closed = new List<string>();
            EnvDTE.Document Tab(string name, Func<object> saved) =>
                Fake.Of<EnvDTE.Document>(call => { if (call == "Close") closed.Add(name); return call == "get_Saved" ? saved() : null; });
            var tabs = new List<EnvDTE.Document> { Tab("edited", () => false), Tab("broken", () => throw new InvalidOperationException()) };
            var documents = Fake.Of<EnvDTE.Documents>(call => tabs.ToList().GetEnumerator());
            var command = new CloseAllUnmodifiedTabsCommand("CloseAllUnmodifiedTabs", "Close All Unmodified",
                Fake.Of<IDteAddinServices>(call => Fake.Of(typeof(IDteAddinServices).GetProperty("Application").PropertyType, c => documents)));

            Assert.Equal(CommandStatus.VsCommandDisabled, command.Status);
            tabs.Add(Tab("saved", () => true));
            Assert.Equal(CommandStatus.SupportedAndEnabled, command.Status);
            command.Execute();
            Assert.Equal(new[] { "saved" }, closed);
        }
    }
}
