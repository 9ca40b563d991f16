using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZalriLio.Oracle.Common.Datatypes;
using Order = ZalriLio.Oracle.SchemaCompare.ObjectModel.Order;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.SchemaCompare.Parser.ParsedNodes;

namespace ZalriLio.Oracle.SchemaCompare.Parser
{
    /// <summary>A script that is not the DDL the parser expects, with the place it went wrong.</summary>
    public class SqlParseException : Exception
    {
        public SqlParseException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Parses the DDL of one scripts-folder file (as the folder scripter writes it: the CREATE
    /// statement, then the COMMENT / ALTER statements that belong to it) over SimpleSqlLexer's
    /// tokens into the statement nodes the folder converters read.
    /// </summary>
    public partial class SqlParser
    {
        public static ICreateTableStatement ParseTable(string fileContents, out string sourceFile)
        {
            sourceFile = fileContents;
            var statements = Statements(fileContents);
            var c = statements[0];
            var table = new CreateTableStatement();
            c.Expect("CREATE");
            if (c.Accept("GLOBAL"))
            {
                c.Expect("TEMPORARY");
                table.GlobalTemporary = true;
            }
            c.Expect("TABLE");
            var name = c.ReadName();
            table.Schema = name.Schema;
            table.Name = name.Name;
            if (c.Accept("OF"))
            {
                var type = c.ReadName();
                table.TypeSchema = type.Schema;
                table.TypeName = type.Name;
            }
            if (c.IsPunct(SqlTokenType.LPAREN))
            {
                c.Next();
                do
                {
                    if (c.IsAny("CONSTRAINT", "PRIMARY", "UNIQUE", "CHECK", "FOREIGN"))
                        table.Constraints.Add(ParseConstraint(c, null, null));
                    else
                        table.Columns.Add(ParseColumn(c, table));
                } while (c.AcceptPunct(SqlTokenType.COMMA));
                c.ExpectPunct(SqlTokenType.RPAREN);
            }
            ParseTableProperties(c, table);
            c.ExpectEnd();

            foreach (var s in statements.Skip(1))
            {
                if (s.Accept("COMMENT"))
                    ParseComment(s, table.ColumnComments, text => table.TableComment = text);
                else if (s.Accept("ALTER", "TABLE"))
                    ParseAlterTable(s, table);
                else if (s.Accept("ALTER", "INDEX"))
                    table.Alters.AlterIndexStatements.Add(ParseAlterIndex(s));
                else
                    throw s.Error("COMMENT or ALTER after the CREATE TABLE");
                s.ExpectEnd();
            }
            return table;
        }

        public ICreateViewStatement ParseView(string fileContents)
        {
            var statements = Statements(fileContents);
            var c = statements[0];
            var view = new CreateViewStatement();
            c.Expect("CREATE");
            if (c.Accept("OR"))
                c.Expect("REPLACE");
            c.Accept("NO");
            c.Accept("FORCE");
            if (c.Accept("NONEDITIONABLE"))
                view.Editionable = false;
            c.Accept("EDITIONABLE");
            view.Editioning = c.Accept("EDITIONING");
            c.Expect("VIEW");
            view.Name = c.ReadName();
            if (c.IsPunct(SqlTokenType.LPAREN))
            {
                c.Next();
                do
                {
                    if (c.IsAny("CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN"))
                        view.Constraints.Add(ParseConstraint(c, null, null));
                    else
                    {
                        var column = new ViewColumn { Name = c.ReadIdentifier() };
                        if (c.Accept("INVISIBLE"))
                            column.Invisible = true;
                        c.Accept("VISIBLE");
                        view.Columns.Add(column);
                    }
                } while (c.AcceptPunct(SqlTokenType.COMMA));
                c.ExpectPunct(SqlTokenType.RPAREN);
            }
            if (c.Accept("BEQUEATH"))
                view.Bequeath = c.Next().Word;
            if (c.Accept("OF"))
            {
                var type = c.ReadName();
                view.TypeOwner = type.Schema;
                view.TypeName = type.Name;
                if (c.Accept("UNDER"))
                    view.SuperView = c.ReadName().Name;
                if (c.Accept("WITH", "OBJECT"))
                {
                    c.AcceptAny("IDENTIFIER", "ID", "OID");
                    if (!c.AcceptPunct(SqlTokenType.LPAREN))
                        view.ObjectIdentifier.Add(c.Span(c.Position, c.Position + (c.Accept("DEFAULT") ? 1 : 0)));
                    else
                    {
                        do
                        {
                            int start = c.Position;
                            c.ReadIdentifier();
                            view.ObjectIdentifier.Add(c.Span(start, c.Position));
                        } while (c.AcceptPunct(SqlTokenType.COMMA));
                        c.ExpectPunct(SqlTokenType.RPAREN);
                    }
                }
            }
            c.Expect("AS");
            int queryStart = c.Position;
            int queryEnd = ScanQuery(c, view.ReferencedTables);
            // The restriction stays in the query text, as the catalog's view text has it; only its
            // constraint name is left for the restriction.
            if (c.Accept("WITH"))
            {
                view.HasRestriction = true;
                if (c.Accept("READ"))
                {
                    c.Expect("ONLY");
                    view.RestrictionReadOnly = true;
                }
                else
                {
                    c.Expect("CHECK");
                    c.Expect("OPTION");
                }
                queryEnd = c.Position;
                if (c.Accept("CONSTRAINT"))
                    view.RestrictionConstraint = c.ReadIdentifier();
            }
            view.Query = c.Text(queryStart, queryEnd);
            if (view.Columns.Count == 0 && view.TypeName == null)
                view.Columns.AddRange(SelectListNames(c, queryStart, queryEnd).Select(n => (IViewColumn)new ViewColumn { Name = n }));
            c.ExpectEnd();

            foreach (var s in statements.Skip(1))
            {
                s.Expect("COMMENT");
                ParseComment(s, view.ColumnComments, text => view.ViewComment = text);
                s.ExpectEnd();
            }
            return view;
        }

        public ICreateSequenceStatement ParseSequence(string fileContents)
        {
            var c = Statements(fileContents).Single();
            var sequence = new SequenceStatement();
            c.Expect("CREATE");
            c.Expect("SEQUENCE");
            sequence.Name = c.ReadName();
            while (!c.AtEnd)
            {
                if (c.Accept("SESSION"))
                    sequence.Session = true;
                else if (!AcceptSequenceOption(c, sequence, false) && !c.AcceptAny("GLOBAL", "NOSCALE"))
                    throw c.Error("a sequence option");
            }
            return sequence;
        }

        public ICreateIndexStatement ParseIndex(string fileContents)
        {
            var statements = Statements(fileContents);
            var index = ParseCreateIndex(statements[0]);
            statements[0].ExpectEnd();
            foreach (var s in statements.Skip(1))
            {
                s.Expect("ALTER");
                s.Expect("INDEX");
                var alter = ParseAlterIndex(s);
                s.ExpectEnd();
                if (alter.Unusable)
                    index.Unusable = true;
                else if (alter.ParallelDegree.HasValue)
                    ((PhysicalProperties)index.Clause.Properties).ParallelDegree = alter.ParallelDegree;
            }
            return index;
        }

        /// <summary>
        /// Moves over a query (up to WITH READ ONLY / WITH CHECK OPTION or the end), noting the
        /// tables and views named after FROM and JOIN; returns where the query ends.
        /// </summary>
        private static int ScanQuery(Cursor c, List<IObjectName> referencedTables)
        {
            int queryEnd = c.Position;
            int depth = 0;
            while (!c.AtEnd)
            {
                var t = c.Peek();
                if (depth == 0 && t.Is("WITH") && (c.Peek(1).Is("READ") || c.Peek(1).Is("CHECK")))
                    break;
                if (t.Type == SqlTokenType.LPAREN) depth++;
                if (t.Type == SqlTokenType.RPAREN) depth--;
                if ((t.Is("FROM") || t.Is("JOIN")) && !c.Peek(1).IsPunctuation)
                {
                    c.Next();
                    do
                    {
                        if (c.IsPunct(SqlTokenType.LPAREN))
                            break;
                        referencedTables.Add(c.ReadName());
                        if (c.Peek().IsWord && !c.Peek().IsAny("WHERE", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "NATURAL", "ON", "GROUP", "ORDER", "UNION", "MINUS", "INTERSECT", "CONNECT", "START", "HAVING", "WITH", "FETCH", "OFFSET", "PIVOT", "UNPIVOT"))
                            c.Next();
                    } while (c.AcceptPunct(SqlTokenType.COMMA));
                    queryEnd = c.Position;
                    continue;
                }
                c.Next();
                queryEnd = c.Position;
            }
            return queryEnd;
        }

        /// <summary>
        /// The column names a query gives (its select list: each item's alias, or the column a
        /// plain column reference names, or the expression's text), as Oracle names a view's
        /// columns when the statement lists none.
        /// </summary>
        private static List<string> SelectListNames(Cursor c, int queryStart, int queryEnd)
        {
            var names = new List<string>();
            var tokens = c.Tokens(queryStart, queryEnd);
            int depth = 0, i = 0;
            for (; i < tokens.Count && !(depth == 0 && tokens[i].Is("SELECT")); i++)
                depth += tokens[i].Type == SqlTokenType.LPAREN ? 1 : tokens[i].Type == SqlTokenType.RPAREN ? -1 : 0;
            if (i == tokens.Count)
                return names;
            i++;
            if (i < tokens.Count && tokens[i].IsAny("DISTINCT", "UNIQUE", "ALL"))
                i++;
            int itemStart = i;
            for (depth = 0; i <= tokens.Count; i++)
            {
                bool end = i == tokens.Count || (depth == 0 && tokens[i].Is("FROM"));
                if (end || (depth == 0 && tokens[i].Type == SqlTokenType.COMMA))
                {
                    var item = tokens.GetRange(itemStart, i - itemStart);
                    var last = item.LastOrDefault();
                    if (last != null)
                        names.Add(last.IsWord && (item.Count == 1 || item[item.Count - 2].IsWord || item[item.Count - 2].Type == SqlTokenType.DOT || item[item.Count - 2].Type == SqlTokenType.RPAREN || item[item.Count - 2].Type == SqlTokenType.STRING)
                            ? last.Word
                            : c.Text(queryStart + itemStart, queryStart + i).ToUpperInvariant());
                    if (end)
                        break;
                    itemStart = i + 1;
                    continue;
                }
                depth += tokens[i].Type == SqlTokenType.LPAREN ? 1 : tokens[i].Type == SqlTokenType.RPAREN ? -1 : 0;
            }
            return names;
        }

        #region Statements

        private static CreateIndexStatement ParseCreateIndex(Cursor c)
        {
            var index = new CreateIndexStatement();
            c.Expect("CREATE");
            index.Unique = c.Accept("UNIQUE");
            index.Bitmap = c.Accept("BITMAP");
            c.Expect("INDEX");
            var name = c.ReadName();
            index.Schema = name.Schema;
            index.Name = name.Name;
            c.Expect("ON");
            var clause = new IndexClause();
            index.OnCluster = c.Accept("CLUSTER");
            var target = c.ReadName();
            clause.TargetSchema = target.Schema;
            clause.TargetName = target.Name;
            if (!index.OnCluster)
            {
                if (c.Peek().IsWord)
                    c.Next(); // table alias
                c.ExpectPunct(SqlTokenType.LPAREN);
                do
                {
                    clause.Columns.Add(ParseIndexColumn(c));
                } while (c.AcceptPunct(SqlTokenType.COMMA));
                c.ExpectPunct(SqlTokenType.RPAREN);
            }
            var properties = ParseIndexProperties(c);
            index.Unusable = properties.Unusable;
            clause.Properties = properties;
            index.Clause = clause;
            return index;
        }

        private static Tuple<IColumnName, Order> ParseIndexColumn(Cursor c)
        {
            int start = c.Position;
            int depth = 0;
            while (!c.AtEnd)
            {
                var t = c.Peek();
                if (depth == 0 && (t.Type == SqlTokenType.COMMA || t.Type == SqlTokenType.RPAREN || t.IsAny("ASC", "DESC")))
                    break;
                if (t.Type == SqlTokenType.LPAREN) depth++;
                if (t.Type == SqlTokenType.RPAREN) depth--;
                c.Next();
            }
            int end = c.Position;
            var order = c.Accept("DESC") ? Order.DESC : Order.ASC;
            c.Accept("ASC");
            var column = new ColumnName();
            var parts = c.Tokens(start, end);
            // A column is a name or a dotted name (table.column); anything else is an expression.
            if (parts.Count % 2 == 1 && parts.Where((t, i) => i % 2 == 0 ? t.IsWord : t.Type == SqlTokenType.DOT).Count() == parts.Count && parts.Count <= 5)
            {
                column.ShortName = parts[parts.Count - 1].Word;
                if (parts.Count == 3)
                    column.Parent = new ObjectName(null, parts[0].Word);
                else if (parts.Count == 5)
                    column.Parent = new ObjectName(parts[0].Word, parts[2].Word);
            }
            else
            {
                column.Expression = c.Span(start, end);
                column.ShortName = c.Text(start, end);
            }
            return Tuple.Create((IColumnName)column, order);
        }

        private static PhysicalProperties ParseIndexProperties(Cursor c)
        {
            var properties = new PhysicalProperties();
            while (!c.AtEnd && !c.IsPunct(SqlTokenType.RPAREN) && !c.IsPunct(SqlTokenType.COMMA) && !c.IsConstraintState())
            {
                if (ParseSegmentAttribute(c, properties))
                    continue;
                if (c.Accept("REVERSE"))
                    properties.Reverse = true;
                else if (c.Accept("INVISIBLE"))
                    properties.Visible = false;
                else if (c.Accept("UNUSABLE"))
                    properties.Unusable = true;
                else if (c.Accept("LOCAL"))
                {
                    if (c.IsPunct(SqlTokenType.LPAREN))
                        throw c.Error("LOCAL without a partition list (index partition lists are not supported)");
                    properties.GlobalLocalPartition = new LocalPartitioning();
                }
                else if (c.Accept("INDEXTYPE"))
                {
                    c.Expect("IS");
                    properties.DomainIndexType = c.ReadName();
                    if (c.Accept("PARAMETERS"))
                    {
                        c.ExpectPunct(SqlTokenType.LPAREN);
                        properties.DomainParameters = c.Next().Text;
                        c.ExpectPunct(SqlTokenType.RPAREN);
                    }
                }
                else if (c.Accept("INDEXING"))
                    properties.Indexing = c.Next().Word;
                else if (c.Accept("COMPUTE"))
                    c.Expect("STATISTICS");
                else if (!c.AcceptAny("VISIBLE", "NOSORT", "ONLINE", "NOREVERSE"))
                    throw c.Error("an index property");
            }
            return properties;
        }

        /// <summary>Reads one physical attribute shared by tables and indexes, if the cursor is on one.</summary>
        private static bool ParseSegmentAttribute(Cursor c, PhysicalProperties properties)
        {
            if (c.Accept("TABLESPACE"))
                properties.Tablespace = c.ReadIdentifier();
            else if (c.Accept("PCTFREE"))
                properties.PctFree = (byte)c.ReadNumber();
            else if (c.Accept("PCTUSED"))
                properties.PctUsed = (byte)c.ReadNumber();
            else if (c.Accept("INITRANS"))
                properties.IniTrans = (byte)c.ReadNumber();
            else if (c.Accept("MAXTRANS"))
                c.ReadNumber();
            else if (c.Accept("LOGGING"))
                properties.Logging = true;
            else if (c.Accept("NOLOGGING"))
                properties.Logging = false;
            else if (c.Accept("NOCOMPRESS"))
                properties.Compression = new ParsedNodes.Compression { CompressionLevel = "NOCOMPRESS" };
            else if (c.IsAny("COMPRESS", "ROW", "COLUMN") && (c.Peek().Is("COMPRESS") || c.Peek(1).Is("STORE")))
            {
                int start = c.Position;
                var compression = new ParsedNodes.Compression();
                c.Accept("ROW", "STORE");
                c.Accept("COLUMN", "STORE");
                c.Expect("COMPRESS");
                if (c.Peek().Type == SqlTokenType.INT)
                    compression.KeyCompression = (byte)c.ReadNumber();
                else
                    while (c.IsAny("BASIC", "ADVANCED", "FOR", "OLTP", "QUERY", "ARCHIVE", "LOW", "HIGH"))
                        c.Next();
                compression.CompressionLevel = string.Join(" ", c.Tokens(start, c.Position).Select(t => t.Word));
                properties.Compression = compression;
            }
            else if (c.Accept("PARALLEL"))
                properties.ParallelDegree = c.Peek().Type == SqlTokenType.INT ? (short)c.ReadNumber() : (short?)null;
            else if (c.Accept("NOPARALLEL"))
                properties.ParallelDegree = 1;
            else if (c.Accept("STORAGE"))
                properties.StorageClause = ParseStorageClause(c);
            else
                return false;
            return true;
        }

        private static StorageClause ParseStorageClause(Cursor c)
        {
            var storage = new StorageClause();
            c.ExpectPunct(SqlTokenType.LPAREN);
            while (!c.AcceptPunct(SqlTokenType.RPAREN))
            {
                if (c.Accept("INITIAL"))
                    storage.InitialExtent = c.ReadSize();
                else if (c.Accept("NEXT"))
                    storage.NextExtent = c.ReadSize();
                else if (c.Accept("MINEXTENTS"))
                    storage.MinExtents = c.ReadNumber();
                else if (c.Accept("MAXEXTENTS"))
                    storage.MaxExtents = c.Accept("UNLIMITED") ? 2147483645m : c.ReadNumber();
                else if (c.Accept("PCTINCREASE"))
                    storage.PctIncrease = (byte)c.ReadNumber();
                else if (c.Accept("FREELISTS"))
                    storage.FreeLists = c.ReadNumber();
                else if (c.Accept("FREELIST"))
                {
                    c.Expect("GROUPS");
                    storage.FreeListGroups = c.ReadNumber();
                }
                else if (c.Accept("BUFFER_POOL"))
                    storage.BufferPool = c.Next().Word;
                else if (c.AcceptAny("FLASH_CACHE", "CELL_FLASH_CACHE"))
                    c.Next();
                else
                    throw c.Error("a storage option");
            }
            return storage;
        }

        private static void ParseTableProperties(Cursor c, CreateTableStatement table)
        {
            var physical = table.PhysicalProperties;
            var properties = table.Properties;
            while (!c.AtEnd)
            {
                if (ParseSegmentAttribute(c, physical))
                {
                    properties.ParallelDegree = physical.ParallelDegree;
                    continue;
                }
                if (c.Accept("ON"))
                {
                    c.Expect("COMMIT");
                    table.PreserveDataOnCommit = c.Accept("PRESERVE");
                    if (!table.PreserveDataOnCommit)
                        c.Expect("DELETE");
                    c.Expect("ROWS");
                }
                else if (c.Accept("ORGANIZATION"))
                {
                    if (c.Accept("INDEX"))
                        physical.IndexOrganization = true;
                    else if (c.Accept("EXTERNAL"))
                        throw c.Error("HEAP or INDEX organization (external tables are not supported)");
                    else
                        c.Expect("HEAP");
                }
                else if (c.Accept("SEGMENT"))
                {
                    c.Expect("CREATION");
                    if (!c.AcceptAny("IMMEDIATE", "DEFERRED"))
                        throw c.Error("IMMEDIATE or DEFERRED");
                }
                else if (c.Accept("CACHE"))
                    properties.Cache = true;
                else if (c.Accept("ROWDEPENDENCIES"))
                    properties.RowDependencies = true;
                else if (c.Accept("ENABLE", "ROW", "MOVEMENT"))
                    properties.RowMovement = true;
                else if (c.Accept("DISABLE", "ROW", "MOVEMENT"))
                    properties.RowMovement = false;
                else if (c.Accept("ROW", "ARCHIVAL"))
                    properties.RowArchival = true;
                else if (c.Accept("PCTTHRESHOLD"))
                    physical.PctThreshold = (byte)c.ReadNumber();
                else if (!c.AcceptAny("NOCACHE", "NOROWDEPENDENCIES", "MONITORING", "NOMONITORING", "NOMAPPING"))
                    throw c.Error("a table property");
            }
        }

        private static ColumnDefinition ParseColumn(Cursor c, CreateTableStatement table)
        {
            var column = new ColumnDefinition { Name = c.ReadIdentifier() };
            ParseDatatype(c, column);
            while (!c.AtEnd && !c.IsPunct(SqlTokenType.COMMA) && !c.IsPunct(SqlTokenType.RPAREN))
            {
                if (c.Accept("SORT"))
                    continue;
                if (c.Accept("INVISIBLE"))
                    column.Invisible = true;
                else if (c.Accept("VISIBLE"))
                    column.Invisible = false;
                else if (c.Accept("COLLATE"))
                    column.Collation = c.ReadIdentifier();
                else if (c.Accept("DEFAULT"))
                {
                    if (c.Accept("ON"))
                    {
                        c.Expect("NULL");
                        column.DefaultOnNull = true;
                    }
                    column.Expression = c.ReadExpression("NOT", "NULL", "CONSTRAINT", "PRIMARY", "UNIQUE", "CHECK", "REFERENCES", "ENABLE", "DISABLE", "INVISIBLE", "VISIBLE", "ENCRYPT");
                }
                else if (c.Accept("GENERATED"))
                {
                    if (c.Accept("ALWAYS") || c.IsAny("AS"))
                        column.IdentityAlways = true;
                    else
                    {
                        c.Expect("BY");
                        c.Expect("DEFAULT");
                        if (c.Accept("ON"))
                        {
                            c.Expect("NULL");
                            column.IdentityDefaultOnNull = true;
                        }
                        else
                            column.IdentityDefault = true;
                    }
                    c.Expect("AS");
                    if (c.Accept("IDENTITY"))
                        column.IdentitySequence = ParseIdentityOptions(c);
                    else
                    {
                        column.IdentityAlways = false;
                        ParseVirtual(c, column);
                    }
                }
                else if (c.Accept("AS"))
                    ParseVirtual(c, column);
                else if (c.Accept("ENCRYPT"))
                {
                    column.Encrypt = true;
                    column.Salt = true;
                    // Oracle's defaults, which the column scripter leaves out
                    column.EncryptAlgorithm = c.Accept("USING") ? c.ReadString() : "AES192";
                    column.IntegrityAlgorithm = c.Peek().Type == SqlTokenType.STRING ? c.ReadString() : "SHA-1";
                    if (c.Accept("NO", "SALT"))
                        column.Salt = false;
                    c.Accept("SALT");
                }
                else if (c.Accept("EVALUATE", "USING", "EDITION"))
                    column.EvaluateUsing = c.ReadIdentifier();
                else if (c.Accept("UNUSABLE", "BEFORE", "EDITION"))
                    column.UnusableBefore = c.ReadIdentifier();
                else if (c.Accept("UNUSABLE", "BEGINNING", "WITH", "EDITION"))
                    column.UnusableBeginningWith = c.ReadIdentifier();
                else if (c.Accept("NULL"))
                    column.Nullable = true;
                else
                {
                    var constraint = ParseConstraint(c, column.Name, column);
                    if (constraint.IsNotNull)
                    {
                        column.Nullable = false;
                        column.NotNullConstraint = constraint;
                    }
                    else if (constraint.CheckConstraint)
                        column.InlineConstraints.Add(constraint);
                    else
                        table.Constraints.Add(constraint);
                }
            }
            return column;
        }

        private static void ParseVirtual(Cursor c, ColumnDefinition column)
        {
            c.ExpectPunct(SqlTokenType.LPAREN);
            int start = c.Position;
            c.SkipToClosingParen();
            column.Expression = c.Span(start, c.Position);
            c.ExpectPunct(SqlTokenType.RPAREN);
            column.Virtual = true;
            c.Accept("VIRTUAL");
        }

        private static SequenceStatement ParseIdentityOptions(Cursor c)
        {
            var sequence = new SequenceStatement();
            if (!c.AcceptPunct(SqlTokenType.LPAREN))
                return sequence;
            while (!c.AcceptPunct(SqlTokenType.RPAREN))
            {
                if (!AcceptSequenceOption(c, sequence, true))
                    throw c.Error("an identity option");
            }
            return sequence;
        }

        /// <summary>
        /// Reads one option that CREATE SEQUENCE and an identity column share; false when the next
        /// words are none of them. START WITH LIMIT VALUE is an identity column's form only.
        /// </summary>
        private static bool AcceptSequenceOption(Cursor c, SequenceStatement sequence, bool isIdentity)
        {
            if (c.Accept("INCREMENT", "BY"))
                sequence.IncrementBy = c.ReadNumber();
            else if (c.Accept("START", "WITH"))
                sequence.ExplicitStartWith = isIdentity && c.Accept("LIMIT", "VALUE") ? (decimal?)null : c.ReadNumber();
            else if (c.Accept("MAXVALUE"))
                sequence.ExplicitMaxValue = c.ReadNumber();
            else if (c.Accept("MINVALUE"))
                sequence.ExplicitMinValue = c.ReadNumber();
            else if (c.Accept("CACHE"))
                sequence.CacheSize = c.ReadNumber();
            else if (c.Accept("NOCACHE"))
                sequence.CacheSize = 0;
            else if (c.Accept("CYCLE"))
                sequence.Cycle = true;
            else if (c.Accept("ORDER"))
                sequence.Order = true;
            else if (c.Accept("KEEP"))
                sequence.Keep = true;
            else
                return c.AcceptAny("NOMAXVALUE", "NOMINVALUE", "NOCYCLE", "NOORDER", "NOKEEP");
            return true;
        }

        private static readonly HashSet<string> s_TypeContinuations = new HashSet<string>
        {
            "WITH", "LOCAL", "TIME", "ZONE", "TO", "MONTH", "SECOND", "VARYING", "PRECISION"
        };

        private static void ParseDatatype(Cursor c, ColumnDefinition column)
        {
            bool isRef = c.Accept("REF");
            int start = c.Position;
            var words = new List<string>();
            var numbers = new List<List<string>>();
            while (true)
            {
                var t = c.Next();
                if (!t.IsWord)
                    throw c.Error("a datatype", t);
                words.Add(t.Word);
                var args = new List<string>();
                if (c.AcceptPunct(SqlTokenType.LPAREN))
                {
                    while (!c.AcceptPunct(SqlTokenType.RPAREN))
                    {
                        var a = c.Next();
                        if (a.Type == SqlTokenType.EOF)
                            throw c.Error(")", a);
                        if (a.Type != SqlTokenType.COMMA)
                            args.Add(a.Word);
                    }
                }
                numbers.Add(args);
                var next = c.Peek();
                bool continues = next.IsWord && (s_TypeContinuations.Contains(next.Word)
                                 || (t.Word == "LONG" && next.Is("RAW"))
                                 || (t.Word == "INTERVAL" && next.IsAny("YEAR", "DAY"))
                                 || (t.Word == "NATIONAL" && next.IsAny("CHAR", "CHARACTER")));
                if (!continues && next.Type == SqlTokenType.DOT)
                {
                    c.Next();
                    continue;
                }
                if (!continues)
                    break;
            }
            var typeName = string.Join(" ", words);
            var oracleType = OracleTypeParser.GetOracleType(typeName);
            if (oracleType == OracleType.Other || isRef)
            {
                var parts = c.Tokens(start, c.Position).Where(t => t.IsWord).Select(t => t.Word).ToList();
                column.ObjectDatatype = new ParsedDatatype
                {
                    Name = parts.Count > 1 ? new ObjectName(parts[0], parts[1]) : new ObjectName(null, parts[0]),
                    Ref = isRef
                };
                return;
            }
            var datatype = new ParsedNodes.Datatype { Type = typeName };
            Func<int, int, int?> number = (word, arg) =>
                numbers[word].Count > arg && numbers[word][arg] != "*" ? int.Parse(numbers[word][arg], CultureInfo.InvariantCulture) : (int?)null;
            switch (oracleType)
            {
                case OracleType.Number:
                    datatype.Precision = number(0, 0);
                    datatype.Scale = number(0, 1) ?? (words[0].StartsWith("INT") || words[0] == "SMALLINT" || numbers[0].Count > 0 ? 0 : (int?)null);
                    break;
                case OracleType.Float:
                    datatype.Precision = number(0, 0);
                    break;
                case OracleType.Timestamp:
                case OracleType.TimestampTZ:
                case OracleType.TimestampLTZ:
                    datatype.Scale = number(0, 0);
                    break;
                case OracleType.IntervalYear:
                case OracleType.IntervalDay:
                    datatype.Precision = number(1, 0);
                    datatype.Scale = numbers.Count > 3 ? number(3, 0) : null;
                    break;
                default:
                    datatype.Size = number(0, 0);
                    if (numbers[0].Count > 1)
                        datatype.LengthInChars = numbers[0][1] == "CHAR";
                    break;
            }
            column.DataType = datatype;
        }

        /// <summary>
        /// An inline (column) or out-of-line constraint with its state. For an inline constraint
        /// the column is its one column.
        /// </summary>
        private static Constraint ParseConstraint(Cursor c, string inlineColumn, ColumnDefinition column)
        {
            var constraint = new Constraint();
            if (c.Accept("CONSTRAINT"))
                constraint.Name = c.ReadIdentifier();
            if (c.Accept("NOT"))
            {
                c.Expect("NULL");
                constraint.IsNotNull = true;
                constraint.CheckConstraint = true;
            }
            else if (c.Accept("PRIMARY"))
            {
                c.Expect("KEY");
                constraint.PrimaryKey = true;
                ReadConstraintColumns(c, constraint.PotentialColumns, inlineColumn);
            }
            else if (c.Accept("UNIQUE"))
            {
                constraint.Unique = true;
                ReadConstraintColumns(c, constraint.PotentialColumns, inlineColumn);
            }
            else if (c.Accept("CHECK"))
            {
                constraint.CheckConstraint = true;
                c.ExpectPunct(SqlTokenType.LPAREN);
                int start = c.Position;
                c.SkipToClosingParen();
                constraint.Condition = c.Span(start, c.Position);
                constraint.PotentialColumns.AddRange(c.Tokens(start, c.Position).Where(t => t.Type == SqlTokenType.IDENTIFIER).Select(t => t.Word).Distinct());
                c.ExpectPunct(SqlTokenType.RPAREN);
            }
            else if (c.IsAny("FOREIGN", "REFERENCES"))
            {
                if (c.Accept("FOREIGN"))
                {
                    c.Expect("KEY");
                    ReadConstraintColumns(c, constraint.PotentialColumns, null);
                }
                else
                    constraint.PotentialColumns.Add(inlineColumn);
                c.Expect("REFERENCES");
                var fk = new ForeignKeyProperties();
                var referenced = c.ReadName();
                fk.ReferencedSchema = referenced.Schema;
                fk.ReferencedName = referenced.Name;
                if (c.IsPunct(SqlTokenType.LPAREN))
                    ReadConstraintColumns(c, fk.ReferencedColumns, null);
                if (c.Accept("ON", "DELETE"))
                {
                    if (c.Accept("CASCADE"))
                        fk.OnDeleteCascade = true;
                    else
                    {
                        c.Expect("SET");
                        c.Expect("NULL");
                        fk.OnDeleteSetNull = true;
                    }
                }
                constraint.ForeignKeyProperties = fk;
            }
            else
                throw c.Error(column == null ? "a constraint" : "a column property or constraint");

            while (c.IsConstraintState())
            {
                if (c.Accept("ENABLE"))
                    constraint.Enabled = true;
                else if (c.Accept("DISABLE"))
                    constraint.Enabled = false;
                else if (c.Accept("VALIDATE"))
                    constraint.ExplicitValidated = true;
                else if (c.Accept("NOVALIDATE"))
                    constraint.ExplicitValidated = false;
                else if (c.Accept("RELY"))
                    constraint.Rely = true;
                else if (c.Accept("NORELY"))
                    constraint.Rely = false;
                else if (c.Accept("DEFERRABLE"))
                    constraint.Deferrable = true;
                else if (c.Accept("NOT", "DEFERRABLE"))
                    constraint.Deferrable = false;
                else if (c.Accept("INITIALLY"))
                    constraint.InitiallyDeferred = c.Accept("DEFERRED") || !c.AcceptAny("IMMEDIATE");
                else if (c.Accept("USING", "INDEX"))
                {
                    if (c.AcceptPunct(SqlTokenType.LPAREN))
                    {
                        constraint.InlineIndex = ParseCreateIndex(c);
                        c.ExpectPunct(SqlTokenType.RPAREN);
                    }
                    else if (c.Peek().IsWord && !c.IsIndexProperty())
                    {
                        var index = c.ReadName();
                        constraint.DependencyIndexSchema = index.Schema;
                        constraint.DependencyIndexName = index.Name;
                    }
                    else
                    {
                        var properties = ParseIndexProperties(c);
                        constraint.IndexProperties = properties;
                        constraint.Unusable = properties.Unusable;
                    }
                }
            }
            return constraint;
        }

        private static void ReadConstraintColumns(Cursor c, List<string> columns, string inlineColumn)
        {
            if (inlineColumn != null)
            {
                columns.Add(inlineColumn);
                return;
            }
            c.ExpectPunct(SqlTokenType.LPAREN);
            do
            {
                columns.Add(c.ReadIdentifier());
            } while (c.AcceptPunct(SqlTokenType.COMMA));
            c.ExpectPunct(SqlTokenType.RPAREN);
        }

        /// <summary>COMMENT ON TABLE|VIEW|COLUMN name IS 'text' (COMMENT already read).</summary>
        private static void ParseComment(Cursor c, List<IColumnComment> columnComments, Action<string> setObjectComment)
        {
            c.Expect("ON");
            if (c.Accept("COLUMN"))
            {
                var parts = c.ReadDottedName();
                c.Expect("IS");
                columnComments.Add(new ColumnComment { ColumnName = parts[parts.Count - 1], Comment = c.ReadString() });
            }
            else
            {
                if (!c.AcceptAny("TABLE", "VIEW", "MATERIALIZED"))
                    throw c.Error("TABLE, VIEW or COLUMN");
                c.Accept("VIEW");
                c.ReadName();
                c.Expect("IS");
                setObjectComment(c.ReadString());
            }
        }

        /// <summary>ALTER TABLE name ADD constraint | ENABLE/DISABLE TABLE LOCK | READ ONLY (ALTER TABLE already read).</summary>
        private static void ParseAlterTable(Cursor c, CreateTableStatement table)
        {
            var name = c.ReadName();
            if (name.Schema == null)
                name = new ObjectName(table.Schema, name.Name);
            if (c.Accept("ADD"))
            {
                bool parenthesized = c.AcceptPunct(SqlTokenType.LPAREN);
                do
                {
                    table.Alters.AlterAddConstraintStatements.Add(new AlterAddConstraintStatement
                    {
                        TableName = name,
                        Constraint = ParseConstraint(c, null, null)
                    });
                } while (parenthesized && c.AcceptPunct(SqlTokenType.COMMA));
                if (parenthesized)
                    c.ExpectPunct(SqlTokenType.RPAREN);
            }
            else if (c.Accept("DISABLE", "TABLE", "LOCK"))
                table.Alters.TableLock = false;
            else if (c.Accept("ENABLE", "TABLE", "LOCK"))
                table.Alters.TableLock = true;
            else if (c.Accept("READ", "ONLY"))
                table.Alters.ReadOnly = true;
            else
                throw c.Error("ADD, ENABLE/DISABLE TABLE LOCK or READ ONLY");
        }

        /// <summary>ALTER INDEX name UNUSABLE | RENAME TO name | PARALLEL n | NOPARALLEL (ALTER INDEX already read).</summary>
        private static AlterIndexStatement ParseAlterIndex(Cursor c)
        {
            var alter = new AlterIndexStatement { IndexName = c.ReadName(), ParallelDegree = 1, ParallelInstances = 1 };
            if (c.Accept("UNUSABLE"))
                alter.Unusable = true;
            else if (c.Accept("RENAME", "TO"))
                alter.IndexRename = c.ReadIdentifier();
            else if (c.Accept("PARALLEL"))
                alter.ParallelDegree = (short)c.ReadNumber();
            else if (!c.AcceptAny("NOPARALLEL"))
                throw c.Error("UNUSABLE, RENAME TO or PARALLEL");
            return alter;
        }

        #endregion

        #region Tokens

        /// <summary>
        /// The file's statements, each a cursor over its tokens up to (not including) its ';'. A
        /// lone '/' between statements (the SQL*Plus terminator) is dropped.
        /// </summary>
        internal static List<Cursor> Statements(string sql)
        {
            var statements = new List<Cursor>();
            var current = new List<Tok>();
            using (var lexer = new SimpleSqlLexer(sql, SqlLexerOptions.SkipUnknownStrings))
            {
                while (lexer.MoveNext())
                {
                    var token = new Tok(lexer.Current, sql);
                    if (token.Type == SqlTokenType.SEMICOLON)
                    {
                        if (current.Count > 0)
                            statements.Add(new Cursor(sql, current));
                        current = new List<Tok>();
                    }
                    else if (!(token.Type == SqlTokenType.SLASH && current.Count == 0))
                        current.Add(token);
                }
            }
            if (current.Count > 0)
                statements.Add(new Cursor(sql, current));
            if (statements.Count == 0)
                throw new SqlParseException("The script holds no statement.");
            return statements;
        }

        /// <summary>
        /// The file's blocks, split at the SQL*Plus '/' lines (a '/' alone on its line), each a
        /// cursor over all its tokens, ';' included: the form PL/SQL units are written in.
        /// </summary>
        internal static List<Cursor> Blocks(string sql)
        {
            var blocks = new List<Cursor>();
            var current = new List<Tok>();
            using (var lexer = new SimpleSqlLexer(sql, SqlLexerOptions.SkipUnknownStrings))
            {
                while (lexer.MoveNext())
                {
                    var token = new Tok(lexer.Current, sql);
                    if (token.Type == SqlTokenType.SLASH && IsAloneOnLine(sql, token.Start.Offset))
                    {
                        if (current.Count > 0)
                            blocks.Add(new Cursor(sql, current));
                        current = new List<Tok>();
                    }
                    else
                        current.Add(token);
                }
            }
            if (current.Count > 0)
                blocks.Add(new Cursor(sql, current));
            if (blocks.Count == 0)
                throw new SqlParseException("The script holds no statement.");
            return blocks;
        }

        private static bool IsAloneOnLine(string sql, int offset)
        {
            for (int i = offset - 1; i >= 0 && sql[i] != '\n'; i--)
                if (!char.IsWhiteSpace(sql[i]))
                    return false;
            for (int i = offset + 1; i < sql.Length && sql[i] != '\n'; i++)
                if (!char.IsWhiteSpace(sql[i]))
                    return false;
            return true;
        }

        internal sealed class Tok
        {
            public Tok(Token<ScriptPosition> token, string sql)
            {
                Type = token.Type;
                Start = token.Start;
                End = token.Type == SqlTokenType.EOF ? sql.Length : token.End.Offset + 1;
                Quoted = Type == SqlTokenType.IDENTIFIER && Start.Offset < sql.Length && sql[Start.Offset] == '"';
                Text = token.Text ?? (End > Start.Offset ? sql.Substring(Start.Offset, End - Start.Offset) : string.Empty);
                Word = Quoted || Type == SqlTokenType.STRING ? Text : Text.ToUpperInvariant();
            }

            public SqlTokenType Type { get; }
            public ScriptPosition Start { get; }
            public int End { get; }
            public bool Quoted { get; }
            public string Text { get; }
            /// <summary>An unquoted word upper case; a quoted name or a string as written.</summary>
            public string Word { get; }

            public bool IsPunctuation => Type >= SqlTokenType.EQ && Type < SqlTokenType.CHAR;
            public bool IsWord => Type == SqlTokenType.IDENTIFIER || Type >= SqlTokenType.CHAR;
            public bool Is(string word) => IsWord && !Quoted && Word == word;
            public bool IsAny(params string[] words) => words.Any(Is);
            public override string ToString() => Type == SqlTokenType.EOF ? "the end of the statement" : "'" + Text + "'";
        }

        internal sealed class Cursor
        {
            private readonly string m_Sql;
            private readonly List<Tok> m_Tokens;
            private readonly Tok m_End;

            public Cursor(string sql, List<Tok> tokens)
            {
                m_Sql = sql;
                m_Tokens = tokens;
                var last = tokens[tokens.Count - 1];
                m_End = new Tok(new Token<ScriptPosition>(SqlTokenType.EOF, last.Start, last.Start, string.Empty), sql);
            }

            public int Position { get; private set; }
            public int Count => m_Tokens.Count;
            public bool AtEnd => Position >= m_Tokens.Count;
            public Tok Peek(int ahead = 0) => Position + ahead < m_Tokens.Count ? m_Tokens[Position + ahead] : m_End;

            public Tok Next()
            {
                var t = Peek();
                if (!AtEnd)
                    Position++;
                return t;
            }

            public bool IsAny(params string[] words) => Peek().IsAny(words);
            public bool IsPunct(SqlTokenType type) => Peek().Type == type;

            /// <summary>Moves past the words when the next tokens are exactly these words.</summary>
            public bool Accept(params string[] words)
            {
                for (int i = 0; i < words.Length; i++)
                    if (!Peek(i).Is(words[i]))
                        return false;
                Position += words.Length;
                return true;
            }

            public bool AcceptAny(params string[] words)
            {
                if (!Peek().IsAny(words))
                    return false;
                Position++;
                return true;
            }

            public bool AcceptPunct(SqlTokenType type)
            {
                if (Peek().Type != type)
                    return false;
                Position++;
                return true;
            }

            public void Expect(string word)
            {
                if (!Accept(word))
                    throw Error(word);
            }

            public void ExpectPunct(SqlTokenType type)
            {
                if (!AcceptPunct(type))
                    throw Error(type == SqlTokenType.LPAREN ? "(" : type == SqlTokenType.RPAREN ? ")" : type.ToString());
            }

            public void ExpectEnd()
            {
                if (!AtEnd)
                    throw Error("the end of the statement");
            }

            public bool IsConstraintState() =>
                IsAny("ENABLE", "DISABLE", "VALIDATE", "NOVALIDATE", "RELY", "NORELY", "DEFERRABLE", "INITIALLY", "USING")
                || (Peek().Is("NOT") && Peek(1).Is("DEFERRABLE"));

            public bool IsIndexProperty() =>
                IsAny("TABLESPACE", "PCTFREE", "INITRANS", "MAXTRANS", "LOGGING", "NOLOGGING", "COMPRESS", "NOCOMPRESS", "STORAGE",
                      "LOCAL", "GLOBAL", "REVERSE", "VISIBLE", "INVISIBLE", "PARALLEL", "NOPARALLEL", "COMPUTE", "ONLINE", "NOSORT", "UNUSABLE");

            public string ReadIdentifier()
            {
                var t = Next();
                if (!t.IsWord)
                    throw Error("a name", t);
                return t.Word;
            }

            public List<string> ReadDottedName()
            {
                var parts = new List<string> { ReadIdentifier() };
                while (AcceptPunct(SqlTokenType.DOT))
                    parts.Add(ReadIdentifier());
                return parts;
            }

            public ObjectName ReadName()
            {
                var parts = ReadDottedName();
                if (parts.Count > 2)
                    throw Error("[schema.]name");
                return parts.Count == 2 ? new ObjectName(parts[0], parts[1]) : new ObjectName(null, parts[0]);
            }

            public decimal ReadNumber()
            {
                var t = Next();
                decimal value;
                if ((t.Type != SqlTokenType.INT && t.Type != SqlTokenType.NUM) ||
                    !decimal.TryParse(t.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    throw Error("a number", t);
                return value;
            }

            /// <summary>A number of bytes with an optional K/M/G/T unit.</summary>
            public decimal ReadSize()
            {
                var value = ReadNumber();
                var units = "KMGTPE";
                if (Peek().Type == SqlTokenType.IDENTIFIER && Peek().Word.Length == 1 && units.Contains(Peek().Word))
                    value *= (decimal)Math.Pow(1024, units.IndexOf(Next().Word, StringComparison.Ordinal) + 1);
                return value;
            }

            public string ReadString()
            {
                var t = Next();
                if (t.Type != SqlTokenType.STRING)
                    throw Error("a quoted string", t);
                return t.Text;
            }

            /// <summary>Moves to the ')' that closes the '(' just read.</summary>
            public void SkipToClosingParen()
            {
                int depth = 0;
                while (!AtEnd)
                {
                    var t = Peek();
                    if (t.Type == SqlTokenType.RPAREN && depth-- == 0)
                        return;
                    if (t.Type == SqlTokenType.LPAREN)
                        depth++;
                    Next();
                }
                throw Error(")");
            }

            /// <summary>An expression up to a ',' or ')' at its own level, or one of the stop words.</summary>
            public TextSpan ReadExpression(params string[] stopWords)
            {
                int start = Position;
                int depth = 0;
                while (!AtEnd)
                {
                    var t = Peek();
                    if (depth == 0 && (t.Type == SqlTokenType.COMMA || t.Type == SqlTokenType.RPAREN || t.IsAny(stopWords)))
                        break;
                    if (t.Type == SqlTokenType.LPAREN) depth++;
                    if (t.Type == SqlTokenType.RPAREN) depth--;
                    Next();
                }
                if (Position == start)
                    throw Error("an expression");
                return Span(start, Position);
            }

            public List<Tok> Tokens(int start, int end) => m_Tokens.GetRange(start, end - start);

            public TextSpan Span(int start, int end)
            {
                if (end <= start)
                    return new TextSpan();
                int from = m_Tokens[start].Start.Offset;
                int to = m_Tokens[end - 1].End;
                // A string literal's token ends on its closing quote.
                return new TextSpan { Start = from, Length = to - from };
            }

            public string Text(int start, int end) => Span(start, end).Of(m_Sql);

            public SqlParseException Error(string expected, Tok found = null)
            {
                found = found ?? Peek();
                return new SqlParseException(string.Format(CultureInfo.InvariantCulture,
                    "Line {0}, column {1}: expected {2} but found {3}.",
                    found.Start.Line + 1, found.Start.Column + 1, expected, found));
            }
        }

        #endregion
    }
}
