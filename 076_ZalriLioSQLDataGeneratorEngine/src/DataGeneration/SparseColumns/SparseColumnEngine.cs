/*
 * Handles the naming side of sparse column sets. FindSparseColumnMapping asks SQL Server which XML
 * tag it uses for each sparse column of a table. It does this by filling a scratch table variable
 * and parsing the column set XML the server returns. GenerateColumnSetXml then uses those tags to
 * build the column set value for one row from the fields that hold values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.DataConversion;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.SparseColumns
{
    class SparseColumnEngine
    {
        /// <summary>
        /// Find the column name that belongs to each sparse column
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="table">The table to process</param>
        /// <returns>The column name that belongs to each sparse column</returns>
        public static Dictionary<string, string> FindSparseColumnMapping
            (Table table, SqlConnection connection)
        {
            // Sparse column names are kept in table field order, and a column's position in this
            // list is the number stored for it below.
            List<string> sparseColumnNames =
                (from field in table.Fields.Cast<Field>().Where(field => field.Sparse)
                 select field.Name).ToList();
            var ret = new Dictionary<string, string>();
            if( sparseColumnNames.Count > 0 )
            {
                //Find an unused column name
                string columnSetColumnName = "ColumnSet";
                int suffix = 1;
                // Appends the current suffix to the name tried last, so a clash goes from
                // "ColumnSet" to "ColumnSet1", then to "ColumnSet12", and so on.
                while( sparseColumnNames.Contains(columnSetColumnName) )
                {
                    columnSetColumnName = columnSetColumnName + suffix;
                    suffix++;
                }

                //create a table variable containing all the sparse columns we have and a column set blob showing which are populated
                StringBuilder sql = new StringBuilder();
                sql.AppendLine("DECLARE @tlb TABLE");
                sql.AppendLine("(");
                sql.AppendLine("\t[ID] INT IDENTITY(1,1) PRIMARY KEY,");
                foreach( string columnName in sparseColumnNames )
                {
                    // SMALLINT is enough because each column only ever stores its own position in
                    // the list.
                    sql.AppendLine("\t[" + QuoteIdentifier(columnName) + "] SMALLINT SPARSE,"); 
                }
                sql.AppendLine("\t[" + QuoteIdentifier(columnSetColumnName) + "] XML COLUMN_SET FOR ALL_SPARSE_COLUMNS");
                sql.AppendLine(")");

                const int maxinsertCount = 1000;
                //populate the table with a row for each batch of columns
                for( int paramcount = 0; paramcount < sparseColumnNames.Count; paramcount += maxinsertCount)
                {
                    sql.Append("INSERT INTO @tlb(");
                    // Despite its name, first is false only before the first item is written, and
                    // it becomes true once a comma is needed.
                    bool first = false;
                    for( int i = paramcount; i < paramcount + maxinsertCount && i < sparseColumnNames.Count; i++ )
                    {
                        string columnName = sparseColumnNames[i];
                        if( first )
                        {
                            sql.Append(", ");
                        }
                        first = true;
                        sql.AppendFormat("[{0}]", QuoteIdentifier(columnName));
                    }
                    sql.Append(") VALUES(");
                    first = false;
                    for( int i = paramcount; i < paramcount + maxinsertCount && i < sparseColumnNames.Count; i++ )
                    {
                        if( first )
                        {
                            sql.Append(", ");
                        }
                        first = true;
                        // Each column receives its own list position as its value. Since every
                        // value is non-null, every column in the batch appears in the column set
                        // XML.
                        sql.Append(i);
                    }
                    sql.AppendLine(")");
                }
                // Rows come back in insertion order, so the nth row holds the XML for the nth
                // batch of up to 1000 columns.
                sql.AppendLine("SELECT [" + QuoteIdentifier(columnSetColumnName) + "] FROM @tlb ORDER BY [ID]");

                //Parse the column set blob to determin the name of the columns
                int startOfParsingForParam = 0;
                using( var sqlCommand = new SqlCommand(sql.ToString(), connection) )
                {
                    using( var sqlDataReader = sqlCommand.ExecuteReader() )
                    {
                        while( sqlDataReader.Read() )
                        {
                            string s = sqlDataReader.GetString(0);
                            try
                            {
                                int start = 0;
                                // Walks elements of the form <tag>number</tag> one after another.
                                // For columns A and B, the XML "<A>0</A><B>1</B>" maps A to A and
                                // B to B.
                                for( int i = startOfParsingForParam; i < startOfParsingForParam + maxinsertCount && i < sparseColumnNames.Count; i++ )
                                {
                                    if( s[start] != '<' )
                                    {
                                        throw new ArgumentException("Expected < at " + start);
                                    }
                                    int startElementBracket = start;
                                    int endStartElementBracket = s.IndexOf('>', start);
                                    int startEndElementBracket = s.IndexOf('<', endStartElementBracket);
                                    int endEndElementBracket = s.IndexOf('>', startEndElementBracket);
                                    // The number inside the element is used to find the column, so
                                    // the mapping stays correct even if the elements appear in a
                                    // different order.
                                    int columnNumber = int.Parse(s.Substring(endStartElementBracket + 1, startEndElementBracket - endStartElementBracket - 1));
                                    string tagName = s.Substring(startElementBracket + 1, endStartElementBracket - startElementBracket - 1);
                                    ret[sparseColumnNames[columnNumber]] = tagName;
                                    start = endEndElementBracket + 1;
                                }

                                // Moves to the next batch so the next row's loop covers the next
                                // 1000 positions.
                                startOfParsingForParam += maxinsertCount;
                            }
                            catch( Exception e )
                            {
                                // Any indexing or number-parsing failure is wrapped in one
                                // ArgumentException, with the original error as the inner
                                // exception.
                                throw new ArgumentException("Could not parse the column xml to determin the sparse column names", "table", e);
                            }
                        }
                    }
                }

                // Every sparse column must have received a tag; a short result is rejected instead
                // of being returned partly filled.
                if( ret.Count != sparseColumnNames.Count )
                {
                    throw new ArgumentException("Could not find column mapping for all columns", "table");
                }
            }
            return ret;
        }

        /// <summary>
        /// Escapes a name for use inside square brackets
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            // "a]b" becomes "a]]b", which the callers then wrap as [a]]b].
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Generates the column set xml used to generate data
        /// </summary>
        /// <param name="dataRecord">Contains the data to output</param>
        /// <param name="sdgTable">The sdg table</param>
        /// <param name="sdgFields">The fields in the data record corresponding to the sparse columns</param>
        /// <param name="columnIndexes">The indexes of the sparse columns</param>
        /// <param name="tagNames">The name of tags to use for each of the fields</param>
        /// <returns>The column set</returns>
        public static string GenerateColumnSetXml(IDataRecord dataRecord, SDGTable sdgTable, List<SDGField> sdgFields, List<int> columnIndexes, List<string> tagNames)
        {
            // The three lists are read by the same index and must line up, and the loop length
            // comes from tagNames.
            var columnSet = new StringBuilder();
            for( int i = 0; i < tagNames.Count; i++ )
            {
                int columnIndex = columnIndexes[i];
                string columnName = tagNames[i];
                SDGField sdgField = sdgFields[i];

                object value = dataRecord.GetValue(columnIndex);
                // Null values produce no element, so a column missing from the column set XML
                // stands for NULL.
                if( !DataConversionEngine.IsNull(value) )
                {
                    var stringValue = new StringBuilder();
                    var attributeText = new StringBuilder();
                    SparseColumnDataConversion.ConvertToXmlValue(value, sdgField.BaseSqlType, stringValue, attributeText);
                    
                    columnSet.Append("<");
                    columnSet.Append(columnName);
                    // Any attribute text from the conversion goes directly after the tag name,
                    // inside the opening tag.
                    columnSet.Append(attributeText);
                    columnSet.Append(">");
                    columnSet.Append(stringValue);
                    columnSet.Append("</");
                    columnSet.Append(columnName);
                    columnSet.Append(">");
                }
            }
            return columnSet.ToString();
        }
    }
}
