using System;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Engine.Script;
using ZalriLio.SqlPrompt.Engine.NewEngine;
using Xunit;
using CaretPosition = ZalriLio.SqlPrompt.Engine.CaretPosition;
using DefaultCompletionFragment = ZalriLio.SqlPrompt.Engine.DefaultCompletionFragment;
using DefaultCompletionFragments = ZalriLio.SqlPrompt.Engine.DefaultCompletionFragments;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// The cache's candidates in a schema's multi-type collection, looked up by type and by
    /// typed text (substring or camel-case initials), as the suggestion list filters them.
    /// </summary>
    public class PromptEngineTests
    {
        private static CandidateCollectionMultiType SchemaObjects(bool caseSensitive)
        {
            var objects = new CandidateCollectionMultiType(caseSensitive);
            objects.AddRange(new ICandidate[]
            {
                new RuleCandidate(1, "CheckPositive", null),
                new RuleCandidate(2, "CheckOrderDate", null),
                new SequenceCandidate(3, "OrderNumbers", null),
            });
            return objects;
        }

        [Fact]
        public void CandidatesAreFilteredByTypeAndByTypedTextOrInitials()
        {
            var objects = SchemaObjects(false);

            Assert.Equal(new[] { "CheckOrderDate" }, objects.Filter("date", SqlPromptObjectType.Rule).Select(c => c.Name).ToArray());
            Assert.Equal(new[] { "CheckPositive" }, objects.Filter("CP", SqlPromptObjectType.Rule).Select(c => c.Name).ToArray());
            Assert.Equal(new[] { "OrderNumbers" }, objects.Get<ICandidate>(SqlPromptObjectType.Sequence).Select(c => c.Name).ToArray());
            Assert.Equal("CheckPositive", objects.Find("checkpositive", SqlPromptObjectType.Rule).Name);
        }

        [Fact]
        public void AWrongTypeOrCaseFindsNothing()
        {
            var objects = SchemaObjects(true);

            Assert.Null(objects.Find("OrderNumbers", SqlPromptObjectType.Rule));
            Assert.Null(objects.Find("checkpositive", SqlPromptObjectType.Rule));
            Assert.Empty(objects.Filter("", SqlPromptObjectType.Table));
        }

        /// <summary>
        /// Answers an interface's calls by member name; a returned exception is thrown.
        /// </summary>
        private sealed class Answers<T> : RealProxy
        {
            private readonly Func<string, object[], object> m_Answer;

            private Answers(Func<string, object[], object> answer) : base(typeof(T)) => m_Answer = answer;

            public static T Make(Func<string, object[], object> answer) => (T)new Answers<T>(answer).GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var answer = m_Answer(call.MethodName, call.Args);
                return answer is Exception e ? new ReturnMessage(e, call) : new ReturnMessage(answer, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void AColumnListTheLayoutCannotFormatIsInsertedAsItIs()
        {
            var orders = Answers<ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces.ITableDataType>.Make((member, args) => null);
            var columns = new ColumnGroupCandidate(new IColumnCandidate[] { new ColumnCandidate("Id", orders, null, 0, false, false, false, null), new ColumnCandidate("Note", orders, null, 1, false, false, false, null) });
            var node = Answers<IBasicTreeNode>.Make((member, args) => member == "get_Start" ? (object)7 : null);
            var context = Answers<ICompletionContext>.Make((member, args) => member == "get_Node" ? node : member.EndsWith("Index") ? (object)9 : null);
            var completer = Answers<ICandidateCompleter>.Make((member, args) =>
                member == "IsQualified" ? false
                : member == "CompleteQualifiedColumn" ? ((IColumnCandidate)args[1]).Name
                : (object)new InvalidOperationException("layout failed"));

            Assert.Equal("Id, Note", columns.GetCompletionFragment(completer, context).Fragment);
        }

        /// <summary>
        /// The script side: the text before the caret (the prefix being completed), offsets
        /// and positions across CRLF lines, a range of the script, and a completion recorded as a
        /// batch of fragments.
        /// </summary>
        [Fact]
        public void TheScriptIsReadAtTheCaretAndACompletionIsRecorded()
        {
            var script = new StringScriptProvider("SELECT o.Id\r\nFROM dbo.Orders o\r\nWHERE o.No");
            var caret = new CaretPosition(2, 10);

            Assert.Equal("WHERE o.No", script.GetLineTextToPosition(caret));
            Assert.Equal(13 + 19 + 10, script.IndexFromPosition(caret));
            Assert.Equal(new CaretPosition(1, 1), script.PositionFromIndex(14));
            Assert.Equal("dbo.Orders", script.GetText(new CaretPosition(1, 5), new CaretPosition(1, 15)));
            Assert.Equal(caret, script.EndPosition);
            Assert.Equal(script.ToString(), script.GetReader().ReadToEnd());

            var change = new DefaultCompletionFragments();
            change.Add(new DefaultCompletionFragment("Note", new CaretPosition(2, 8), caret, new CaretPosition(2, 12)));
            script.ApplyChanges(change);
            Assert.Equal("Note", script.LastChanges[0].ScriptFragment);
            Assert.Throws<ArgumentOutOfRangeException>(() => script.IndexFromPosition(CaretPosition.Empty));
        }

        /// <summary>
        /// The test editor's text box counts the line breaks of earlier lines, and the text before
        /// the caret starts at its own line.
        /// </summary>
        [Fact]
        public void TheTextBoxScriptIsReadAtTheCaretAcrossLines()
        {
            using (var box = new ScriptProviderTextBox())
            {
                box.Editor.Text = "SELECT o.Id\nFROM dbo.Orders o\nWHERE o.No";

                Assert.Equal(12 + 18 + 10, box.IndexFromPosition(new CaretPosition(2, 10)));
                Assert.Equal(new CaretPosition(1, 1), box.PositionFromIndex(13));
                Assert.Equal("WHERE o.No", box.GetLineTextToPosition(40));
            }
        }

        [Fact]
        public void AListStillBeingReadFindsItemsNotYetLoaded()
        {
            var list = new ZalriLio.SqlPrompt.Engine.LazyList<string>(new[] { "Orders", "OrderLines", "Customers" }.Select(n => n));

            Assert.True(((System.Collections.Generic.ICollection<string>)list).Contains("OrderLines"));
            Assert.Equal(2, list.IndexOf("Customers"));
            Assert.Equal(-1, list.IndexOf("Products"));
        }
    }
}
