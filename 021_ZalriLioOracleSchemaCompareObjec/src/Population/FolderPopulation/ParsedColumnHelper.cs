/*
 * Builds table columns and not-null check constraints for folder population. ParseColumnsFromType
 * looks up the table's object type and cuts its text from the first opening parenthesis. It then
 * drops bare bracket, semicolon and blank lines, and parses each remaining line as one column with
 * a name and a type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    internal static class ParsedColumnHelper
    {
        /// <summary>
        /// The name is a fresh GUID flagged as system-named, and the expression quotes the column
        /// as given, so NAME gives "NAME" IS NOT NULL.
        /// </summary>
        public static CheckConstraint GetNotNullConstraint(Table table, string colName)
        {
            return new CheckConstraint(table, Guid.NewGuid().ToString())
                       {
                           Expression = string.Format("\"{0}\" IS NOT NULL", colName),
                           Enabled = true,
                           SystemName = true,
                           Deferrable = false,
                           Deferred = false,
                           Validated = true,
                           Rely = false,
                           Columns = {colName}
                       };
        }
        
        /// <summary>
        /// Runs lazily on enumeration. An unknown type yields no columns, and IDs start at 1 and
        /// advance only on lines that parse, so skipped lines leave no gaps.
        /// </summary>
        public static IEnumerable<IColumn> ParseColumnsFromType(SchemaCompareDatabase database, Table table)
        {
            var columnID = 1;
            IType type;
            if(database.Types.TryGetValue(table.ObjectTableTypeSchema, table.ObjectTableTypeName, out type))
            {
                var columnsBody = GetColumnsBody(FindOpenBracketCharacterIdx(type.Text), type.Text);
                using (var reader = new StringReader(columnsBody))
                {
                    var part = reader.ReadLine();
                    while(part != null)
                    {
                        IColumn parsedColumn;
                        if(TryParseColumn(part, table, columnID, out parsedColumn))
                        {
                            columnID++;
                            yield return parsedColumn;
                        }
                        part = reader.ReadLine();
                    }
                }
            }
        }

        private static int FindOpenBracketCharacterIdx(string text)
        {
            var match = Regex.Match(text.ToUpper(), @"\(");

            // With no parenthesis, the whole text is kept as the column body.
            if (!match.Success)
                return 0;
            return match.Index;
        }

        private static string GetColumnsBody(int startIdx, string text)
        {
            text = text.Substring(startIdx, text.Length - startIdx);
            
            return DeleteLines(text);
        }

        private static string DeleteLines(string s)
        {
            // Only exact matches are dropped, so an indented ")" stays here and is rejected later
            // in TryParseColumn for having one part.
            var linesWithoutAnyUsefullText = new[] { "(", "", ";", ")" };
            // Splitting on each newline character separately turns every CR LF pair into an extra
            // empty line, which this filter then removes.
            var linesToRemove =
                s.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None).Where(
                    x => !linesWithoutAnyUsefullText.Contains(x)).ToArray();

            var result = string.Join(Environment.NewLine, linesToRemove);

            return result;
        }

        private static bool TryParseColumn(string columnText, Table table, int columnID, out IColumn column)
        {
            column = null;
            // Empty parts from leading or repeated spaces are dropped, so an indented line still
            // yields the name and type in order.
            var parts = columnText.Trim().TrimEnd(new[] {','}).Split(new[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
            // A line such as "  id NUMBER," becomes "id NUMBER" and splits into two parts; lines
            // with fewer parts add no column.
            if (parts.Length < 2)
                return false;
            var colName = parts[0].ToUpper();
            var colType = OracleTypeParser.GetOracleType(parts[1].ToUpper());
            // An unrecognised type rejects the line, so it uses up no column ID.
            if (colType == OracleType.Other)
                return false;
            var builder = new DatatypeBuilder(colType);
            // Every parsed column is marked nullable.
            column = new Column(table, colName, columnID, true)
                         {
                             Datatype = builder.GetDatatype(),
                             Nullable = true
                         };
            return true;
        }
    }
}
