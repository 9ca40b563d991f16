/*
 * Writes the values of one or more single-column grid selections as a SQL IN list.
 * HasValidSelection checks the input first; ScriptResults then writes IN, the parenthesised body
 * from CreateClauseBody, and a line break to the stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.SqlPrompt.Engine.Cache.Scripting;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public class CopyAsInClause
    {
        public bool HasValidSelection(IList<ResultsGridSelection> selections)
        {
            var allHaveRows = selections.All(x => x.RowCount > 0);
            var allSingleColumn = selections.All(x => x.ColumnCount == 1);
            // An empty list fails here, because it has zero distinct column numbers, not one.
            var allSameColumn = selections.Select(x => x.FirstColumnNumber).Distinct().Count() == 1;
            return allHaveRows & allSingleColumn & allSameColumn;
        }

        public void ScriptResults(IList<ResultsGridSelection> selections, Stream stream)
        {
            // Disposing the writer also closes the caller's stream.
            using (var writer = new StreamWriter(stream))
            {
                writer.Write("IN");
                writer.WriteLine();
                CreateClauseBody(selections, writer);
                writer.WriteLine();
            }
        }

        private static void CreateClauseBody(IList<ResultsGridSelection> selections, StreamWriter writer)
        {
            writer.Write("(");
            writer.WriteLine();
            // first spans all selections, so a comma and line break go before every value except
            // the very first one written.
            var first = true;
            foreach (var selection in selections)
            {
                // Duplicates are dropped only within one selection, because the set is rebuilt for
                // each selection: values 1, 1, 2 give 1 and 2, but the same value in two
                // selections is written twice.
                var capture = new HashSet<string>();
                foreach (var cell in selection.Cells)
                {
                    var objectScript = SqlScriptsHelper.ConvertValueToSql(cell.CellData, cell.Column.SupportsUnicodeStrings);
                    if (!capture.Contains(objectScript))
                    {
                        if (!first)
                        {
                            writer.Write(",");
                            writer.WriteLine();
                        }

                        first = false;
                        capture.Add(objectScript);
                        writer.Write(objectScript);
                    }
                }
            }

            writer.WriteLine();
            writer.Write(")");
        }
    }
}
