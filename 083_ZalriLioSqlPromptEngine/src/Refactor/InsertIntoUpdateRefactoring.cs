using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Script;

namespace ZalriLio.SqlPrompt.Engine.Refactor
{
    public static partial class RefactorEngine
    {
        /// <summary>
        /// The INSERT statement at the caret rewritten as an UPDATE of its table (050's InsertIntoUpdateCommand).
        /// </summary>
        public static IEnumerable<RefactoringSource> GetInsertIntoUpdateRefactoring(int caretIndex)
        {
            yield return new RefactoringSource(new InsertIntoUpdateRefactoring(caretIndex));
        }
    }

    /// <summary>
    /// INSERT INTO t (a, b) VALUES (1, 2) becomes UPDATE t SET a = 1, b = 2: each listed column set to its
    /// value. Written from the callers ("Refactor INSERT into UPDATE" at the caret): only an INSERT with a
    /// column list and one row of VALUES has an UPDATE to become.
    /// </summary>
    internal sealed class InsertIntoUpdateRefactoring : IRefactoring
    {
        private readonly int m_CaretIndex;

        public InsertIntoUpdateRefactoring(int caretIndex)
        {
            m_CaretIndex = caretIndex;
        }

        public string Name => "Refactor INSERT into UPDATE";

        public IList<IRewrite> GetRewrites(IScriptProvider script, CancellationToken cancellationToken, out IList<IErrorMarker> errors)
        {
            var analysis = new ScriptAnalysis(script);
            errors = analysis.Errors;
            if (errors.Count > 0)
                return new List<IRewrite>();

            var insert = analysis.Statements
                .Where(statement => statement.TreeStart <= m_CaretIndex && m_CaretIndex <= statement.TreeEnd)
                .Select(statement => statement.getFirstChild() as Insert).FirstOrDefault(found => found != null);
            var columns = Children(insert).FirstOrDefault(child => child.Type == StructureParserTokenTypes.ColumnList);
            var rows = Children(Children(insert).FirstOrDefault(child => child.Type == StructureParserTokenTypes.InsertValues)).ToList();
            var values = Children(rows.FirstOrDefault()).ToList();
            if (insert == null || columns == null || rows.Count != 1 || values.Count != Children(columns).Count())
            {
                var at = new Selection(m_CaretIndex, m_CaretIndex, script);
                errors = new List<IErrorMarker> { new ErrorMarker(at, insert == null
                    ? "The cursor is not on an INSERT statement."
                    : "Only an INSERT with a column list and one row of VALUES can become an UPDATE.") };
                return new List<IRewrite>();
            }

            var table = Source(analysis.Text, Children(Children(insert).First(child => child.Type == StructureParserTokenTypes.InsertInto)).First());
            var sets = Children(columns).Zip(values, (column, value) => Source(analysis.Text, column) + " = " + Source(analysis.Text, value));
            return new List<IRewrite> { new Rewrite(insert.TreeStart, insert.TreeEnd - insert.TreeStart, "UPDATE " + table + " SET " + string.Join(", ", sets)) };
        }

        private static IEnumerable<Element> Children(Element element)
        {
            for (var child = (Element)element?.getFirstChild(); child != null; child = (Element)child.getNextSibling())
                yield return child;
        }

        private static string Source(string script, Element element) => script.Substring(element.TreeStart, element.TreeEnd - element.TreeStart);
    }
}
