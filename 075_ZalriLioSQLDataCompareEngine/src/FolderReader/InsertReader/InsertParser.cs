/*
 * Reads SQL tokens from an InsertLexer and pulls out one INSERT row per call: schema, table,
 * column names and a ColumnValue for each value. ParseDataCompareStatement skips tokens until it
 * reaches INSERT or EXEC. An EXEC string is lexed by a new lexer that is stacked over the current
 * one, so INSERTs inside it are found the same way. After an INSERT, any UPDATETEXT and UPDATE ...
 * .WRITE statements on the same table append text to that row, until the next INSERT or the end of
 * input. Every parse method shares m_Current and m_LA1, and these move only through Accept, Expect
 * and MoveNext.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader
{
    /// <summary>
    /// Each call to ParseDataCompareStatement clears and refills the same Columns and Values list
    /// instances, so callers must read them before the next call.
    /// </summary>
    internal class InsertParser : IDisposable, IInsertParser
    {
        /// <summary>
        /// Raw token type codes compared directly with m_LA1.Type. BinaryConstantTokenType is
        /// accepted as a constant in ParseConstant, and VariableTokenType must follow the column in
        /// UPDATETEXT.
        /// </summary>
        private const int BinaryConstantTokenType = 804;
        private const int VariableTokenType = 741;

        public string Schema
        {
            get { return m_Schema; }
        }

        public string Table
        {
            get { return m_Table; }
        }

        public List<string> Columns
        {
            get { return m_Columns; }
        }

        public List<ColumnValue> Values
        {
            get { return m_Values; }
        }

        /// <summary>
        /// This is the offset of the top-level statement that led to the current INSERT. It is the
        /// INSERT's own offset, or the outermost EXEC whose string contained it, because offsets
        /// inside an EXEC string point into that string and not into the file.
        /// </summary>
        public int StatementByteOffset
        {
            get { return m_StatementByteOffset; }
        }

        /// <summary>
        /// Column names in the order the INSERT lists them. The index of a name in this list is the
        /// index of its value in m_Values.
        /// </summary>
        private readonly List<string> m_Columns = new List<string>();
        /// <summary>
        /// Values in INSERT order. UPDATE and UPDATETEXT replace entries in place with the appended
        /// text.
        /// </summary>
        private readonly List<ColumnValue> m_Values = new List<ColumnValue>();
        /// <summary>
        /// Set by ParseInsert, defaulting to "dbo" when the INSERT's table name has no schema.
        /// ParseUpdate and ParseUpdateText compare against these two fields.
        /// </summary>
        private string m_Schema;
        private string m_Table;
        private int m_StatementByteOffset;

        /// <summary>
        /// ParseExec replaces this with a lexer over the EXEC string, and PopLexerState restores
        /// the outer lexer.
        /// </summary>
        private InsertLexer m_FastLexer;
        /// <summary>
        /// Last token consumed by MoveNext. Parse methods read its Value right after a successful
        /// Accept or Expect.
        /// </summary>
        private LexerToken m_Current;
        /// <summary>
        /// Used as a stack even though it is a Queue: PushLexerState rebuilds it so Dequeue returns
        /// the most recently saved lexer.
        /// </summary>
        private readonly Queue<LexerState> m_SavedState = new Queue<LexerState>();

        /// <summary>
        /// Keys are lower-case type names. Some aliases share a type: character→Char, dec→Decimal,
        /// integer→Int, and both rowversion and timestamp→TimeStamp.
        /// </summary>
        private static readonly IDictionary<string, BuiltInDataType> s_NamesToTypes;

        /// <summary>
        /// We want to track the top level statement offset last encountered by this parser. Top level statements are the INSERT OR UPDATETEXT 
        /// statements that appear outside of EXEC blocks in the batch. If an INSERT statement is encountered it becomes the top level ststement
        /// and replaces any existing top level statement offset previously held by the parser.
        /// 
        /// These statment offsets are returned in the results map. The strings contained in the EXEC blocks can only be checked for matching
        /// against the supplied filter set once the EXEC block has been parsed. Any EXEC block that ends up being accepted can then be correctly
        /// added to the results map by looking up its statement offset from the m_CurrentTopLevelStatementByteOffset field.
        /// </summary>
        private int m_CurrentTopLevelStatementByteOffset = -1;


        static InsertParser()
        {
            s_NamesToTypes = new Dictionary<string, BuiltInDataType>();
            s_NamesToTypes["bigint"] = BuiltInDataType.BigInt;
            s_NamesToTypes["binary"] = BuiltInDataType.Binary;
            s_NamesToTypes["bit"] = BuiltInDataType.Bit;
            s_NamesToTypes["char"] = BuiltInDataType.Char;
            s_NamesToTypes["character"] = BuiltInDataType.Char;
            s_NamesToTypes["cursor"] = BuiltInDataType.Cursor;
            s_NamesToTypes["date"] = BuiltInDataType.Date;
            s_NamesToTypes["datetime"] = BuiltInDataType.DateTime;
            s_NamesToTypes["datetime2"] = BuiltInDataType.DateTime2;
            s_NamesToTypes["datetimeoffset"] = BuiltInDataType.DateTimeOffset;
            s_NamesToTypes["dec"] = BuiltInDataType.Decimal;
            s_NamesToTypes["decimal"] = BuiltInDataType.Decimal;
            s_NamesToTypes["float"] = BuiltInDataType.Float;
            s_NamesToTypes["geography"] = BuiltInDataType.Geography;
            s_NamesToTypes["geometry"] = BuiltInDataType.Geometry;
            s_NamesToTypes["hierarchyid"] = BuiltInDataType.HierarchyID;
            s_NamesToTypes["image"] = BuiltInDataType.Image;
            s_NamesToTypes["int"] = BuiltInDataType.Int;
            s_NamesToTypes["integer"] = BuiltInDataType.Int;
            s_NamesToTypes["money"] = BuiltInDataType.Money;
            s_NamesToTypes["nchar"] = BuiltInDataType.NChar;
            s_NamesToTypes["ntext"] = BuiltInDataType.NText;
            s_NamesToTypes["numeric"] = BuiltInDataType.Numeric;
            s_NamesToTypes["nvarchar"] = BuiltInDataType.NVarChar;
            s_NamesToTypes["real"] = BuiltInDataType.Real;
            s_NamesToTypes["rowversion"] = BuiltInDataType.TimeStamp;
            s_NamesToTypes["smalldatetime"] = BuiltInDataType.SmallDateTime;
            s_NamesToTypes["smallint"] = BuiltInDataType.SmallInt;
            s_NamesToTypes["smallmoney"] = BuiltInDataType.SmallMoney;
            s_NamesToTypes["sql_variant"] = BuiltInDataType.SqlVariant;
            s_NamesToTypes["table"] = BuiltInDataType.Table;
            s_NamesToTypes["text"] = BuiltInDataType.Text;
            s_NamesToTypes["time"] = BuiltInDataType.Time;
            s_NamesToTypes["timestamp"] = BuiltInDataType.TimeStamp;
            s_NamesToTypes["tinyint"] = BuiltInDataType.TinyInt;
            s_NamesToTypes["varbinary"] = BuiltInDataType.VarBinary;
            s_NamesToTypes["varchar"] = BuiltInDataType.VarChar;
            s_NamesToTypes["uniqueidentifier"] = BuiltInDataType.UniqueIdentifier;
            s_NamesToTypes["xml"] = BuiltInDataType.Xml;
            s_NamesToTypes["sysname"] = BuiltInDataType.SysName;
        }

        /// <summary>
        /// Reads the first token at once so m_LA1 is valid before any parse call. The parser
        /// disposes the lexer it was given in Dispose.
        /// </summary>
        public InsertParser(InsertLexer fastLexer)
        {
            m_FastLexer = fastLexer;
            m_LA1 = m_FastLexer.nextToken();
        }

        /// <summary>
        /// Returns false only if the end of all input (outermost lexer at EOF) comes before any
        /// INSERT. Returns true after one INSERT and its following UPDATE and UPDATETEXT statements
        /// have been applied.
        /// </summary>
        public bool ParseDataCompareStatement()
        {
            m_Columns.Clear();
            m_Values.Clear();

            bool statementProcessed = false;

            do
            {
                // Skips unrelated tokens. At EOF of an EXEC lexer it returns to the enclosing
                // lexer and keeps searching, so an INSERT after an EXEC block is still found.
                while (m_LA1.Type != LexicalTokenType.INSERT && m_LA1.Type != LexicalTokenType.EXEC && m_LA1.Type != LexicalTokenType.EXECUTE)
                {
                    if (m_LA1.Type == LexicalTokenType.EOF)
                    {
                        if (!PopLexerState()) return false;
                        continue;
                    }
                    MoveNext();
                }

                // The offset is updated only when no EXEC lexer is active. An INSERT inside EXEC
                // therefore keeps the offset of the EXEC statement.
                if (m_SavedState.Count == 0) m_CurrentTopLevelStatementByteOffset = m_LA1.Offset;

                if (m_LA1.Type == LexicalTokenType.INSERT)
                {
                    // this is the only valid path through this method
                    m_StatementByteOffset = m_CurrentTopLevelStatementByteOffset;
                    // ParseInsert either returns true or throws, so the loop ends after the first
                    // INSERT. An EXEC only switches lexers and loops again.
                    statementProcessed = ParseInsert();
                }
                else if (m_LA1.Type == LexicalTokenType.EXEC || m_LA1.Type == LexicalTokenType.EXECUTE)
                {
                    ParseExec();
                }

            } while (!statementProcessed);

            // Move the the insert and start parsing update statements
            while (m_LA1.Type != LexicalTokenType.INSERT)
            {
                // At top level every token moves the offset forward. When the loop meets a
                // top-level EXEC that holds the next INSERT, the offset is already that EXEC's
                // when the next call reads it.
                if (m_SavedState.Count == 0) m_CurrentTopLevelStatementByteOffset = m_LA1.Offset;

                // EOF inside an EXEC string resumes the outer text. EOF of the outermost lexer
                // ends the row successfully.
                if (m_LA1.Type == LexicalTokenType.EOF)
                {
                    if (PopLexerState()) continue;
                    return true;
                }

                if (m_LA1.Type == LexicalTokenType.UPDATETEXT)
                {
                    ParseUpdateText();
                }
                else if (m_LA1.Type == LexicalTokenType.UPDATE)
                {
                    ParseUpdate();
                }
                else if (m_LA1.Type == LexicalTokenType.EXEC || m_LA1.Type == LexicalTokenType.EXECUTE)
                {
                    ParseExec();
                }
                else
                {
                    // Tokens other than UPDATETEXT, UPDATE and EXEC are skipped. The loop stops at
                    // the next INSERT without consuming it, so the next call finds it at once.
                    MoveNext();
                }
            }
            return true;
        }

        private LexerToken m_LA1;

        private void PushLexerState()
        {
            // The newest state is placed first, so it is the first one restored.
            var olderStates = m_SavedState.ToArray();
            // Example: saved [B, A], pushing C gives [C, B, A], so Dequeue returns C and then B.
            m_SavedState.Clear();
            m_SavedState.Enqueue(new LexerState(m_FastLexer, m_Current, m_LA1));
            foreach (var olderState in olderStates) m_SavedState.Enqueue(olderState);
        }

        /// <summary>
        /// Returns false when nothing is saved. The restored m_LA1 is the token after the EXEC's
        /// closing parenthesis, because ParseExec pushes only after consuming it.
        /// </summary>
        private bool PopLexerState()
        {
            if (m_SavedState.Count == 0) return false;
            var oldState = m_SavedState.Dequeue();
            m_FastLexer = oldState.FastLexer;
            m_Current = oldState.Current;
            m_LA1 = oldState.LA1;
            return true;
        }

        /// <summary>
        /// Parses one value from the VALUES list or a WHERE clause: CONVERT(...), CAST(...),
        /// REPLICATE(...) or a plain constant, each with an optional trailing COLLATE.
        /// </summary>
        public ColumnValue ParseValue()
        {
            ColumnValue newLine;
            //CONVERT (data_type [ ( length ) ] , expression [ , style ] )
            if (Accept(LexicalTokenType.CONVERT))
            {
                Expect(LexicalTokenType.LP, "CONVERT should be followed by a (");
                // Only a holder for the type details that ParseDataType fills in. They are then
                // copied onto the constant parsed after the comma.
                ColumnValue convertDataType = new ColumnValue(0, false, false, null);
                convertDataType = ParseDataType(convertDataType);
                Expect(LexicalTokenType.COMMA, "Comma expected after datatype in CONVERT function");
                newLine = ParseConstant();
                newLine.BuiltInDataType = convertDataType.BuiltInDataType;
                newLine.MaxByteLength = convertDataType.MaxByteLength;
                newLine.Precision = convertDataType.Precision;
                newLine.Scale = convertDataType.Scale;
                // A COLLATE written on the constant itself wins over any collation carried by
                // convertDataType.
                newLine.Collation = newLine.Collation ?? convertDataType.Collation;
                // Each comma consumes itself and one more token, so a style argument such as
                // CONVERT(datetime, '...', 121) is dropped.
                while (Accept(LexicalTokenType.COMMA))
                {
                 MoveNext();   
                }
                Expect(LexicalTokenType.RP, "CONVERT function is missing a closing )");
                // A COLLATE after the closing parenthesis replaces any collation set inside the
                // CONVERT.
                if (Accept(LexicalTokenType.COLLATE))
                {
                    Expect(LexicalTokenType.IDENTIFIER, "COLLATE statement needs to be followed by a valid collation name");
                    newLine.Collation = m_Current.Value;
                }
            }
//CAST ( expression AS data_type [ ( length ) ] )
            else if (Accept(LexicalTokenType.CAST))
            {
                Expect(LexicalTokenType.LP, "CAST needs to be followed by a (");
                // The constant is parsed first. ParseDataType then writes the type, length,
                // precision and scale onto that same value.
                newLine = ParseConstant();
                Expect(LexicalTokenType.AS, "");
                newLine = ParseDataType(newLine); 
                // As in CONVERT, each comma and the token after it are skipped.
                while (Accept(LexicalTokenType.COMMA))
                {
                    MoveNext();
                }
                Expect(LexicalTokenType.RP, "CAST is missing a final )");

                if (Accept(LexicalTokenType.COLLATE))
                {
                    Expect(LexicalTokenType.IDENTIFIER, "COLLATE statement needs to be followed by a valid collation name");
                    newLine.Collation = m_Current.Value;
                }
            }
            else if (Accept(LexicalTokenType.IDENTIFIER))
            {
                string functionName = m_Current.Value;

                // The name is lower-cased before the test, so any letter case of REPLICATE is
                // accepted. Any other function name throws a plain Exception, not a
                // ParseException.
                if (functionName.ToLowerInvariant() != "replicate")
                {
                    throw new Exception(string.Format("Unknown function {0}", functionName));
                }

                Expect(LexicalTokenType.LP, "Replicate needs to be followed by (");

                if (!(Accept(LexicalTokenType.NSTRING) || (Accept(LexicalTokenType.STRING))))
                {
                    throw new ParseException(m_LA1, "The first argument to repicate needs to be a string");
                }

                var toReplicate = new StringBuilder(m_Current.Value);
                // The value keeps the token type of the first literal, so N'a' + 'b' stays an
                // NSTRING value.
                int currentType = m_Current.Type;

                while (Accept(LexicalTokenType.ADD))
                {
                    if (!(Accept(LexicalTokenType.NSTRING) || (Accept(LexicalTokenType.STRING))))
                    {
                        throw new ParseException(m_LA1, "Expected string after + ");
                    }
                    toReplicate.Append(m_Current.Value);
                }

                Expect(LexicalTokenType.COMMA, "Expected second argument for replicate");
                Expect(LexicalTokenType.INT, "Second argument for replicate should be an integer");
                // Example: REPLICATE('ab' + 'c', 3) joins to "abc" and gives "abcabcabc". A count
                // of zero or less gives an empty string.
                int count = int.Parse(m_Current.Value);
                var result = new StringBuilder();
                string temp = toReplicate.ToString();
                for (int i = 0; i < count; i++)
                {
                    result.Append(temp);
                }

                newLine = new ColumnValue(currentType, false, false, result.ToString());
                
                Expect(LexicalTokenType.RP, "Replicate function needs a closing )");
                if (Accept(LexicalTokenType.COLLATE))
                {
                    Expect(LexicalTokenType.IDENTIFIER, "COLLATE statement needs to be followed by a valid collation name");
                    newLine.Collation = m_Current.Value;
                }
            }
            else
            {
                newLine = ParseConstant();
            }
            return newLine;
        }

        /// <summary>
        /// Parses NULL, an optionally signed number, a binary constant or a chain of string
        /// literals joined by +.
        /// </summary>
        public ColumnValue ParseConstant()
        {
            ColumnValue newLine;
            if (Accept(LexicalTokenType.NULL))
            {
                // The value is flagged as null and gets the NULL token's type.
                newLine = new ColumnValue(m_Current.Type, false, true, m_Current.Value);
            }
            else if (Accept(LexicalTokenType.SUB) || Accept(LexicalTokenType.ADD))
            {
                // The sign is kept as a flag and the number text is stored without it: "-5" gives
                // negative true and value "5". A unary + gives false.
                var negative = m_Current.Type == LexicalTokenType.SUB;
                if (Accept(LexicalTokenType.INT) || Accept(LexicalTokenType.NUM) ||
                    Accept(LexicalTokenType.MONEY))
                {
                    newLine = new ColumnValue(m_Current.Type, negative, false, m_Current.Value);
                }
                else
                {
                    throw new ParseException(m_LA1, "Expected a number after a - or + sign");
                }
            }
            else if (Accept(LexicalTokenType.INT) || Accept(LexicalTokenType.NUM) || Accept(BinaryConstantTokenType) || Accept(LexicalTokenType.MONEY))
            {
                newLine = new ColumnValue(m_Current.Type, false, false, m_Current.Value);
            }
            else
            {
                // A string chain such as N'a' + N'b' is folded into one value, and its type is the
                // first literal's.
                if (!(Accept(LexicalTokenType.NSTRING) || (Accept(LexicalTokenType.STRING))))
                {
                    throw new ParseException(m_LA1, "Expected a value or NULL");
                }
                newLine = new ColumnValue(m_Current.Type, false, false, m_Current.Value);
                while (Accept(LexicalTokenType.ADD))
                {
                    if (!(Accept(LexicalTokenType.NSTRING) || (Accept(LexicalTokenType.STRING))))
                    {
                        throw new ParseException(m_LA1, "Expected string after + ");
                    }
                    newLine.Append(m_Current.Value);
                }

                // Unlike CAST and CONVERT, a COLLATE here applies only to string values.
                if (Accept(LexicalTokenType.COLLATE))
                {
                    Expect(LexicalTokenType.IDENTIFIER, "COLLATE statement needs to be followed by a valid collation name");
                    newLine.Collation = m_Current.Value;
                }
            }
            return newLine;
        }

        /// <summary>
        /// Only one form is accepted: UPDATE table SET col.WRITE('text', ...) WHERE col = value
        /// [AND ...]. The text is appended to that column's value in the current row.
        /// </summary>
        public bool ParseUpdate()
        {
            Expect(LexicalTokenType.UPDATE, "Expected an UPDATE statement");
            Expect(LexicalTokenType.IDENTIFIER,
                   "The UPDATE statement should be followed by a fully qualified table name");

            // The default schema matches ParseInsert, so an unqualified name equals "dbo.name"
            // from a qualified INSERT.
            string tempSchema = "dbo";
            string tempName = m_Current.Value;

            if (Accept(LexicalTokenType.DOT))
            {
                tempSchema = tempName;
                Expect(LexicalTokenType.IDENTIFIER,
                       "Expected a database name after the schema in the UPDATE statement");
                tempName = m_Current.Value;
            }
            // Schema and table are compared exactly, case-sensitive, with the names from the last
            // INSERT.
            if (tempSchema != m_Schema || tempName != m_Table)
            {
                throw new ParseException(m_Current,
                                         "The UPDATE statement is not applied to the same table as the previous INSERT statement");
            }

            Expect(LexicalTokenType.SET, "The table name should be followed by the SET keyword in an UPDATE statement");
            Expect(LexicalTokenType.IDENTIFIER, "Expected a column name after a SET statement");

            
           var columnName = m_Current.Value;
           
            Expect(LexicalTokenType.DOT, "Expected a method to be in the update statment");
            Expect(LexicalTokenType.IDENTIFIER, "Expected a method name after the identifier");
            if (m_Current.Value.ToLowerInvariant() != "write")
            {
                throw new Exception("upsupported update type");
            }           
            Expect(LexicalTokenType.LP, "The write method must be followed by a (");

            if (!(Accept(LexicalTokenType.NSTRING) || (Accept(LexicalTokenType.STRING))))
            {
                throw new ParseException(m_LA1, "The write function takes a string argument");
            }

            // FindIndex with string.Equals needs an exact, case-sensitive match with a column name
            // from the INSERT list.
            var columnIndex = Columns.FindIndex(columnName.Equals);

            if (columnIndex<0)
            {
                throw new ParseException(m_LA1, string.Format("Couldn't find the column {0} in previous insert statment", columnName));
            }

            // m_Current is still the WRITE string literal here, because FindIndex does not move
            // the token stream.
            m_Values[columnIndex] = m_Values[columnIndex].Append(m_Current.Value);

            // The remaining WRITE arguments are skipped one token per comma, so offset and length
            // have no effect on the append.
            while (Accept(LexicalTokenType.COMMA))
            {
                MoveNext();
            }
            Expect(LexicalTokenType.RP, "Write method is missing a closing )");


            Expect(LexicalTokenType.WHERE, "Expected an WHERE clause in the update statement");

            // Each WHERE condition must name an inserted column and equal its stored value,
            // compared by Equals on Value. A mismatch throws, so an UPDATE can only extend the row
            // just inserted.
            do
            {
                Expect(LexicalTokenType.IDENTIFIER, "Expected a Column name");
                var tempColumnName = m_Current.Value;

                var tempColumnIndex = Columns.FindIndex(tempColumnName.Equals);

                if (tempColumnIndex < 0)
                {
                    throw new ParseException(m_Current, string.Format("Couldn't find the column {0} in previous insert statment", tempColumnName));
                }

                Expect(LexicalTokenType.EQ, "Only EQUALS supported as part of the WHERE clause UPDATE statement");

                if (!Equals(ParseValue().Value, m_Values[tempColumnIndex].Value))
                {
                    throw new Exception("Update must refer to the row inserted by the previous INSERT statement");
                }
            } while (Accept(LexicalTokenType.AND));

            return true;
        }

        /// <summary>
        /// Needs the explicit form schema.table.column, a variable, NULL, NULL and then string
        /// literals. Each literal is appended to that column's value in the current row.
        /// </summary>
        public bool ParseUpdateText()
        {
            Expect(LexicalTokenType.UPDATETEXT, "Expected an UPDATETEXT statement");

            string schemaErrorMessage = "Expected a fully qualified table name after an UPDATETEXT statement";

            Expect(LexicalTokenType.IDENTIFIER, schemaErrorMessage);

            // Unlike INSERT and UPDATE there is no default schema, so the DOT and the second
            // identifier are required.
            var tempSchema = m_Current.Value;
            Expect(LexicalTokenType.DOT, schemaErrorMessage);
            Expect(LexicalTokenType.IDENTIFIER, schemaErrorMessage);
            var tempTable = m_Current.Value;

            if (tempSchema != m_Schema || tempTable != m_Table)
            {
                throw new ParseException(m_Current,
                                         "The UPDATETEXT statement is not applied to the same table as the previous INSERT statement");
            }
            string columnErrorMessage = "A column name should follow the table name in an UPDATETEXT ststement";
            Expect(LexicalTokenType.DOT, columnErrorMessage);
            Expect(LexicalTokenType.IDENTIFIER, columnErrorMessage);

            var tempColumn = m_Current.Value;

            Expect(VariableTokenType, "Expected a variable containing a pointer to the BLOB");

            // Both positional arguments must be NULL, so the text is always appended at the end of
            // the existing value.
            Expect(LexicalTokenType.NULL, "insert_offset is not supported in an UPDATETEXT statement. NULL expected");
            Expect(LexicalTokenType.NULL, "delete_length is not supported in an UPDATETEXT. NULL expected");

            var index = Columns.FindIndex(tempColumn.Equals);

            if (index < 0)
            {
                throw new ParseException(m_LA1, string.Format("Couldn't find the column {0} in previous insert statment", tempColumn));
            }

            // Literals joined by + are appended one at a time in order, giving the same result as
            // appending their concatenation.
            do
            {
                if (!(Accept(LexicalTokenType.NSTRING) || (Accept(LexicalTokenType.STRING))))
                {
                    throw new ParseException(m_LA1, "UPDATETEXT expects a string literal");
                }
                
                m_Values[index] = m_Values[index].Append(m_Current.Value);

            } while (Accept(LexicalTokenType.ADD));

            return true;
        }

        /// <summary>
        /// According to documentation, variables and user defined functions are supported as exec arguments
        /// http://msdn.microsoft.com/en-us/library/ms188332.aspx
        /// in practice, only the integer serialized version of the function appears to be produced for smaller return types (eg. int)
        /// </summary>
        /// <returns>true if parse succeeds</returns>
        public bool ParseExec()
        {
            // Called from ParseDataCompareStatement with m_LA1 on EXEC or EXECUTE, so this guard
            // throws only when called from elsewhere.
            if (m_LA1.Type != LexicalTokenType.EXEC && m_LA1.Type != LexicalTokenType.EXECUTE)
            {
                throw new ParseException(m_LA1, "Expected an EXEC/EXECUTE statement");
            }
            MoveNext();

            Expect(LexicalTokenType.LP, "EXEC statement should be followed by (");

            var stringBuilder = new StringBuilder();

            // Joins string literals linked by +. Example: EXEC(N'INSERT ' + N'INTO t ...') is
            // lexed as one string. Anything other than a string literal ends the loop, and Expect
            // for the closing parenthesis then decides whether parsing can go on.
            while (Accept(LexicalTokenType.NSTRING) ||  (Accept(LexicalTokenType.STRING)))
            {
                stringBuilder.Append(m_Current.Value);

                if (!Accept(LexicalTokenType.ADD))
                {
                    break;
                }
            }

            Expect(LexicalTokenType.RP, "EXEC statement is missing a closing )");

            // Pushed after the closing parenthesis is consumed, so popping resumes the outer text
            // right after the EXEC.
            PushLexerState();
            // Token offsets from this lexer refer to positions inside the EXEC string, which is
            // why StatementByteOffset uses the top-level offset instead.
            m_FastLexer = new InsertLexer(new System.IO.StringReader(stringBuilder.ToString()), Encoding.Unicode,
                                          null);

            // Primes m_LA1 from the new lexer so the calling loop scans the EXEC text next.
            m_LA1 = m_FastLexer.nextToken();

            return true;
        }


        /// <summary>
        /// Tries to parse a data compare generated insert. The format is
        /// 
        /// insert [schema.]tableName ([column_name,[column_name]])
        /// values (value, [" "], ... [value|"null"])
        /// </summary>
        public bool ParseInsert()
        {
            // Requires INTO and one parenthesised row. A three-part name such as db.schema.table
            // stops with a ParseException at the second dot.
            Expect(LexicalTokenType.INSERT, "Expected an INSERT statement");
            Expect(LexicalTokenType.INTO, "INSERT keyword should be followed by INTO");

            Expect(LexicalTokenType.IDENTIFIER, "Expected a fully qualified table name after INSERT statement");
            m_Schema = "dbo";
            m_Table = m_Current.Value;

            if (Accept(LexicalTokenType.DOT))
            {
                m_Schema = m_Table;
                Expect(LexicalTokenType.IDENTIFIER, "Expected a table name for INSERT statement");
                m_Table = m_Current.Value;
            }

            Expect(LexicalTokenType.LP, "Table name should be followed by ( in an INSERT statement");

            // Column names are stored as the lexer gives them, and they must later match UPDATE
            // and UPDATETEXT names exactly.
            do
            {
                Expect(LexicalTokenType.IDENTIFIER, "Missing column name in INSERT column list");
                m_Columns.Add(m_Current.Value);
            } while (Accept(LexicalTokenType.COMMA));

            Expect(LexicalTokenType.RP, "INSERT column list is not terminated by a )");
            
            Expect(LexicalTokenType.VALUES, "Expected VALUES after columns list in INSERT statement");

            Expect(LexicalTokenType.LP, "INSERT INTO dob.table(cols) VALUES should be followed by a (");

            // Each value goes through ParseValue, so CAST, CONVERT and REPLICATE are allowed here
            // as well as constants.
            do
            {
                m_Values.Add(ParseValue());
            } while (Accept(LexicalTokenType.COMMA));

            Expect(LexicalTokenType.RP, "The VALUES part of the INSERT statement should be terminated with a )");

            return true;
        }

        #region Util

        /// <summary>
        /// Reads a type name and its optional length or precision into columnValue and returns it.
        /// The TABLE keyword is accepted as a type name token as well as identifiers.
        /// </summary>
        private ColumnValue ParseDataType(ColumnValue columnValue)
        {
            if (!Accept(LexicalTokenType.IDENTIFIER) && !Accept(LexicalTokenType.TABLE))
                throw new ParseException(m_LA1, "Expected datatype");

            // The type name is lowercased before lookup, so any letter case matches. An unknown
            // type gives None with no length or precision.
            if (!s_NamesToTypes.TryGetValue(m_Current.Value.ToLowerInvariant(), out columnValue.BuiltInDataType))
            {
                // Unknown names, such as user-defined types, get NotBuiltin, and the switch below
                // reads no size for them.
                columnValue.BuiltInDataType = BuiltInDataType.NotBuiltin;
            }


            // Character and binary types: varchar(50) gives 50, nvarchar(max) gives -1, and a bare
            // char gives 1. The number is stored as written, not scaled by character width.
            switch (columnValue.BuiltInDataType)
            {
                case BuiltInDataType.Char:
                case BuiltInDataType.VarChar:
                case BuiltInDataType.NVarChar:
                case BuiltInDataType.Binary:
                case BuiltInDataType.VarBinary:
                case BuiltInDataType.NChar:
                    if (Accept(LexicalTokenType.LP))
                    {
                        if (Accept(LexicalTokenType.INT))
                        {
                            columnValue.MaxByteLength = int.Parse(m_Current.Value);
                        }
                        else if (Accept(LexicalTokenType.MAX))
                        {
                            columnValue.MaxByteLength = -1;
                        }
                        else
                        {
                            throw new ParseException(m_LA1, "Invalid size for this datatype");
                        }

                        Expect(LexicalTokenType.RP, "Expected closing )");
                    }
                    else
                    {
                        columnValue.MaxByteLength = 1;
                    }
                    break;
                // decimal(10,2) gives precision 10 and scale 2, decimal(10) gives 10 and 0, and a
                // bare decimal gives 18 and 0. Other types keep whatever size fields they already
                // had.
                case BuiltInDataType.Decimal:
                case BuiltInDataType.Numeric:
                    if (Accept(LexicalTokenType.LP))
                    {
                        Expect(LexicalTokenType.INT, "Missing precision");
                        columnValue.Precision = int.Parse(m_Current.Value);
                        if (Accept(LexicalTokenType.COMMA))
                        {
                            Expect(LexicalTokenType.INT, "Missing scale");
                            columnValue.Scale = int.Parse(m_Current.Value);
                        }
                        else
                        {
                            columnValue.Scale = 0;
                        }
                        Expect(LexicalTokenType.RP, "Expected closing )");
                    }
                    else
                    {
                        columnValue.Precision = 18;
                        columnValue.Scale = 0;
                    }
                    break;
            }
            return columnValue;
        }

        /// <summary>
        /// The message adds the offending token's text and offset. That token is not consumed.
        /// </summary>
        private void Expect(int tokenType, string errorMessage)
        {
            if (!Accept(tokenType))
            {
                throw new ParseException(m_LA1,
                                         string.Format("{0}. Found {1} at file offset {2}.", errorMessage, m_LA1.Value, m_LA1.Offset));
            }
        }

        /// <summary>
        /// Consumes m_LA1 only when it matches. On a match the matched token is then in m_Current.
        /// </summary>
        private bool Accept(int tokenType)
        {
            if (m_LA1.Type == tokenType)
            {
                MoveNext();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The only place the lexer is advanced, so m_Current and m_LA1 always move together.
        /// </summary>
        private void MoveNext()
        {
            m_Current = m_LA1;
            m_LA1 = m_FastLexer.nextToken();
        }

        #endregion

        /// <summary>
        /// Drops any EXEC lexers to return to the outermost one. When m_LA1 already starts at the
        /// requested position it returns true without touching the lexer. Otherwise it seeks, reads
        /// a fresh token and returns the lexer's result. m_Current is left as it was.
        /// </summary>
        public bool SeekToPosition(int position)
        {
            while (m_SavedState.Count > 0) PopLexerState();
            if (m_LA1.Offset != position)
            {
                bool seekSucceeded = m_FastLexer.SeekToPosition(position);
                m_LA1 = m_FastLexer.nextToken();
                return seekSucceeded;
            }
            return true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The lexer in use and any lexers still saved for EXEC blocks are disposed here.
            foreach (var savedState in m_SavedState) savedState.FastLexer.Dispose();
            m_FastLexer.Dispose();
        }

        #endregion
    }

    /// <summary>
    /// Snapshot of the lexer and its two tokens, taken by PushLexerState before switching to an
    /// EXEC string.
    /// </summary>
    internal struct LexerState
    {
        public InsertLexer FastLexer;
        public LexerToken Current;
        public LexerToken LA1;

        public LexerState(InsertLexer fastLexer, LexerToken current, LexerToken la1)
        {
            FastLexer = fastLexer;
            Current = current;
            LA1 = la1;
        }
    }

    /// <summary>
    /// Type is compared with LexicalTokenType codes, Offset is used for statement offsets and error
    /// messages, and Value holds the token text.
    /// </summary>
    internal struct LexerToken
    {
        public int Type;
        public int Offset;
        public string Value;

        public LexerToken(int type, int offset, string value)
        {
            Type = type;
            Offset = offset;
            Value = value;
        }
    }

    /// <summary>
    /// Thrown for syntax errors and carries the token where parsing stopped. Unknown functions,
    /// unsupported UPDATE methods and WHERE mismatches throw a plain Exception instead.
    /// </summary>
    class ParseException : Exception
    {
        public LexerToken LexerToken { get; private set; }

        public ParseException(LexerToken errorToken, string errorMessage)
            : base(errorMessage)
        {
            LexerToken = errorToken;
        }
    }
}
