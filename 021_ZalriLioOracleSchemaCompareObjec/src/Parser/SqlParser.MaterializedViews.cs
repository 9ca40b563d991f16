using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.SchemaCompare.Parser.ParsedNodes;

namespace ZalriLio.Oracle.SchemaCompare.Parser
{
    // Materialized views and materialized view logs.
    public partial class SqlParser
    {
        private sealed class MaterializedView : ICreateMaterializedViewStatement
        {
            public IObjectName Name { get; set; }
            public string Query { get; set; }
            public string MaterializedViewComment { get; set; }
            public bool NoIndex { get; set; }
            public string BuildMode { get; set; } = "IMMEDIATE";
            public bool Updatable { get; set; }
            public TextSpan NextSpan { get; set; }
            public TextSpan StartSpan { get; set; }
            public string Next(string sourceFile) => NextSpan.Of(sourceFile);
            public string Start(string sourceFile) => StartSpan.Of(sourceFile);
            public bool RewriteEnabled { get; set; }
            public bool ReducedPrecision { get; set; }
            public bool EnforcedConstraints { get; set; } = true;
            public string RefreshMode { get; set; } = "ON DEMAND";
            public string RefreshMethod { get; set; } = "FORCE";
            public string RefreshKey { get; set; } = "PRIMARY KEY";
            public short? ParallelDegree => PhysicalProperties.ParallelDegree;
            public short? ParallelInstances => PhysicalProperties.ParallelInstances;
            public bool Cache { get; set; }
            public string EvaluationEdition => null;
            public string UnusableBefore => null;
            public string UnusableBeginningWith => null;
            public bool IsSegmentDeferred { get; set; }
            public bool Compression => PhysicalProperties.Compression != null && PhysicalProperties.Compression.CompressionLevel != "NOCOMPRESS";
            public bool? CompressFor => Compression && PhysicalProperties.Compression.CompressionLevel.Contains(" FOR ");
            public bool? Iot => PhysicalProperties.IndexOrganization;
            public bool IsDropConstraint => false;
            public bool? InMemory => null;
            public string InMemoryPriority => null;
            public string InMemoryDistribute => null;
            public string InMemoryDuplicate => null;
            public string InMemoryMemCompress => null;
            public IEnumerable<IColumnInMemoryParameters> ColumnsInmem => null;
            public List<string> Columns { get; } = new List<string>();
            IEnumerable<string> ICreateMaterializedViewStatement.Columns => Columns;
            public List<IColumnComment> ColumnComments { get; } = new List<IColumnComment>();
            IEnumerable<IColumnComment> ICreateMaterializedViewStatement.ColumnComments => ColumnComments;
            public List<IConstraint> Constraints { get; } = new List<IConstraint>();
            IEnumerable<IConstraint> ICreateMaterializedViewStatement.Constraints => Constraints;
            public List<IObjectName> ReferencedTables { get; } = new List<IObjectName>();
            IEnumerable<IObjectName> ICreateMaterializedViewStatement.ReferencedTables => ReferencedTables;
            public TableProperties Properties { get; } = new TableProperties();
            IMaterializedViewProperties ICreateMaterializedViewStatement.Properties => Properties;
            public PhysicalProperties PhysicalProperties { get; } = new PhysicalProperties();
            ITablePhysicalProperties ICreateMaterializedViewStatement.PhysicalProperties => PhysicalProperties;
        }

        private sealed class MaterializedViewLog : ICreateMaterializedViewLogStatement
        {
            public IObjectName Name { get; set; }
            public IList<string> Columns { get; } = new List<string>();
            public bool? PrimaryKey { get; set; } = false;
            public bool? RowID { get; set; } = false;
            public bool? ObjectID { get; set; } = false;
            public bool? Sequence { get; set; } = false;
            public bool? CommitScn { get; set; } = false;
            public bool? IncludeNewValues { get; set; } = false;
            public string RefreshMode { get; set; }
            public string RefreshModeStagingLog { get; set; }
            public bool PurgeAsync { get; set; }
            public bool PurgeDeferred { get; set; }
            public TextSpan PurgeStartSpan { get; set; }
            public TextSpan PurgeIntervalSpan { get; set; }
            public string PurgeStart(string sourceFile) => PurgeStartSpan.Of(sourceFile);
            public string PurgeInterval(string sourceFile) => PurgeIntervalSpan.Of(sourceFile);
            public PhysicalProperties Physical { get; } = new PhysicalProperties();
            public short? ParallelDegree => Physical.ParallelDegree;
            public short? ParallelInstances => Physical.ParallelInstances;
            public string TablespaceId => Physical.Tablespace;
            public bool? Logging => Physical.Logging;
            public IEnumerable<KeyValuePair<string, decimal?>> StorageClause
            {
                get
                {
                    var s = Physical.StorageClause;
                    if (s == null)
                        return Enumerable.Empty<KeyValuePair<string, decimal?>>();
                    return new Dictionary<string, decimal?>
                    {
                        { "INITIAL", s.InitialExtent }, { "NEXT", s.NextExtent }, { "MINEXTENTS", s.MinExtents },
                        { "MAXEXTENTS", s.MaxExtents }, { "FREELISTS", s.FreeLists }, { "FREELIST GROUPS", s.FreeListGroups }
                    }.Where(x => x.Value.HasValue);
                }
            }
            public IEnumerable<KeyValuePair<string, decimal?>> PhysicalAttributes =>
                new Dictionary<string, decimal?> { { "PCTFREE", Physical.PctFree }, { "PCTUSED", Physical.PctUsed }, { "INITRANS", Physical.IniTrans } }
                    .Where(x => x.Value.HasValue);
        }

        /// <summary>
        /// CREATE MATERIALIZED VIEW [schema.]name [(columns, constraints)] [ON PREBUILT TABLE]
        /// [physical properties] [BUILD ...] [USING [NO] INDEX ...] [REFRESH ... | NEVER REFRESH]
        /// [FOR UPDATE] [ENABLE|DISABLE QUERY REWRITE] AS query, then its COMMENT statements.
        /// </summary>
        public ICreateMaterializedViewStatement ParseMaterializedView(string fileContents)
        {
            var statements = Statements(fileContents);
            var c = statements[0];
            var mv = new MaterializedView();
            c.Expect("CREATE");
            c.Expect("MATERIALIZED");
            c.Expect("VIEW");
            mv.Name = c.ReadName();
            if (c.AcceptPunct(SqlTokenType.LPAREN))
            {
                do
                {
                    if (c.IsAny("CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN"))
                        mv.Constraints.Add(ParseConstraint(c, null, null));
                    else
                        mv.Columns.Add(c.ReadIdentifier());
                } while (c.AcceptPunct(SqlTokenType.COMMA));
                c.ExpectPunct(SqlTokenType.RPAREN);
            }
            while (!c.Accept("AS"))
            {
                if (c.AtEnd)
                    throw c.Error("AS");
                if (ParseSegmentAttribute(c, mv.PhysicalProperties))
                    continue;
                if (c.Accept("ON", "PREBUILT", "TABLE"))
                {
                    mv.BuildMode = "PREBUILT";
                    if (c.Accept("WITH", "REDUCED", "PRECISION"))
                        mv.ReducedPrecision = true;
                    c.Accept("WITHOUT", "REDUCED", "PRECISION");
                }
                else if (c.Accept("BUILD"))
                    mv.BuildMode = c.Next().Word;
                else if (c.Accept("ORGANIZATION"))
                {
                    if (c.Accept("INDEX"))
                        mv.PhysicalProperties.IndexOrganization = true;
                    else
                        c.Expect("HEAP");
                }
                else if (c.Accept("SEGMENT", "CREATION"))
                    mv.IsSegmentDeferred = c.Accept("DEFERRED") || !c.AcceptAny("IMMEDIATE");
                else if (c.Accept("CACHE"))
                    mv.Cache = true;
                else if (c.Accept("USING", "NO", "INDEX"))
                    mv.NoIndex = true;
                else if (c.Accept("USING", "INDEX"))
                    ParseIndexProperties(c);
                else if (c.Accept("USING", "ENFORCED", "CONSTRAINTS"))
                    mv.EnforcedConstraints = true;
                else if (c.Accept("USING", "TRUSTED", "CONSTRAINTS"))
                    mv.EnforcedConstraints = false;
                else if (c.Accept("NEVER", "REFRESH"))
                {
                    mv.RefreshMethod = "NEVER";
                    mv.RefreshMode = "NEVER";
                }
                else if (c.Accept("REFRESH"))
                {
                    while (true)
                    {
                        if (c.IsAny("FAST", "COMPLETE", "FORCE"))
                            mv.RefreshMethod = c.Next().Word;
                        else if (c.Accept("ON"))
                            mv.RefreshMode = "ON " + c.Next().Word;
                        else if (c.Accept("START", "WITH"))
                            mv.StartSpan = c.ReadExpression("NEXT", "WITH", "USING", "FOR", "ENABLE", "DISABLE", "AS");
                        else if (c.Accept("NEXT"))
                            mv.NextSpan = c.ReadExpression("WITH", "USING", "FOR", "ENABLE", "DISABLE", "AS");
                        else if (c.Accept("WITH", "PRIMARY", "KEY"))
                            mv.RefreshKey = "PRIMARY KEY";
                        else if (c.Accept("WITH", "ROWID"))
                            mv.RefreshKey = "ROWID";
                        else
                            break;
                    }
                }
                else if (c.Accept("FOR", "UPDATE"))
                    mv.Updatable = true;
                else if (c.Accept("ENABLE", "QUERY", "REWRITE"))
                    mv.RewriteEnabled = true;
                else if (!c.Accept("DISABLE", "QUERY", "REWRITE") && !c.AcceptAny("NOCACHE"))
                    throw c.Error("a materialized view clause");
            }
            int queryStart = c.Position;
            int queryEnd = ScanQuery(c, mv.ReferencedTables);
            mv.Query = c.Text(queryStart, queryEnd);
            if (mv.Columns.Count == 0)
                mv.Columns.AddRange(SelectListNames(c, queryStart, queryEnd));
            c.ExpectEnd();
            foreach (var s in statements.Skip(1))
            {
                s.Expect("COMMENT");
                ParseComment(s, mv.ColumnComments, text => mv.MaterializedViewComment = text);
                s.ExpectEnd();
            }
            return mv;
        }

        /// <summary>
        /// CREATE MATERIALIZED VIEW LOG ON [schema.]table [physical attributes] [WITH ... [(columns)]]
        /// [INCLUDING|EXCLUDING NEW VALUES] [PURGE ...] [FOR FAST|SYNCHRONOUS REFRESH ...].
        /// </summary>
        public ICreateMaterializedViewLogStatement ParseMaterializedViewLog(string fileContents)
        {
            var c = OneStatement(fileContents);
            var log = new MaterializedViewLog();
            c.Expect("CREATE");
            c.Expect("MATERIALIZED");
            c.Expect("VIEW");
            c.Expect("LOG");
            c.Expect("ON");
            log.Name = c.ReadName();
            bool withClause = false;
            while (!c.AtEnd)
            {
                if (ParseSegmentAttribute(c, log.Physical) || c.AcceptAny("CACHE", "NOCACHE"))
                    continue;
                if (c.Accept("WITH"))
                {
                    withClause = true;
                    do
                    {
                        if (c.Accept("PRIMARY", "KEY"))
                            log.PrimaryKey = true;
                        else if (c.Accept("ROWID"))
                            log.RowID = true;
                        else if (c.Accept("OBJECT", "ID"))
                            log.ObjectID = true;
                        else if (c.Accept("SEQUENCE"))
                            log.Sequence = true;
                        else if (c.Accept("COMMIT", "SCN"))
                            log.CommitScn = true;
                        else if (c.IsPunct(SqlTokenType.LPAREN))
                            ReadConstraintColumns(c, (List<string>)log.Columns, null);
                        else
                            throw c.Error("PRIMARY KEY, ROWID, OBJECT ID, SEQUENCE, COMMIT SCN or a column list");
                    } while (c.AcceptPunct(SqlTokenType.COMMA) || c.IsPunct(SqlTokenType.LPAREN));
                }
                else if (c.Accept("INCLUDING", "NEW", "VALUES"))
                    log.IncludeNewValues = true;
                else if (c.Accept("EXCLUDING", "NEW", "VALUES"))
                    log.IncludeNewValues = false;
                else if (c.Accept("PURGE"))
                {
                    if (c.Accept("IMMEDIATE"))
                    {
                        log.PurgeAsync = c.Accept("ASYNCHRONOUS");
                        c.Accept("SYNCHRONOUS");
                    }
                    else
                    {
                        log.PurgeDeferred = true;
                        c.Expect("START");
                        c.Expect("WITH");
                        log.PurgeStartSpan = c.ReadExpression("NEXT", "REPEAT", "FOR");
                        if (c.Accept("NEXT"))
                            log.PurgeIntervalSpan = c.ReadExpression("FOR");
                        else if (c.Accept("REPEAT", "INTERVAL"))
                            log.PurgeIntervalSpan = c.ReadExpression("FOR");
                    }
                }
                else if (c.Accept("FOR", "FAST", "REFRESH"))
                    log.RefreshMode = "Fast";
                else if (c.Accept("FOR", "SYNCHRONOUS", "REFRESH"))
                {
                    log.RefreshMode = "Synchronous";
                    c.Expect("USING");
                    log.RefreshModeStagingLog = c.ReadIdentifier();
                }
                else
                    throw c.Error("a materialized view log clause");
            }
            if (!withClause)
                log.PrimaryKey = true;
            return log;
        }
    }
}
