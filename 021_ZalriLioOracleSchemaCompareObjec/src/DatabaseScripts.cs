/*
 * Builds the Oracle data-dictionary SQL text that the schema model reads, one query per
 * ScriptType, plus a list of dependency queries; it only produces strings and runs none of them.
 * GetScript dispatches to a private builder. Each builder picks dba_, all_ or user_ dictionary
 * views from the Permissions flags, replaces columns that older dictionaries lack with literal
 * placeholders by comparing m_Version with the DbVersionId constants, and narrows rows with WHERE
 * fragments from ObjectSelector and optional FilteringDataSource conditions. Constructor inputs
 * never change, so for the same m_Dba value the same ScriptType always yields the same text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population;
using ZalriLio.Oracle.Utils;
using StringWriter = ZalriLio.Oracle.Utils.StringWriter;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Holds the immutable inputs for script generation. Every Get…Script method reads them fresh
    /// on each call, so a script reflects the current m_Dba flag at the time it is requested.
    /// </summary>
    internal sealed class DatabaseScripts
    {
        /// <summary>
        /// Supplies the schema, object and dependency WHERE fragments spliced into nearly every
        /// query, and the Schemas list that the owner CTEs are built from.
        /// </summary>
        private readonly ObjectSelector m_ObjectClauses;
        /// <summary>
        /// Compared as an int against the DbVersionId constants. Below a threshold, builders emit
        /// literals such as 'N', NULL or 'DEFAULT' under the same alias, so the result column list
        /// stays the same across versions.
        /// </summary>
        private readonly DatabaseVersion m_Version;
        /// <summary>
        /// Carries the switches that change query shape: CheckForData, ReadImColumnLevel,
        /// ReadIlmSystemTables, CollationForColumns and the optional FilteringDataSource, which may
        /// be null.
        /// </summary>
        private readonly DatabaseScriptOptions m_ScriptOptions;

        /// <summary>
        /// Set only through SetDba. Among the builders, only GetIdentityColumnPropertiesScript
        /// reads it, to choose between SYS base tables and dictionary views; all other prefixes
        /// come from m_Permissions.
        /// </summary>
        private bool m_Dba;

        private string m_TablePrefix;

        private int m_NumProcess;

        /// <summary>
        /// Per-view access flags. A true flag selects the dba_ view and a false one falls back to
        /// all_ (or user_ where asUser is passed), through the ReturnTablePrefix overloads.
        /// </summary>
        private readonly Permissions m_Permissions;

        /// <summary>
        /// Prefixes are joined with an underscore and a view suffix, so "dba" plus "_tables" gives
        /// dba_tables.
        /// </summary>
        private const string c_Dba = "dba";
        private const string c_All = "all";

        /// <summary>
        /// Version thresholds compared through (int) casts against m_Version; each query gates
        /// columns on "at least" or "below" one of these values.
        /// </summary>
        private const int DbVersionId110 = 110;
        private const int DbVersionId112 = 112;
        private const int DbVersionId120 = 120;
        private const int DbVersionId121 = 121;
        private const int DbVersionId122 = 122;
        private const int DbVersionId190 = 190;

        /// <summary>
        /// Passed to HasExtraDependencies and GetExtraDependenciesClause in GetPLSQLObjectsScript
        /// to pull in procedures, functions and packages from outside the selected schemas.
        /// </summary>
        private static readonly ObjectType[] s_ProcedureFunctionPackage =
            new[]
            {
                ObjectType.Procedure,
                ObjectType.Function,
                ObjectType.Package,
                ObjectType.PackageBody
            };
        /// <summary>
        /// Object types whose source lines GetObjectTextScript selects through GetObjectClause. The
        /// SQL additionally limits s.type to a fixed list that also includes TYPE BODY.
        /// </summary>
        private static readonly ObjectType[] s_TextObjectTypes =
            new[]
            {
                ObjectType.Procedure,
                ObjectType.Type,
                ObjectType.Function,
                ObjectType.Package,
                ObjectType.PackageBody
            };

        /// <summary>
        /// Object types handed to GetObjectClause in both halves of GetObjectPrivilegesScript, for
        /// table privileges and column privileges alike.
        /// </summary>
        private static readonly ObjectType[] s_ObjectPrivilegeObjectTypes =
            new[]
            {
                ObjectType.Indextype,
                ObjectType.MaterializedView,
                ObjectType.Type,
                ObjectType.Operator,
                ObjectType.Procedure,
                ObjectType.Function,
                ObjectType.Package,
                ObjectType.PackageBody,
                ObjectType.Sequence,
                ObjectType.Table,
                ObjectType.MaterializedView,
                ObjectType.View
            };
        #region scripts

        #region System ones (do not modify them!)

        /// <summary>
        /// Returns the connected user's name only when that user appears in dba_users, so an empty
        /// result and a failing query both mean the session is not listed there.
        /// </summary>
        public const string DBAUserScript =
            "SELECT username FROM dba_users WHERE username = user";

        public const string CurrentUserScript =
            "SELECT user FROM dual";

        public const string DBSchemasScript =
            "SELECT username FROM all_users ORDER BY username";

        /// <summary>
        /// Both probes select only NULL, so the only information they carry is whether the named
        /// comments view can be queried at all.
        /// </summary>
        public const string TestOperatorComments =
            "SELECT NULL FROM all_operator_comments";

        public const string TestIndexTypeOperators =
            "SELECT NULL FROM dba_operator_comments";

        /// <summary>
        /// EXISTS stops at the first row, so this yields a single row when the in-memory
        /// column-level view has any content and no rows otherwise.
        /// </summary>
        public const string TestImColumnLevel =
            "SELECT 1 FROM DUAL WHERE EXISTS (SELECT 1 FROM SYS.V_$IM_COLUMN_LEVEL)";

        /// <summary>
        /// Checks the same two SYS tables, joined on policy#, that GetIlmPoliciesScript reads when
        /// ReadIlmSystemTables is set.
        /// </summary>
        public const string TestIlmSystemTables =
            "SELECT 1 FROM DUAL WHERE EXISTS (SELECT 1 FROM SYS.ILM$ a JOIN SYS.ILMPOLICY$ b ON b.policy# = a.policy#)";

        /// <summary>
        /// Anonymous PL/SQL block with two bind variables that DBMS_UTILITY.DB_VERSION fills as OUT
        /// parameters, so the caller must bind both :version and :compat as output parameters.
        /// </summary>
        public const string DBVersionScript = @"
BEGIN
    DBMS_UTILITY.DB_VERSION(:version, :compat);
END;
";

        #endregion

        public DatabaseScripts(ObjectSelector objectClauses, DatabaseVersion version,
            DatabaseScriptOptions scriptOptions, Permissions permissions)
        {
            m_ObjectClauses = objectClauses;
            m_Version = version;
            m_ScriptOptions = scriptOptions;
            m_Permissions = permissions;
            // True only when a filtering data source is present and reports an active filter; a
            // null source counts as inactive.
            m_IgnoreRulesIsActive = scriptOptions.FilteringDataSource != null && scriptOptions.FilteringDataSource.IsActiveFilter;
            // Routed through SetDba so m_Dba and m_TablePrefix are set together before any script
            // is built.
            SetDba(scriptOptions.DbaMode);
        }

        #endregion

        /// <summary>
        /// Reports the flag last passed to SetDba, which starts as the DbaMode from the options.
        /// </summary>
        public bool IsDba
        {
            get { return m_Dba; }
        }
	    private bool m_IgnoreRulesIsActive = false;

        /// <summary>
        /// Returns whether the flag actually changed. For example, false followed by SetDba(true)
        /// returns true, and a second SetDba(true) returns false. The prefix field is rewritten
        /// either way.
        /// </summary>
        public bool SetDba(bool dba)
        {
            var changed = m_Dba != dba;

            m_Dba = dba;
            m_TablePrefix = m_Dba ? c_Dba : c_All;

            return changed;
        }

        /// <summary>
        /// Single entry point for per-type queries. Each case calls one builder, and a ScriptType
        /// with no case throws ArgumentOutOfRangeException, so a new enum member needs a case here
        /// before it can be used.
        /// </summary>
        public string GetScript(ScriptType type)
        {
            switch (type)
            {
                case ScriptType.TypeCheck:
                    return GetTypeCheckScript();
                case ScriptType.Tables:
                    return GetTablesScript();
                case ScriptType.Views:
                    return GetViewsScript();
                case ScriptType.Clusters:
                    return GetClustersScript();
                case ScriptType.MViews:
                    return GetMViewsScript();
                case ScriptType.MViewsReducedPrecision:
                    return GetReducedPrecisionScript();
                case ScriptType.MViewLogs:
                    return GetMViewLogsScript();
                case ScriptType.MViewLogsColumns:
                    return GetMViewLogsColumnsScript();
                case ScriptType.TablePartitions:
                    return GetTablePartitionsScript();
                case ScriptType.TableSubpartitionTemplates:
                    return GetTableSubpartitionTemplatesScript();
                case ScriptType.Columns:
                    return GetColumnsScript();
                case ScriptType.ClusterColumns:
                    return GetClusterColumnsScript();
                case ScriptType.Indexes:
                    return GetIndexesScript();
                case ScriptType.IndexPartitions:
                    return GetIndexPartitionsScript();
                case ScriptType.Job:
                    return GetJobScript();
                case ScriptType.Schedule:
                    return GetScheduleScript();
                case ScriptType.IndexJoinedColumns:
                    return GetIndexJoinedColumnsScript();
                case ScriptType.PartitionKeyColumns:
                    return GetPartitionKeyColumnsScript();
                case ScriptType.Lobs:
                    return GetLobsScript();
                case ScriptType.LobPartitions:
                    return GetLobPartitionsScript();
                case ScriptType.Users:
                    return GetUsersScript();
                case ScriptType.Operators:
                    return GetOperatorsScript();
                case ScriptType.Indextypes:
                    return GetIndextypesScript();
                case ScriptType.Constraints:
                    return GetConstraintsScript();
                case ScriptType.ForeignKeyConstraints:
                    return GetForeignKeyConstraintsScript();
                case ScriptType.Types:
                    return GetTypesScript();
                case ScriptType.PLSQLObjects:
                    return GetPLSQLObjectsScript();
                case ScriptType.ObjectText:
                    return GetObjectTextScript();
                case ScriptType.QueueTables:
                    return GetQueueTablesScript();
                case ScriptType.Queues:
                    return GetQueuesScript();
                case ScriptType.QueueSubscribers:
                    return GetQueueSubscribersScript();
                case ScriptType.Transformations:
                    return GetTransformationsScript();
                case ScriptType.Sequences:
                    return GetSequencesScript();
                case ScriptType.DatabaseLinks:
                    return GetDatabaseLinksScript();
                case ScriptType.Synonyms:
                    return GetSynonymsScript();
                case ScriptType.PublicSynonyms:
                    return GetPublicSynonymsScript();
                case ScriptType.ObjectPrivileges:
                    return GetObjectPrivilegesScript();
                case ScriptType.SystemPrivileges:
                    return GetSystemPrivilegesScript();
                case ScriptType.RolePrivileges:
                    return GetRolePrivilegesScript();
                case ScriptType.ProgUnitPrivileges:
                    return GetProgUnitPrivilegesScript();
                case ScriptType.LogGroups:
                    return GetLogGroupsScript();
                case ScriptType.LogGroupColumns:
                    return GetLogGroupColumnsScript();
                case ScriptType.RefConstraints:
                    return GetRefConstraintsScript();
                case ScriptType.Triggers:
                    return GetTriggersScript();
                case ScriptType.VarrayLobSegments:
                    return GetVarrayLobSegmentsScript();
                case ScriptType.ColumnComments:
                    return GetColumnCommentsScript();
                case ScriptType.TableComments:
                    return GetTableCommentsScript();
                case ScriptType.MViewComments:
                    return GetMViewCommentsScript();
                case ScriptType.TriggerText:
                    return GetTriggerTextScript();
                case ScriptType.IdentityColumnProperties:
                    return GetIdentityColumnPropertiesScript();
                case ScriptType.IlmPolicies:
                    return GetIlmPoliciesScript();
                case ScriptType.PeriodFor:
                    return GetPeriodForScript();
                case ScriptType.Clustering:
                    return GetClusteringScript();
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Uses dba_ for all four clustering views only when every one of the four flags is true;
        /// one missing flag switches all four to all_, so the joins never mix prefixes.
        /// </summary>
        private string GetClusteringScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool>
            {
                m_Permissions.DbaClusteringTables,
                m_Permissions.DbaClusteringKeys,
                m_Permissions.DbaClusteringDimensions,
                m_Permissions.DbaClusteringJoins
            });

            // The inner join on keys drops tables that have no clustering keys. Join rows attach
            // through the dimensions alias d, so they appear only where a dimensions row matched.
            // Sorting by table and key position keeps each table's rows together for the reader.
            return $@"
SELECT
t.owner,
t.table_name,
t.clustering_type,
t.on_load,
t.on_datamovement,
t.valid,
k.detail_owner,
k.detail_name,
k.detail_column,
k.position,
k.groupid,
j.tab1_owner,
j.tab2_owner,
j.tab1_name,
j.tab2_name,
j.tab1_column,
j.tab2_column
FROM {requiredPrefix}_clustering_tables t
INNER JOIN {requiredPrefix}_clustering_keys k ON t.owner = k.owner
    AND t.table_name = k.table_name
LEFT OUTER JOIN {requiredPrefix}_clustering_dimensions d ON t.owner = d.owner
    AND t.table_name = d.table_name
LEFT OUTER JOIN {requiredPrefix}_clustering_joins j on d.owner = j.owner
    and d.table_name = j.table_name
WHERE {m_ObjectClauses.GetObjectClause("t.owner", "t.table_name", ObjectType.Clustring)}
ORDER BY t.table_name, k.position, k.groupid, j.tab1_owner, j.tab1_name, j.tab1_column, j.tab2_owner, j.tab2_name, j.tab2_column
";
        }

        /// <summary>
        /// Produces one row per table-level ILM policy on a selected schema, with identical column
        /// names from either source below.
        /// </summary>
        private string GetIlmPoliciesScript()
        {
            // Chooses between SYS base tables and the documented data-movement policy view;
            // ReadIlmSystemTables presumably follows the TestIlmSystemTables probe.
            if (m_ScriptOptions.ReadIlmSystemTables)
            {
                // The base-table path turns the numeric codes in ilmpolicy$ into the text values
                // that the view path returns ready-made, through decode and bit tests. For
                // ilmobjects, asUser is true, so without the DBA flag the user_ view is used
                // instead of all_.
                return $@"
SELECT
  io.object_owner as owner,
  io.object_name as name,
  io.enabled,
  a.name as policy_name,
  decode(b.action, 1,'COMPRESSION',2,'STORAGE') as action_type,
  decode(b.scope, 1,'SEGMENT',2,'GROUP',3,'ROW') as scope,
  decode(b.ctype, 2, 'ADVANCED',
                 3, (CASE
                     WHEN b.clevel = 1 and bitand(b.flag,32) = 0
                            THEN 'QUERY LOW'
                     WHEN b.clevel = 2 and bitand(b.flag,32) = 0
                            THEN 'QUERY HIGH'
                     WHEN b.clevel = 3 and bitand(b.flag,32) = 0
                            THEN 'ARCHIVE LOW'
                     WHEN b.clevel = 4 and bitand (b.flag,32) = 0
                            THEN 'ARCHIVE HIGH'
                     WHEN b.clevel = 1 and bitand(b.flag,32)  = 32
                            THEN 'QUERY LOW ROW LEVEL LOCKING'
                     WHEN b.clevel = 2 and bitand(b.flag,32)  = 32
                            THEN 'QUERY HIGH ROW LEVEL LOCKING'
                     WHEN b.clevel = 3 and bitand(b.flag,32)  = 32
                            THEN 'ARCHIVE LOW ROW LEVEL LOCKING'
                     WHEN b.clevel = 4 and bitand (b.flag,32) = 32
                            THEN 'ARCHIVE HIGH ROW LEVEL LOCKING'
                     END)) as compression_level,
  b.tier_tbs as tier_tablespace,
  CASE
  WHEN bitand(b.flag, 1) = 1 THEN 'READ ONLY'
  END as tier_status,
  CASE
  WHEN bitand(b.flag, 8) = 8 THEN 'USER DEFINED'
  ELSE
  decode(b.condition, 0, 'LAST ACCESS TIME', 1,'LOW ACCESS',
                     2,'LAST MODIFICATION TIME', 3,'CREATION TIME',
                     5, 'VALID TIME END')
  END as condition_type,
  b.days as condition_days,
  b.custfunc as custom_function
FROM sys.ilm$ a
INNER JOIN sys.ilmpolicy$ b
  ON b.policy# = a.policy#
INNER JOIN {ReturnTablePrefix(m_Permissions.DbaIlmobjects, true)}_ilmobjects io
  ON io.policy_name = a.name
WHERE {m_ObjectClauses.GetSchemaClause("io.object_owner", false)}
AND io.object_type = 'TABLE'
AND io.inherited_from = 'POLICY NOT INHERITED'";
            }

            // View path. Both branches keep only TABLE objects whose policy is not inherited, so a
            // policy inherited from a tablespace or partition does not appear as a table policy.
            return $@"SELECT
  io.object_owner as owner,
  io.object_name as name,
  io.enabled,
  p.policy_name,
  p.action_type,
  p.scope,
  p.compression_level,
  p.tier_tablespace,
  p.tier_status,
  p.condition_type,
  p.condition_days,
  p.custom_function
FROM {ReturnTablePrefix(m_Permissions.DbaIlmobjects, true)}_ilmobjects io
INNER JOIN {ReturnTablePrefix(m_Permissions.DbaIlmdatamovementpolicies, true)}_ilmdatamovementpolicies p
  ON p.policy_name = io.policy_name
WHERE {m_ObjectClauses.GetSchemaClause("io.object_owner", false)}
AND io.object_type = 'TABLE'
AND io.inherited_from = 'POLICY NOT INHERITED'";
        }

        /// <summary>
        /// Reads sys.snap$ directly and reports Y when one bit of s.flag is set and N otherwise,
        /// one row per materialized view matched by the object clause.
        /// </summary>
        private string GetReducedPrecisionScript()
        {
            return $@"SELECT s.sowner as owner, s.vname as mview_name, decode(bitand(s.flag, 262144), 262144, 'Y', 'N') as reduced_precisions
  FROM sys.snap$ s WHERE {m_ObjectClauses.GetObjectClause("s.sowner", "s.vname")}";
        }

        /// <summary>
        /// Returns identity columns with YES/NO flags for ALWAYS, BY DEFAULT and ON NULL, limited
        /// to the owners in the m_owners CTE. The prefix needs all three flags true to become dba_.
        /// </summary>
        private string GetIdentityColumnPropertiesScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool>
            {
                m_Permissions.DbaTabCols,
                m_Permissions.DbaTabIdentityCols,
                m_Permissions.DbaSequences
            });

            // In DBA mode, SYS base tables are read and the identity flags are derived from bit
            // tests on col$.property; a column qualifies only when one of the two identity bits is
            // set. IDENTITY_FAIL is always 'NO' on this path.
            if (m_Dba)
            {
                return $@"
WITH m_owners AS
(
    {GetOwnersSubQuery()}
)
SELECT
    u.username as OWNER,
    o.NAME as TABLE_NAME,
    c.NAME as COLUMN_NAME,
    c.property,
    decode(bitand(c.property, 137438953472 + 274877906944), 137438953472, 'YES', 274877906944, 'YES', 'NO') AS IDENTITY_COLUMN,
    decode(bitand(c.property, 68719476736), 68719476736, 'YES','NO') AS IDENTITY_ONNULL,
    decode(bitand(c.property, 137438953472), 137438953472, 'YES','NO') AS IDENTITY_ALWAYS,
    decode(bitand(c.property, 274877906944), 274877906944, 'YES', 'NO') AS IDENTITY_DEFAULT,
    'NO' AS IDENTITY_FAIL
FROM
    sys.col$ c,
    sys.tab$ t,
    sys.obj$ o,
    all_users u,
    m_owners
WHERE c.obj# = t.obj#
    AND t.obj# = o.obj#
    AND o.owner# = u.user_id
    AND u.username = m_owners.owner
    AND decode(bitand(c.property, 137438953472 + 274877906944), 137438953472, 'YES', 274877906944, 'YES', 'NO') = 'YES'";
            }

            // View path: IDENTITY_FAIL becomes 'YES' when the left join finds no row in
            // _TAB_IDENTITY_COLS. For example, a column marked as identity in _TAB_COLS but with
            // no identity-columns row yields IDENTITY_FAIL = 'YES' and both generation flags 'NO'.
            return $@"
WITH m_owners AS
(
    {GetOwnersSubQuery()}
)
SELECT
    T.OWNER,
    T.TABLE_NAME,
    T.COLUMN_NAME,
    T.IDENTITY_COLUMN AS IDENTITY_COLUMN,
    T.DEFAULT_ON_NULL AS IDENTITY_ONNULL,
    decode(I.GENERATION_TYPE, 'ALWAYS', 'YES', 'NO') AS IDENTITY_ALWAYS,
    decode(I.GENERATION_TYPE, 'BY DEFAULT', 'YES', 'NO') AS IDENTITY_DEFAULT,
    nvl2(I.OWNER, 'NO', 'YES') AS IDENTITY_FAIL
FROM
	{requiredPrefix}_TAB_COLS T
CROSS JOIN
    m_owners
LEFT JOIN {requiredPrefix}_TAB_IDENTITY_COLS I on
    T.OWNER = I.OWNER and
    T.TABLE_NAME = I.TABLE_NAME and
    T.COLUMN_NAME = I.COLUMN_NAME
WHERE
	IDENTITY_COLUMN = 'YES' AND
	T.OWNER = m_owners.owner
";
        }

        /// <summary>
        /// Reads period definitions from SYS base tables for every table owned by a schema in
        /// m_owners; the join chain goes from period to table, to object, to owning user.
        /// </summary>
        private string GetPeriodForScript()
        {
            return $@"
WITH m_owners AS
(
    {GetOwnersSubQuery()}
)
SELECT
u.username as OWNER,
o.NAME as TABLE_NAME,
p.periodname as PERIOD_NAME,
p.flags as FLAGS,
p.periodstart as PERIOD_START,
p.periodend as PERIOD_END
FROM sys.sys_fba_period p,sys.tab$ t,sys.obj$ o, all_users u, m_owners
WHERE p.obj# = t.obj#
AND t.obj# = o.obj#
AND o.owner# = u.user_id
AND u.username = m_owners.owner";
        }

        /// <summary>
        /// Lists the object_type of every object in the selected schemas; it takes no per-object
        /// clause and applies no filtering-source condition.
        /// </summary>
        private string GetTypeCheckScript()
        {
            return $@"SELECT object_type FROM {GetDbaObjectsTable()} WHERE {m_ObjectClauses.GetSchemaClause("owner", false)}";
        }

        /// <summary>
        /// Comment queries repeat the same ReturnTablePrefix call for each qualified name; every
        /// call gets the same flag, so all occurrences resolve to the same view. Only non-null
        /// comments on objects of type TABLE for owners in m_owners are returned.
        /// </summary>
        private string GetTableCommentsScript()
        {
            return $@"
WITH m_owners AS
(
    {GetOwnersSubQuery()}
)
SELECT {ReturnTablePrefix(m_Permissions.DbaTabComments, false)}_tab_comments.owner, {ReturnTablePrefix(m_Permissions.DbaTabComments, false)}_tab_comments.table_name, {ReturnTablePrefix(m_Permissions.DbaTabComments, false)}_tab_comments.comments FROM {ReturnTablePrefix(m_Permissions.DbaTabComments, false)}_tab_comments, m_owners
WHERE {ReturnTablePrefix(m_Permissions.DbaTabComments, false)}_tab_comments.comments IS NOT NULL AND {ReturnTablePrefix(m_Permissions.DbaTabComments, false)}_tab_comments.table_type = 'TABLE' AND {ReturnTablePrefix(m_Permissions.DbaTabComments, false)}_tab_comments.owner = m_owners.owner";
        }

        /// <summary>
        /// Same shape as the table comments query, over the materialized view comments view, with
        /// no table_type filter.
        /// </summary>
        private string GetMViewCommentsScript()
        {
            return $@"
WITH m_owners AS
(
    {GetOwnersSubQuery()}
)
SELECT {ReturnTablePrefix(m_Permissions.DbaMviewComments, false)}_mview_comments.owner, {ReturnTablePrefix(m_Permissions.DbaMviewComments, false)}_mview_comments.mview_name, {ReturnTablePrefix(m_Permissions.DbaMviewComments, false)}_mview_comments.comments FROM {ReturnTablePrefix(m_Permissions.DbaMviewComments, false)}_mview_comments, m_owners
WHERE {ReturnTablePrefix(m_Permissions.DbaMviewComments, false)}_mview_comments.comments IS NOT NULL AND {ReturnTablePrefix(m_Permissions.DbaMviewComments, false)}_mview_comments.owner = m_owners.owner";
        }

        /// <summary>
        /// Same shape again, one row per commented column, restricted to owners in m_owners.
        /// </summary>
        private string GetColumnCommentsScript()
        {
            return $@"
WITH m_owners AS
(
    {GetOwnersSubQuery()}
)
SELECT {ReturnTablePrefix(m_Permissions.DbaColComments, false)}_col_comments.owner, {ReturnTablePrefix(m_Permissions.DbaColComments, false)}_col_comments.table_name, {ReturnTablePrefix(m_Permissions.DbaColComments, false)}_col_comments.column_name, {ReturnTablePrefix(m_Permissions.DbaColComments, false)}_col_comments.comments FROM {ReturnTablePrefix(m_Permissions.DbaColComments, false)}_col_comments, m_owners
WHERE {ReturnTablePrefix(m_Permissions.DbaColComments, false)}_col_comments.comments IS NOT NULL AND {ReturnTablePrefix(m_Permissions.DbaColComments, false)}_col_comments.owner = m_owners.owner";
        }

        /// <summary>
        /// Returns independent queries rather than one UNION. Each yields six columns in the order
        /// dependent type, owner, name, then referenced type, owner, name, even where the aliases
        /// differ. fast drops the REF and nested-table queries.
        /// </summary>
        public List<string> GetDependenciesScripts(IEnumerable<string> schemas, bool fast)
        {
            var scripts = new List<string>();

            // Builds the parenthesised IN list once: each schema name is wrapped in single quotes
            // with embedded quotes doubled, then reused in every query through string.Format.
            var schemasString = new StringWriter();
            schemasString.AppendParensList(schemas, s => "'" + EscapeSqlLiteral(s) + "'");

            // Keeps rows where either side belongs to a selected schema, so dependencies into and
            // out of the schemas are both read. BIN$ names are recycle-bin objects and are
            // excluded on both sides.
            scripts.Add(string.Format(@"
/* Base dependency information */
SELECT type, owner, name, referenced_type, referenced_owner, referenced_name
FROM {0}
WHERE
(referenced_owner IN {1} OR owner IN {2})
AND name NOT LIKE 'BIN$%'
AND referenced_name NOT LIKE 'BIN$%'", GetDbaDependenciesTable(), schemasString, schemasString));

            // Foreign keys make the table depend on the index on the target table
            // We have to go via the index constraint, hence the join of all_constraints with itself */
            // But if it's a disabled index constraint, it won't have an index, so we need to go
            // direct to the target table rather than through the index
            scripts.Add(string.Format(@"/* Foreign keys make the table depend on the index on the target table */
/* We have to go via the index constraint, hence the join of all_constraints with itself */
/* But if it's a disabled index constraint, it won't have an index, so we need to go
direct to the target table rather than through the index */
SELECT
  (SELECT fko.object_type
  FROM {0} fko
  WHERE fko.owner     =fkref.owner
  AND fko.object_name = fkref.table_name
  AND fko.object_type IN ('TABLE', 'VIEW')
  ) object_type,
  fkref.owner,
  fkref.table_name,
  CASE
    WHEN c.index_name IS NOT NULL
    THEN 'INDEX'
    ELSE co.object_type
  END,
  COALESCE(c.index_owner, c.owner),
  COALESCE(c.index_name, c.table_name)
FROM {1}_constraints fkref
INNER JOIN {2}_constraints c
ON c.owner            = fkref.r_owner
AND c.constraint_name = fkref.r_constraint_name
INNER JOIN {3} co
ON co.owner                 = c.owner
AND co.object_name          = c.table_name
WHERE (fkref.constraint_type = 'R'
    AND (fkref.owner IN {4} OR c.index_owner IN {5} OR c.owner IN {6})
    AND co.object_type IN ('TABLE', 'VIEW'))
    AND fkref.table_name NOT LIKE 'BIN$%'
    AND COALESCE(c.index_name, c.table_name)  NOT LIKE 'BIN$%'
", GetDbaObjectsTable(), ReturnTablePrefix(m_Permissions.DbaConstraints, false),
ReturnTablePrefix(m_Permissions.DbaConstraints, false), GetDbaObjectsTable(), schemasString, schemasString, schemasString));

            // Reports every index as depending on its table when either the index owner or the
            // table owner is selected.
            scripts.Add(string.Format(@"/* Indexes depend on their table */
SELECT 'INDEX', owner, index_name , 'TABLE', table_owner, table_name
FROM {0}_indexes
WHERE
(owner IN {1} OR table_owner IN {2})
    AND index_name NOT LIKE 'BIN$%'
    AND table_name NOT LIKE 'BIN$%'", ReturnTablePrefix(m_Permissions.DbaIndexes, false),
                schemasString, schemasString));

            // Reports each indextype as depending on the operators it binds.
            scripts.Add(string.Format(@"/* Indextypes depend on their operators */
SELECT 'INDEXTYPE', owner, indextype_name , 'OPERATOR', operator_schema, operator_name
FROM {0}_indextype_operators
WHERE (owner IN {1} OR operator_schema IN {2})
    AND indextype_name NOT LIKE 'BIN$%'
    AND operator_name NOT LIKE 'BIN$%'", ReturnTablePrefix(m_Permissions.DbaIndextypeOperators, false), schemasString,
                schemasString));

            // REF scope tables and nested tables make a table depend on another table; these two
            // lookups run only when fast is false.
            if (!fast)
            {
                scripts.Add(string.Format(@"SELECT 'TABLE', owner, table_name , 'TABLE', scope_table_owner, scope_table_name
FROM {0}_refs
WHERE ((owner IN {1} OR scope_table_owner IN {2})
    AND scope_table_owner IS NOT NULL
    AND scope_table_name IS NOT NULL)
    AND table_name NOT LIKE 'BIN$%'
    AND scope_table_name NOT LIKE 'BIN$%'", ReturnTablePrefix(m_Permissions.DbaRefs, false), schemasString,
                    schemasString));

                // Only the owner is checked here, because a nested table and its parent share the
                // same owner column in this view.
                scripts.Add(string.Format(@"SELECT 'TABLE', owner, parent_table_name , 'TABLE', owner, table_name
FROM {0}_nested_tables
WHERE owner IN {1}
    AND parent_table_name NOT LIKE 'BIN$%'
    AND table_name NOT LIKE 'BIN$%'", ReturnTablePrefix(m_Permissions.DbaNestedTables, false), schemasString));
            }

            // The schema column of _tab_privs is owner in the dba_ view and table_schema in the
            // all_ view, so the name follows the same flag that picks the prefix.
            var schemaColumnName = m_Permissions.DbaTabPrivs ? "owner" : "table_schema";

            // Despite the name, this is true for versions at or above DbVersionId120. Only then is
            // the extra privilege query added, because it selects t.TYPE.
            var versionIsGreaterThan12C = (int)m_Version >= (int)DbVersionId120;
            if (versionIsGreaterThan12C)
            {
                scripts.Add(string.Format(@"SELECT DISTINCT 'USEROBJECTPRIVILEGES', t.grantee, t.table_name, t.TYPE,t.{0}, t.TABLE_NAME
FROM  {1}_tab_privs t
WHERE t.{2} IN {3}
    AND t.type IN ('PROCEDURE', 'PACKAGE', 'PACKAGE BODY', 'TABLE')
    AND t.grantee IN {4}",
                    schemaColumnName, ReturnTablePrefix(m_Permissions.DbaTabPrivs, false), schemaColumnName, schemasString,
                    schemasString));
            }

            // On those versions the privilege join also matches the grant type against the
            // dependency's referenced type; otherwise the fragment is empty and the join relies on
            // name and owner alone.
            var typeProperty = versionIsGreaterThan12C
                                   ? $"t.TYPE = d.REFERENCED_TYPE AND"
                                   : string.Empty;
            // Marks procedures, packages and tables as depending on a USEROBJECTPRIVILEGES entry
            // when the object references something the owner was granted directly; grantee and
            // owner must both be selected schemas.
            scripts.Add(string.Format(@"SELECT DISTINCT o.object_type, o.owner, o.object_name, 'USEROBJECTPRIVILEGES', t.GRANTEE, t.table_name
FROM {0} o
INNER JOIN {1} d ON d.owner = o.owner AND d.name = o.object_name
INNER JOIN {2}_tab_privs t ON t.GRANTEE = d.owner AND t.table_name = d.REFERENCED_NAME AND {3} d.REFERENCED_OWNER = t.{4}
WHERE o.owner IN {5}
    AND o.object_type IN ('PROCEDURE', 'PACKAGE', 'PACKAGE BODY','TABLE')
    AND t.grantee IN {6}",
                GetDbaObjectsTable(),
                GetDbaDependenciesTable(),
                ReturnTablePrefix(m_Permissions.DbaTabPrivs, false),
                typeProperty,
                schemaColumnName,
                schemasString,
                schemasString));

            // Scheduler jobs depend on their named schedule; jobs with an inline schedule have a
            // null schedule_name and are skipped.
            scripts.Add(string.Format(@"SELECT DISTINCT 'JOB' as ""TYPE"", j.owner, j.job_name AS name,  'SCHEDULE' as ""REFERENCED_TYPE"", j.schedule_owner as REFERENCED_OWNER, j.schedule_name as REFERENCED_NAME
FROM {0}_SCHEDULER_JOBS j
WHERE j.owner IN {1}
AND j.schedule_name IS NOT NULL",
               ReturnTablePrefix(m_Permissions.DbaSchedulerJobs, false), schemasString));
            return scripts;
        }

        /// <summary>
        /// Both helpers return a full view name such as dba_objects or all_objects, chosen by one
        /// permission flag each.
        /// </summary>
        private string GetDbaObjectsTable()
        {
            return ReturnTablePrefix(m_Permissions.DbaObjects, false) + "_objects";
        }

        private string GetDbaDependenciesTable()
        {
            return ReturnTablePrefix(m_Permissions.DbaDependencies, false) + "_dependencies";
        }

        /// <summary>
        /// Builds the main table query: one row per table with storage defaults, partitioning,
        /// external-table, materialized-view and queue metadata. Most fragments are prepared first
        /// as strings because they depend on version, options or filter state.
        /// </summary>
        private string GetTablesScript()
        {
            // additionalPart is passed through to the filtering source, which decides how it
            // combines with the materialized-view condition in the mv join.
            var mViewFilterCondition = FilteringConditionQuery("materializedView", "mv.mview_name", additionalPart: "or mv.build_mode = 'PREBUILT'");
            var mViewLogFilterCondition = FilteringConditionQuery("materializedViewLog", "mvl.master");
            // One prefix serves tables, mviews, mview logs, partitioned tables and external
            // tables, so it is dba_ only when the permission check for the chosen storage options
            // allows it.
            var requiredTablePrefix = ReturnTablePrefix(m_Permissions.RequiredTablesAndIndexesPermissions(
                SchemaObject.Options[Option.IncludeStorageLobs],
                SchemaObject.Options[Option.IncludeStoragePartitioning],
                false));
            var objectTablePrefix = ReturnTablePrefix(m_Permissions.DbaObjectTables, false);
            var objectPrefix = ReturnTablePrefix(m_Permissions.DbaObjects, false);
            // On newer versions, a staging log's table is reported under mview_name; older
            // versions report the mview name only.
            var tableName = (int)m_Version >= (int)DbVersionId120
                ? "CASE WHEN mvl.staging_log = 'YES' THEN mvl.log_table ELSE mv.mview_name END"
                : "mv.mview_name";

            // Yields 'Y' only when the version is at least DbVersionId121, ReadImColumnLevel is
            // off and the table's inmemory column is ENABLED. In every other case the literal 'N'
            // is used.
            var rowsInMemoryWarning = (int)m_Version >= (int)DbVersionId121 && !m_ScriptOptions.ReadImColumnLevel
                ? "CASE WHEN t.inmemory = 'ENABLED' THEN 'Y' ELSE 'N' END" : "'N'";

            // When CheckForData is on, each row runs a dynamic EXISTS through dbms_xmlgen and
            // extracts VAL, which is 1 for a table with rows and null for an empty one. When it is
            // off, the constant 1 is used and no table is touched.
            var checkForData = m_ScriptOptions.CheckForData ? "extractvalue(dbms_xmlgen.getXMLtype('SELECT 1 val FROM dual WHERE EXISTS(SELECT ''x'' FROM  \"' ||t.owner|| '\".\"' ||t.table_name||'\")'), '/ROWSET/ROW/VAL')" : "1";
            // Tables that are not partitioned get no pt row, so partition_indexing is null for
            // them even on newer versions.
            var defIndexing = (int)m_Version >= (int)DbVersionId120
                ? "pt.def_indexing"
                : "'ON'";
            var clusteringString = (int)m_Version >= (int)DbVersionId120
            ? "clustering as clustering"
            : "'NO' as clustering";

            // Each version-gated fragment carries its own alias so both halves of the union inside
            // t keep the same column names and order.
            var segmentCreated = (int)m_Version >= (int)DbVersionId112
                ? "segment_created as segment_created"
                : "'' as segment_created";

            var inMemDuplicate = (int)m_Version >= (int)DbVersionId121
                ? "inmemory_duplicate as inmemory_duplicate"
                : "'' as inmemory_duplicate";

            var inMemCompression = (int)m_Version >= (int)DbVersionId121
                ? "inmemory_compression as inmemory_compression"
                : "'' as inmemory_compression";

            var inMemDistribute = (int)m_Version >= (int)DbVersionId121
                ? "inmemory_distribute as inmemory_distribute"
                : "'' as inmemory_distribute";

            var inMemPriority = (int)m_Version >= (int)DbVersionId121
                ? "inmemory_priority as inmemory_priority"
                : "'' as inmemory_priority";

            var inMemString = (int)m_Version >= (int)DbVersionId121
            ? "inmemory as inmemory"
            : "'DISABLED' as inmemory";

            // Matches a table either as a log table or, on newer versions, as the master of a
            // staging log, so the mview log join hits both cases.
            var tableLogSelect = (int) m_Version >= (int) DbVersionId120
                                     ? "(mvl.staging_log = 'YES' AND t.table_name = mvl.master) OR t.table_name = mvl.log_table"
                                     : "t.table_name = mvl.log_table";
            // iot_type != 'IOT_OVERFLOW' alone would drop rows where iot_type is NULL, because a
            // comparison with NULL is not true; the IS NULL test keeps ordinary tables.
            var checkForIotData = m_ScriptOptions.CheckForData ? @"and (t.iot_type != 'IOT_OVERFLOW' or t.iot_type IS NULL)" : "";

            var objectClause = m_ObjectClauses.GetObjectClause("t.owner", "t.table_name", ObjectType.Table);

            // autolist exists only from DbVersionId122 on; older versions report 'NO'.
            var autoList = (int)m_Version < (int)DbVersionId122
                ? "'NO' as autolist"
                : "autolist as autolist";

            // Relational and object tables are merged with UNION, which also removes duplicate
            // rows. The objects join supplies alias o for ExcludeBuiltinObjectWhereClause, whose
            // text ends in AND or is empty, so it must come right before objectClause. Secondary
            // and nested tables are excluded, and partition defaults fill in storage values that
            // the table row leaves null.
            return $@"
SELECT
t.owner,
t.table_name,
t.cluster_owner,
t.cluster_name,
t.table_type_owner,
t.table_type,
{tableName} AS mview_name,
COALESCE(t.tablespace_name, pt.def_tablespace_name) AS tablespace_name,
t.iot_type,
t.iot_name,
t.temporary,
COALESCE(t.pct_free, pt.def_pct_free) AS pct_free,
COALESCE(t.pct_used, pt.def_pct_used) AS pct_used,
COALESCE(t.ini_trans, pt.def_ini_trans) AS ini_trans,
COALESCE(t.max_trans, pt.def_max_trans) AS max_trans,
COALESCE(CAST(t.initial_extent AS VARCHAR2(40)), pt.def_initial_extent) AS initial_extent,
COALESCE(CAST(t.next_extent AS VARCHAR2(40)), pt.def_next_extent) AS next_extent,
COALESCE(CAST(t.min_extents AS VARCHAR2(40)), pt.def_min_extents) AS min_extents,
COALESCE(CAST(t.max_extents AS VARCHAR2(40)), pt.def_max_extents) AS max_extents,
COALESCE(CAST(t.pct_increase AS VARCHAR2(40)), pt.def_pct_increase) AS pct_increase,
COALESCE(t.freelists, pt.def_freelists) AS freelists,
COALESCE(t.freelist_groups, pt.def_freelist_groups) AS freelist_groups,
COALESCE(t.buffer_pool, pt.def_buffer_pool) AS buffer_pool,
t.logging,
t.compress_for,
t.degree,
t.instances,
t.cache,
t.dependencies,
t.row_movement,
t.duration,
read_only AS read_only,
t.table_lock,
{autoList},
pt.partitioning_type,
pt.subpartitioning_type,
pt.partition_count,
pt.def_subpartition_count,
pt.ref_ptn_constraint_name,
pt.interval,
et.type_name AS external_access_driver,
et.default_directory_name AS external_default_directory,
et.access_parameters AS external_access_parameters,
et.reject_limit AS external_reject_limit,
el.directory_name AS external_directory_name,
el.location AS external_location,
mvl.master as mview_log_name,
t.inmemory,
t.inmemory_priority,
t.inmemory_distribute,
t.inmemory_compression,
t.inmemory_duplicate,
{rowsInMemoryWarning} as inmemory_warning,
{checkForData} as rows_in_table,
{defIndexing} as partition_indexing,
t.segment_created,
t.clustering,
mv.build_mode as build_mode
FROM
(
select owner, table_name, nested, secondary, {clusteringString}, {segmentCreated}, {inMemDuplicate},
{inMemCompression}, {inMemDistribute}, {inMemPriority}, {inMemString}, TABLE_LOCK, read_only AS read_only,
DURATION, ROW_MOVEMENT, DEPENDENCIES, CACHE, INSTANCES, DEGREE, (CASE compression WHEN 'ENABLED' THEN compress_for ELSE NULL END) AS compress_for, COMPRESSION,
LOGGING, BUFFER_POOL, FREELIST_GROUPS, FREELISTS, PCT_INCREASE, MAX_EXTENTS, MIN_EXTENTS,
NEXT_EXTENT, INITIAL_EXTENT, MAX_TRANS, INI_TRANS, PCT_USED, PCT_FREE, TEMPORARY, IOT_NAME,
IOT_TYPE, TABLESPACE_NAME, CLUSTER_NAME, CLUSTER_OWNER, NULL as table_type_owner, NULL as table_type
from {requiredTablePrefix}_tables
union
select owner, table_name, nested, secondary, 'NO' CLUSTERING, {segmentCreated}, {inMemDuplicate},
{inMemCompression}, {inMemDistribute}, {inMemPriority}, {inMemString}, TABLE_LOCK, 'NO' READ_ONLY,
DURATION, ROW_MOVEMENT, DEPENDENCIES, CACHE, INSTANCES, DEGREE, (CASE compression WHEN 'ENABLED' THEN compress_for ELSE NULL END) AS compress_for, COMPRESSION,
LOGGING, BUFFER_POOL, FREELIST_GROUPS, FREELISTS, PCT_INCREASE, MAX_EXTENTS, MIN_EXTENTS,
NEXT_EXTENT, INITIAL_EXTENT, MAX_TRANS, INI_TRANS, PCT_USED, PCT_FREE, TEMPORARY, IOT_NAME,
IOT_TYPE, TABLESPACE_NAME, CLUSTER_NAME, CLUSTER_OWNER, table_type_owner, table_type
from {objectTablePrefix}_object_tables
) t
LEFT JOIN {objectPrefix}_objects o ON t.owner = o.owner
    AND t.table_name = o.object_name
    AND o.object_type = 'TABLE'
LEFT JOIN {requiredTablePrefix}_mviews mv ON t.owner = mv.owner
    AND t.table_name = mv.container_name {mViewFilterCondition}
LEFT JOIN {requiredTablePrefix}_mview_logs mvl ON t.owner = mvl.log_owner
    AND ({tableLogSelect}) {mViewLogFilterCondition}
LEFT JOIN {requiredTablePrefix}_part_tables pt ON t.owner = pt.owner
    AND t.table_name = pt.table_name
LEFT JOIN {requiredTablePrefix}_external_tables et ON t.owner = et.owner
    AND t.table_name = et.table_name
LEFT JOIN {requiredTablePrefix}_external_locations el ON t.owner = el.owner
    AND t.table_name = el.table_name
{PrepareJoinForQueueTable()}
WHERE {ExcludeBuiltinObjectWhereClause()} {objectClause} AND t.secondary = 'N' AND t.nested = 'NO'
{checkForIotData}
{FilteringConditionQuery("table", "t.table_name", additionalPart: " or mv.mview_name is not null")}
{PrepareTableRelatedConditions()}
{FilteringConditionQuery("queueTable", "qu.queue_table", additionalPart: "or qu.queue_table is null")}
ORDER BY iot_name DESC";
        }

        /// <summary>
        /// One row per view with its text, status and comment. A single prefix covers views,
        /// objects and tab_comments, decided by RequiredViewsPermissions.
        /// </summary>
        private string GetViewsScript()
        {
            var requiredPrefix = ReturnTablePrefix(m_Permissions.RequiredViewsPermissions, false);
            // Same dbms_xmlgen row check as for tables, applied to the view, so with CheckForData
            // on every selected view is queried once.
            var checkForData = m_ScriptOptions.CheckForData ? @"extractvalue(dbms_xmlgen.getXMLtype
             ('SELECT 1 val FROM dual WHERE EXISTS(SELECT ''x'' FROM  ""' ||v.owner|| '"".""' ||v.view_name||'"")'),
                '/ROWSET/ROW/VAL')" : "1";

            // Older versions get 'DEFINER' and 'Y', so the reader sees the same columns either
            // way.
            var bequeath = (int)m_Version >= (int)DbVersionId120
                ? "v.bequeath" : "'DEFINER'";

            var editionable = (int)m_Version >= (int)DbVersionId120
                ? "o.editionable" : "'Y'";

            var objectClause = m_ObjectClauses.GetObjectClause("v.owner", "v.view_name", ObjectType.View);

            return $@"
SELECT
v.owner,
v.view_name,
v.text,
o.status,
c.comments,
{bequeath} as bequeath,
{editionable} as editionable,
v.editioning_view as editioning,
{checkForData} as rows_in_view,
v.oid_text as obj_identifier,
v.view_type_owner,
v.view_type,
v.superview_name
FROM
{requiredPrefix}_views v
INNER JOIN {requiredPrefix}_objects o ON v.owner = o.owner
    AND v.view_name = o.object_name
    AND o.object_type = 'VIEW'
LEFT JOIN {requiredPrefix}_tab_comments c ON v.owner = c.owner
    AND v.view_name = c.table_name
    AND c.table_type = 'VIEW'
WHERE {ExcludeBuiltinObjectWhereClause()} {objectClause} {FilteringConditionQuery("view", "v.view_name")} ";
        }
        
        /// <summary>
        /// The prefix becomes dba_ only when all three cluster flags are true. logging is always
        /// NULL so the row shape matches the storage columns that the other object queries return.
        /// </summary>
        private string GetClustersScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> {m_Permissions.DbaClusters, m_Permissions.DbaClusterHashExpressions, m_Permissions.DbaCluColumns});
            return $@"
SELECT
c.owner,
c.cluster_name,
c.key_size,
c.cluster_type,
c.hashkeys,
c.single_table,
h.hash_expression,
c.tablespace_name,
c.pct_free,
c.pct_used,
c.ini_trans,
c.max_trans,
c.initial_extent,
c.next_extent,
c.min_extents,
c.max_extents,
c.pct_increase,
c.freelists,
c.freelist_groups,
c.buffer_pool,
c.degree,
c.instances,
c.cache,
c.dependencies,
NULL AS logging
FROM
{requiredPrefix}_clusters c
LEFT JOIN {requiredPrefix}_cluster_hash_expressions h ON c.owner = h.owner
    AND c.cluster_name = h.cluster_name
WHERE {m_ObjectClauses.GetObjectClause("c.owner", "c.cluster_name", ObjectType.Cluster)}";
        }

        /// <summary>
        /// Returns one of two shapes. Without an active filter it uses a simple object-clause
        /// query; with one it uses inner joins, the schema clause and dependency-based exclusion.
        /// </summary>
        private string GetMViewsScript()
        {
            // A null data source and an inactive filter are treated alike.
            var isFilteringDataSourceNotEnabled = m_ScriptOptions.FilteringDataSource == null ||
                                                  !m_ScriptOptions.FilteringDataSource.IsActiveFilter;

            // _dependencies is read only on the filtered path, so its flag takes part in the
            // prefix decision only then.
            var requiredPermissions = new List<bool> { m_Permissions.MaterializedViewPermissions };
            if (!isFilteringDataSourceNotEnabled)
            {
                requiredPermissions.Add(m_Permissions.DbaDependencies);
            }
            
            var requiredPrefix = ReturnTablePrefix(requiredPermissions);
            var checkForData = m_ScriptOptions.CheckForData ? @"extractvalue(dbms_xmlgen.getXMLtype
             ('SELECT 1 val FROM dual WHERE EXISTS(SELECT ''x'' FROM  ""' ||m.owner|| '"".""' ||m.mview_name||'"")'),
                '/ROWSET/ROW/VAL')" : "1";

            // Left joins keep materialized views even when the snapshot or container-table row is
            // missing or not visible.
            if (isFilteringDataSourceNotEnabled)
            {
                var objectClause = m_ObjectClauses.GetObjectClause("m.owner", "m.mview_name", ObjectType.MaterializedView);
                // Column-level in-memory support is decided by DatabaseVersionExtensions rather
                // than a DbVersionId comparison; without it, NULL is returned under each in-memory
                // alias.
                return $@"
SELECT
m.owner,
m.mview_name,
m.query,
m.build_mode,
m.updatable,
m.rewrite_enabled,
m.refresh_mode,
m.refresh_method,
m.use_no_index,
t.iot_type,
m.unknown_trusted_fd as trusted_constraints,
s.refresh_method refresh_key,
s.next,
s.start_with,
s.master,
s.master_owner,
NULL as comments,
{((int)m_Version >= (int)DbVersionId120
                      ? "m.evaluation_edition" : "NULL")} as evaluation_edition,
{((int)m_Version >= (int)DbVersionId120
                      ? "m.unusable_before" : "NULL")} as unusable_before,
{((int)m_Version >= (int)DbVersionId120
                      ? "m.unusable_beginning" : "NULL")} as unusable_beginning,
{checkForData} as rows_in_mview,
t.compression as compression,
{((int)m_Version >= (int)DbVersionId120
                      ? "t.compress_for" : "'N'")} as compress_for,
{(DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version) ? "t.inmemory" : "NULL")} as inmemory,
{(DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version) ? "inmemory_priority" : "NULL")} as inmemory_priority,
{(DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version) ? "inmemory_distribute" : "NULL")} as inmemory_distribute,
{(DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version) ? "inmemory_compression" : "NULL")} as inmemory_compression,
{(DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version) ? "inmemory_duplicate" : "NULL")} as inmemory_duplicate,
{((int)m_Version >= (int)DbVersionId112
     ? "t.segment_created"
     : "''")} as segment_created
FROM
{requiredPrefix}_mviews m
LEFT JOIN {requiredPrefix}_snapshots s ON m.owner = s.owner AND m.mview_name = s.name
LEFT JOIN {requiredPrefix}_tables t ON t.owner = m.owner and t.table_name = m.mview_name
WHERE {objectClause}";
            }

            // On this path the joins to snapshots and tables are inner joins, so a view without
            // both rows is dropped.
            var filteringCondition = FilteringConditionQuery("materializedView", "m.mview_name");
            // The result is either empty or a left join that ends in its own where clause, which
            // is why the line after it writes AND instead of WHERE when it is not empty.
            var dependenciesConditions = PrepareMViewRelatedConditions(requiredPrefix);
            var schemaFilter = m_ObjectClauses.GetSchemaClause("m.owner", false);
            return $@"
SELECT
    m.owner,
    m.mview_name,
    m.query,
    m.build_mode,
    m.updatable,
    m.rewrite_enabled,
    m.refresh_mode,
    m.refresh_method,
    m.use_no_index,
    t.iot_type,
    m.unknown_trusted_fd as trusted_constraints,
    s.refresh_method refresh_key,
    s.next,
    s.start_with,
    s.master,
    s.master_owner,
    NULL as comments,
    {((int)m_Version >= (int)DbVersionId120
                      ? "m.evaluation_edition" : "NULL")} as evaluation_edition,
    {((int)m_Version >= (int)DbVersionId120
                      ? "m.unusable_before" : "NULL")} as unusable_before,
    {((int)m_Version >= (int)DbVersionId120
                      ? "m.unusable_beginning" : "NULL")} as unusable_beginning,
    {checkForData} as rows_in_mview,
    t.compression as compression,
    {((int)m_Version >= (int)DbVersionId120
                      ? "t.compress_for" : "'N'")} as compress_for,
    {(DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version) ? "t.inmemory" : "NULL")} as inmemory,
    {(DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version) ? "inmemory_priority" : "NULL")} as inmemory_priority,
    {(DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version) ? "inmemory_distribute" : "NULL")} as inmemory_distribute,
    {(DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version) ? "inmemory_compression" : "NULL")} as inmemory_compression,
    {(DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version) ? "inmemory_duplicate" : "NULL")} as inmemory_duplicate,
    {((int)m_Version >= (int)DbVersionId112
     ? "t.segment_created"
     : "''")} as segment_created
FROM {requiredPrefix}_mviews m
JOIN {requiredPrefix}_snapshots s ON s.owner = m.owner AND s.name = m.mview_name
JOIN {requiredPrefix}_tables t ON t.owner = m.owner and t.table_name = m.mview_name
{dependenciesConditions}
{(string.IsNullOrEmpty(dependenciesConditions) ? "WHERE" : "AND")} {schemaFilter}
{filteringCondition}
";
        }

        /// <summary>
        /// On newer versions a staging log is reported under its log table name, with the master
        /// moved to staging_log_name. Older versions leave the newer columns as NO or NULL
        /// literals.
        /// </summary>
        private string GetMViewLogsScript()
        {
            var tableSelect = (int)m_Version >= (int)DbVersionId120
                                  ? "CASE WHEN staging_log = 'YES' THEN m.log_table ELSE m.master END"
                                  : "m.master";
            // The same prefix covers both the log view and the tables view used for the degree and
            // instances columns.
            var requiredPrefix = ReturnTablePrefix(m_Permissions.RequiredMViewLogsPermissions, false);
            return $@"
SELECT
m.log_owner AS owner,
{tableSelect} as mview_name,
{((int)m_Version >= (int)DbVersionId120
                ? "CASE WHEN staging_log = 'YES' THEN m.master ELSE NULL END"
                : "NULL")} as staging_log_name,
m.log_table,
m.primary_key,
m.object_id,
m.rowids,
m.sequence,
m.include_new_values,
{((int)m_Version >= (int)DbVersionId120 ? "m.staging_log" : "'NO'")} as staging_log,
{((int)m_Version >= (int)DbVersionId120 ? "m.commit_scn_based" : "'NO'")} as commit_scn_based,
{((int)m_Version >= (int)DbVersionId120 ? "m.purge_asynchronous" : "'NO'")} as purge_asynchronous,
{((int)m_Version >= (int)DbVersionId120 ? "m.purge_deferred" : "'NO'")} as purge_deferred,
{((int)m_Version >= (int)DbVersionId120 ? "m.purge_start" : "NULL")} as purge_start,
{((int)m_Version >= (int)DbVersionId120 ? "m.purge_interval" : "NULL")} as purge_interval,
{((int)m_Version >= (int)DbVersionId120 ? "t.degree" : "NULL")} as degree,
{((int)m_Version >= (int)DbVersionId120 ? "t.instances" : "NULL")} as instances
FROM
{requiredPrefix}_mview_logs m
LEFT JOIN {requiredPrefix}_tables t ON m.log_owner = t.OWNER
AND m.log_table = t.table_name
WHERE {m_ObjectClauses.GetObjectClause("m.log_owner", "m.log_table", ObjectType.MaterializedViewLog)} {FilteringConditionQuery("materializedViewLog", tableSelect ?? "")}";
        }

        /// <summary>
        /// Reads the columns of MLOG$ tables in the selected objects, skipping column names
        /// containing $$; column_id is kept so the order can be rebuilt.
        /// </summary>
        private string GetMViewLogsColumnsScript()
        {
            return $@"
SELECT
t.owner AS OWNER,
t.table_name AS NAME,
t.column_name AS COLUMN_NAME,
t.column_id AS COLUMN_ID
FROM
{ReturnTablePrefix(m_Permissions.DbaTabCols, false)}_tab_cols t
WHERE {m_ObjectClauses.GetObjectClause("t.owner", "t.table_name")}
AND t.table_name LIKE 'MLOG$%'
AND t.column_name NOT LIKE '%$$%'";
        }

        /// <summary>
        /// Emits partition rows at level 1 and subpartition rows at level 2 through UNION ALL. The
        /// ORDER BY places each partition right before its subpartitions.
        /// </summary>
        private string GetTablePartitionsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> {m_Permissions.TablePartitionsPermissions});
            bool supportsInMemory = DatabaseVersionExtensions.SupportsColumnLevelInMemory(m_Version);
            // Partitions of materialized-view containers get NULL partition_indexing at level 1
            // and 'NONE' at level 2. Only rows with a tablespace are returned at either level.
            return $@"
SELECT
p.table_owner AS owner,
p.table_name,
p.subpartition_count,
p.partition_name,
p.partition_position,
1 AS partition_level,
NULL AS subpartition_name,
NULL AS subpartition_position,
p.high_value AS partition_value,
p.tablespace_name,
p.pct_free,
p.pct_used,
p.ini_trans,
p.initial_extent,
p.next_extent,
p.min_extent AS min_extents,
p.max_extent AS max_extents,
p.pct_increase,
p.freelists,
p.freelist_groups,
p.buffer_pool,
p.logging,
p.compress_for,
case when mv.mview_name IS NULL then {((int)m_Version >= (int)DbVersionId120 ? "p.indexing" : "'NONE'")} ELSE NULL end as partition_indexing,
{(supportsInMemory ? "p.inmemory" : "'DISABLED'")} as inmemory,
{(supportsInMemory ? "p.inmemory_priority" : "NULL")} as inmemory_priority,
{(supportsInMemory ? "p.inmemory_distribute" : "NULL")} as inmemory_distribute,
{(supportsInMemory ? "p.inmemory_compression" : "NULL")} as inmemory_compression,
{(supportsInMemory ? "p.inmemory_duplicate" : "NULL")} as inmemory_duplicate
FROM
{requiredPrefix}_tab_partitions p
    LEFT JOIN {requiredPrefix}_mviews mv on mv.owner = p.table_owner and mv.mview_name = p.table_name
WHERE p.tablespace_name IS NOT NULL
    AND {m_ObjectClauses.GetObjectClause("p.table_owner", "p.table_name", ObjectType.Table)}
UNION ALL
SELECT
p.table_owner AS owner,
p.table_name,
p.subpartition_count,
p.partition_name,
p.partition_position,
2 AS partition_level,
s.subpartition_name,
s.subpartition_position,
s.high_value AS partition_value,
s.tablespace_name,
s.pct_free,
s.pct_used,
s.ini_trans,
s.initial_extent,
s.next_extent,
p.min_extent AS min_extents,
p.max_extent AS max_extents,
s.pct_increase,
s.freelists,
s.freelist_groups,
s.buffer_pool,
s.logging,
s.compress_for,
case when mv.mview_name IS NULL then {((int)m_Version >= (int)DbVersionId120 ? "s.indexing" : "'NONE'")} ELSE 'NONE' end as partition_indexing,
{(supportsInMemory ? "s.inmemory" : "'DISABLED'")} as inmemory,
{(supportsInMemory ? "s.inmemory_priority" : "NULL")} as inmemory_priority,
{(supportsInMemory ? "s.inmemory_distribute" : "NULL")} as inmemory_distribute,
{(supportsInMemory ? "s.inmemory_compression" : "NULL")} as inmemory_compression,
{(supportsInMemory ? "s.inmemory_duplicate" : "NULL")} as inmemory_duplicate
FROM
{requiredPrefix}_tab_partitions p
LEFT JOIN {requiredPrefix}_tab_subpartitions s ON p.table_owner = s.table_owner
    AND p.table_name = s.table_name
    AND p.partition_name = s.partition_name
LEFT JOIN {requiredPrefix}_mviews mv on mv.owner = p.table_owner and mv.mview_name = p.table_name
WHERE p.subpartition_count > 0
    AND s.tablespace_name IS NOT NULL
    AND {m_ObjectClauses.GetObjectClause("p.table_owner", "p.table_name", ObjectType.Table)}
ORDER BY owner, table_name, partition_position, partition_level, subpartition_position";
        }

        /// <summary>
        /// Subpartition templates ordered by position so the template list can be rebuilt in
        /// declaration order.
        /// </summary>
        private string GetTableSubpartitionTemplatesScript()
        {
            return $@"
SELECT
spt.user_name AS owner,
spt.table_name,
spt.subpartition_name,
spt.tablespace_name,
spt.subpartition_position,
spt.high_bound AS partition_value
FROM
{ReturnTablePrefix(m_Permissions.DbaSubpartitionTemplates, false)}_subpartition_templates spt
WHERE {m_ObjectClauses.GetObjectClause("spt.user_name", "spt.table_name", ObjectType.Table)}
ORDER BY owner, table_name, subpartition_position";
        }

        /// <summary>
        /// Reads column metadata through three CTEs. m_owners holds the selected and extra
        /// referenced schemas, m_types holds the types visible under the prefix, and m_columns
        /// holds the raw column rows. Encryption, in-memory, nested-table and varray details are
        /// then joined on.
        /// </summary>
        private string GetColumnsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> {m_Permissions.ColumnPermissions});
            // Encryption data is joined only from DbVersionId110 on; older versions select NULL
            // for every encryption column, so no ec alias is needed.
            var encryptedColumnJoin = (int)m_Version < (int)DbVersionId110 ? "" : $@"
LEFT JOIN {ReturnTablePrefix(m_Permissions.DbaEncryptedColumns, false)}_encrypted_columns ec
  ON ec.owner = m_columns.owner
  AND ec.table_name = m_columns.table_name
  AND ec.column_name = m_columns.column_name";

            // The in-memory column view and the objects join are added only when ReadImColumnLevel
            // is set, and additionalWere applies only in that case too.
            var coloums = m_ScriptOptions.ReadImColumnLevel ? $@"
LEFT JOIN SYS.V_$IM_COLUMN_LEVEL im
  ON im.owner = m_columns.owner
  AND im.table_name = m_columns.table_name
  AND im.column_name = m_columns.column_name
LEFT JOIN {ReturnTablePrefix(m_Permissions.DbaObjects, false)}_objects ob
  ON ob.object_id = im.obj_num
  AND ob.owner = im.owner
  AND ob.object_name = im.table_name" : "";

            // Keeps a column row when the in-memory row and its object both matched or both are
            // absent. This drops rows where in-memory data points at an object id not found under
            // that owner and name.
            var additionalWere = m_ScriptOptions.ReadImColumnLevel ?
                                                $@"
AND ((ob.object_name is not null and im.obj_num is not null) or (ob.object_name is null and im.obj_num is null))" : "";

            // True for any version below DbVersionId120, which selects the literal placeholders
            // for identity, edition and user_generated columns.
            var version112OrEarlier = (int)m_Version < (int)DbVersionId120;
            // real_type is 'Y' for built-in types (null owner) or a type found in m_types.
            // data_length takes char_length when it is non-zero; for example, char_length 10 with
            // data_length 40 reports 10, while char_length 0 falls back to data_length.
            return $@"
with m_owners as
(
{GetExtraOwnersSubQuery()}
),
m_types as
(
    SELECT owner, type_name FROM {requiredPrefix}_types
),
m_columns as
(
    SELECT
        {requiredPrefix}_tab_cols.owner,
        table_name,
        column_name,
        column_id,
        qualified_col_name,
        data_type_owner,
        data_type,
        data_type_mod,
        char_length,
        data_length,
        char_used,
        data_precision,
        data_scale,
        nullable,
        data_default,
        virtual_column,
        hidden_column,
        internal_column_id,
        {(version112OrEarlier ? "''" : "identity_column")} AS identity_column,
        {(version112OrEarlier ? "''" : "user_generated")} AS user_generated,
        {(version112OrEarlier ? "'NO'" : "default_on_null")} AS default_on_null,
        {(version112OrEarlier ? "null" : "evaluation_edition")} AS evaluation_edition,
        {(version112OrEarlier ? "null" : "unusable_before")} AS unusable_before,
        {(version112OrEarlier ? "null" : "unusable_beginning")} AS unusable_beginning,
        {(m_ScriptOptions.CollationForColumns ? "collation" : "null")} AS collation
    FROM
        {GetColumnsDependenciesClause($"{requiredPrefix}_tab_cols", "table_name")}
)
SELECT
    m_columns.owner,
    m_columns.table_name,
    m_columns.column_name AS real_column_name,
    m_columns.column_id,
    m_columns.qualified_col_name AS column_name,
    m_columns.data_type_owner,
    m_columns.data_type,
    (CASE WHEN data_type_owner IS NULL
        OR EXISTS (SELECT NULL FROM m_types t WHERE t.owner = m_columns.data_type_owner AND t.type_name = m_columns.data_type)
        THEN 'Y' ELSE 'N' END) AS real_type,
    m_columns.data_type_mod,
    DECODE(m_columns.char_length, 0, m_columns.data_length, m_columns.char_length) AS data_length,
    m_columns.char_used,
    m_columns.data_precision,
    m_columns.data_scale,
    m_columns.nullable,
    m_columns.data_default,
    m_columns.virtual_column,
    m_columns.hidden_column,
    m_columns.identity_column,
    nt.table_name AS nested_table_name,
    nt.return_type AS nested_return_type,
    DECODE(v.type_name, NULL, 'N', 'Y') AS varray_column,
    m_columns.user_generated,
    m_columns.default_on_null,
    m_columns.evaluation_edition,
    m_columns.unusable_before,
    m_columns.unusable_beginning,
    m_columns.collation,
    {((int)m_Version < (int)DbVersionId110 ? "null" : "CASE WHEN ec.owner IS NOT NULL THEN 'YES' ELSE 'NO' END")} AS encrypt,
    {((int)m_Version < (int)DbVersionId110 ? "null" : "ec.encryption_alg")} AS encryption_alg,
    {((int)m_Version < (int)DbVersionId110 ? "null" : "ec.salt")} AS salt,
    {((int)m_Version < (int)DbVersionId112 ? "null" : "ec.integrity_alg")} AS integrity_alg,
    {(m_ScriptOptions.ReadImColumnLevel ? "im.inmemory_compression" : "'DEFAULT'")} AS inmemory_compression
FROM
    m_columns{encryptedColumnJoin}{coloums}
LEFT JOIN
(
    SELECT
        {requiredPrefix}_nested_tables.owner,
        {requiredPrefix}_nested_tables.parent_table_name,
        {requiredPrefix}_nested_tables.parent_table_column,
        {requiredPrefix}_nested_tables.element_substitutable,
        {requiredPrefix}_nested_tables.table_name,
        {requiredPrefix}_nested_tables.return_type
    FROM
        {GetColumnsDependenciesClause($"{requiredPrefix}_nested_tables", "parent_table_name")}
)
nt
    ON m_columns.owner = nt.owner
    AND m_columns.table_name = nt.parent_table_name
    AND m_columns.qualified_col_name = nt.parent_table_column
LEFT JOIN
(
    SELECT
        {requiredPrefix}_varrays.owner,
        {requiredPrefix}_varrays.parent_table_name,
        {requiredPrefix}_varrays.parent_table_column,
        {requiredPrefix}_varrays.type_name
    FROM
        {GetColumnsDependenciesClause($"{requiredPrefix}_varrays", "parent_table_name")}
)
v
    ON m_columns.owner = v.owner
    AND m_columns.table_name = v.parent_table_name
    AND m_columns.qualified_col_name = v.parent_table_column
WHERE
    m_columns.data_type is not null
    AND LENGTH(TRIM(m_columns.data_type)) > 0
 {additionalWere}
 {GetOrderByClause()}";
        }

        /// <summary>
        /// Newer versions sort by internal_column_id first, so hidden and invisible columns keep
        /// their physical order; older versions sort by column_id only.
        /// </summary>
        private string GetOrderByClause()
        {
            return (int)m_Version < (int)DbVersionId120
                       ? "order by m_columns.owner, m_columns.table_name, m_columns.column_id"
                       : "order by m_columns.owner, m_columns.table_name, m_columns.internal_column_id, m_columns.column_id";
        }

        /// <summary>
        /// Returns a FROM fragment for a dictionary view, where ownerCol is the view name. Without
        /// a dependencies clause it joins the view to m_owners with a comma join. With one, it
        /// right-joins m_owners and also accepts rows matching the dependency clause, so referenced
        /// tables outside the schemas are included.
        /// </summary>
        private string GetColumnsDependenciesClause(string ownerCol, string tableCol)
        {
            const string ownerColumnName = "owner";
            var dependenciesClause = m_ObjectClauses.GetDependenciesClause(ownerCol + "." + ownerColumnName,
                                                                           tableCol,
                                                                           ObjectType.Table, ObjectType.View,
                                                                           ObjectType.Cluster);
            return dependenciesClause == null || dependenciesClause.Trim() == string.Empty
                       ? $" {ownerCol}, m_owners WHERE {ownerCol}.owner = m_owners.owner "
                       : $@" {ownerCol}
RIGHT JOIN m_owners
    ON {ownerCol}.owner = m_owners.owner
WHERE {ownerCol}.owner = m_owners.owner OR {dependenciesClause} ";
        }

        /// <summary>
        /// Expects at least one schema, since element 0 is read without a check. For example,
        /// schemas HR and O'NEIL give one SELECT for 'HR' from dual, then UNION ALL, then one for
        /// 'O''NEIL'.
        /// </summary>
        private string GetOwnersSubQuery()
        {
            var ownersList = new List<string>(m_ObjectClauses.Schemas);
            var m_ownersQuery = new StringBuilder("SELECT '" + EscapeSqlLiteral(ownersList[0]) + "' as owner from dual");
            m_ownersQuery.AppendLine();

            for (var currentOwner = 1; currentOwner < ownersList.Count; currentOwner++)
            {
                m_ownersQuery.AppendLine("UNION ALL");
                m_ownersQuery.AppendLine("SELECT '" + EscapeSqlLiteral(ownersList[currentOwner]) + "' as owner from dual");
            }

            return m_ownersQuery.ToString();
        }

        /// <summary>
        /// Doubles single quotes so a name can sit inside a SQL string literal; a null value
        /// returns null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Without the DBA flag the user_ view is read, which covers only the connected user's
        /// objects, so user stands in for owner and no schema clause is added.
        /// </summary>
        private string GetClusterColumnsScript()
        {
            var hasRights = m_Permissions.DbaCluColumns;
            return $@"
SELECT
{(hasRights ? "c.owner" : "user AS owner")},
c.cluster_name,
c.clu_column_name,
c.table_name,
c.tab_column_name
FROM
{ReturnTablePrefix(m_Permissions.DbaCluColumns, true)}_clu_columns c
{(hasRights ? "WHERE " + m_ObjectClauses.GetSchemaClause("c.owner", false) : "")}";
        }

        /// <summary>
        /// One row per index column, through the left join to _ind_columns and ordered by
        /// column_position, so the reader groups consecutive rows into one index. Partition
        /// defaults fill null storage values.
        /// </summary>
        private string GetIndexesScript()
        {
            var requiredPrefix = ReturnTablePrefix(m_Permissions.RequiredTablesAndIndexesPermissions(
                SchemaObject.Options[Option.IncludeStorageLobs],
                SchemaObject.Options[Option.IncludeStoragePartitioning],
                true));
            // The filter condition is given table_type as its type field and keeps non-TABLE base
            // objects through the OR part. visibility and constraint_index fall back to 'VISIBLE'
            // and 'YES' on versions without those columns.
            return
                $@"
SELECT
i.owner,
i.index_name,
i.index_type,
i.table_owner,
i.table_name,
i.table_type,
i.uniqueness,
i.ityp_owner AS indextype_owner,
i.ityp_name AS indextype_name,
i.status,
i.parameters,
c.table_owner AS column_table_owner,
c.table_name AS column_table_name,
c.column_name,
c.descend,
COALESCE(i.tablespace_name, pi.def_tablespace_name) AS tablespace_name,
COALESCE(i.pct_free, pi.def_pct_free) AS pct_free,
NULL AS pct_used,
COALESCE(i.ini_trans, pi.def_ini_trans) AS ini_trans,
COALESCE(i.max_trans, pi.def_max_trans) AS max_trans,
COALESCE(CAST(i.initial_extent AS VARCHAR2(40)), pi.def_initial_extent) AS initial_extent,
COALESCE(CAST(i.next_extent AS VARCHAR2(40)), pi.def_next_extent) AS next_extent,
COALESCE(CAST(i.min_extents AS VARCHAR2(40)), pi.def_min_extents) AS min_extents,
COALESCE(CAST(i.max_extents AS VARCHAR2(40)), pi.def_max_extents) AS max_extents,
COALESCE(CAST(i.pct_increase AS VARCHAR2(40)), pi.def_pct_increase) AS pct_increase,
COALESCE(i.freelists, pi.def_freelists) AS freelists,
COALESCE(i.freelist_groups, pi.def_freelist_groups) AS freelist_groups,
COALESCE(i.buffer_pool, pi.def_buffer_pool) AS buffer_pool,
i.logging,
i.pct_threshold,
i.include_column AS last_key_col,
i.compression,
i.prefix_length AS compression_prefix,
i.degree,
i.instances,
i.generated,
{((int)m_Version < (int)DbVersionId110 ? "'VISIBLE' AS visibility" : "i.visibility")},
{((int)m_Version < (int)DbVersionId190 ? "'YES' AS constraint_index" : "i.constraint_index")},
pi.partitioning_type,
pi.subpartitioning_type,
pi.partition_count,
pi.def_subpartition_count,
{((int)m_Version < (int)DbVersionId110 ? "NULL AS interval" : "pi.interval")},
pi.locality,
{((int)m_Version >= (int)DbVersionId120 ? "i.indexing" : "'FULL'")} as indexing,
'NONE' as partition_indexing
FROM
{requiredPrefix}_indexes i
LEFT JOIN {requiredPrefix}_ind_columns c ON i.owner = c.index_owner
    AND i.index_name = c.index_name
LEFT JOIN {requiredPrefix}_part_indexes pi ON i.owner = pi.owner
    AND i.index_name = pi.index_name
WHERE {m_ObjectClauses.GetObjectClause("i.owner", "i.index_name", ObjectType.Index)} {FilteringConditionQuery("table", "i.table_name", "table_type", $" OR table_type <> 'TABLE'")}
ORDER BY i.table_owner, i.table_name, owner, i.index_name, c.column_position";
        }

        /// <summary>
        /// Ordered on all eight columns so the join-condition rows for each bitmap join index come
        /// back in a stable order.
        /// </summary>
        private string GetIndexJoinedColumnsScript()
        {
            return $@"
SELECT
c.index_owner,
c.index_name,
c.inner_table_owner,
c.inner_table_name,
c.inner_table_column,
c.outer_table_owner,
c.outer_table_name,
c.outer_table_column
FROM {ReturnTablePrefix(m_Permissions.DbaJoinIndColumns, false)}_join_ind_columns c
WHERE {m_ObjectClauses.GetObjectClause("c.index_owner", "c.index_name", ObjectType.Index)}
ORDER BY c.index_owner, c.index_name, c.inner_table_owner, c.inner_table_name, c.inner_table_column, c.outer_table_owner, c.outer_table_name, c.outer_table_column";
        }

        /// <summary>
        /// Mirrors the table partition query for indexes: level 1 rows come from partitions and
        /// level 2 rows from subpartitions, and status defaults to 'USABLE' on older versions.
        /// </summary>
        private string GetIndexPartitionsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> {m_Permissions.IndexPartitionsPermissions});
            return $@"
SELECT
p.index_owner AS owner,
p.index_name,
p.subpartition_count,
p.partition_name,
p.partition_position,
1 AS partition_level,
NULL AS subpartition_name,
NULL AS subpartition_position,
p.high_value AS partition_value,
p.tablespace_name,
p.pct_free,
NULL AS pct_used,
p.ini_trans,
p.initial_extent,
p.next_extent,
p.min_extent AS min_extents,
p.max_extent AS max_extents,
p.pct_increase,
p.freelists,
p.freelist_groups,
p.buffer_pool,
p.logging,
p.compression,
'NONE' as partition_indexing,
{((int)m_Version >= (int)DbVersionId120 ? "p.status" : "'USABLE'")} as status
FROM
{requiredPrefix}_ind_partitions p
WHERE {m_ObjectClauses.GetObjectClause("p.index_owner", "p.index_name", ObjectType.Index)}
UNION ALL
SELECT
p.index_owner AS owner,
p.index_name,
p.subpartition_count,
p.partition_name,
p.partition_position,
2 AS partition_level,
s.subpartition_name,
s.subpartition_position,
s.high_value AS partition_value,
s.tablespace_name,
s.pct_free,
NULL AS pct_used,
s.ini_trans,
s.initial_extent,
s.next_extent,
p.min_extent AS min_extents,
p.max_extent AS max_extents,
s.pct_increase,
s.freelists,
s.freelist_groups,
s.buffer_pool,
s.logging,
p.compression,
'NONE' as partition_indexing,
{((int)m_Version >= (int)DbVersionId120 ? "s.status" : "'USABLE'")} as status
FROM
{requiredPrefix}_ind_partitions p
LEFT JOIN {requiredPrefix}_ind_subpartitions s ON p.index_owner = s.index_owner
    AND p.index_name = s.index_name
    AND p.partition_name = s.partition_name
WHERE p.subpartition_count > 0 AND {m_ObjectClauses.GetObjectClause("p.index_owner", "p.index_name", ObjectType.Index)}
ORDER BY owner, index_name, partition_position, partition_level, subpartition_position";
        }

        /// <summary>
        /// Lists the LOB segment names used by varray columns of the selected tables; rows with no
        /// LOB segment are skipped.
        /// </summary>
        private string GetVarrayLobSegmentsScript()
        {
            return $@"
SELECT v.lob_name AS varray_lob_segment
FROM {ReturnTablePrefix(m_Permissions.DbaVarrays, false)}_varrays v
WHERE v.lob_name IS NOT NULL AND {m_ObjectClauses.GetObjectClause("v.owner", "v.parent_table_name", ObjectType.Table)}";
        }

        /// <summary>
        /// Placeholders {0} to {4} are tablespace, securefile, compression, deduplication and
        /// prefix, and 10.1-era versions get NULL or 'NONE' for the three newer LOB attributes.
        /// Null pctversion reads as 10, and freepools, freelists and freelist groups equal to 1
        /// read as NULL.
        /// </summary>
        private string GetLobsScript()
        {
            var sb = new StringBuilder();
            sb.AppendFormat(@"
SELECT DISTINCT
l.owner,
l.table_name,
l.column_name,
l.segment_name,
{1},
l.in_row,
l.chunk,
coalesce( l.pctversion, 10) as pctversion,
(CASE l.freepools WHEN 1 THEN NULL ELSE l.freepools END) AS freepools,
l.cache,
{2},
{3},
{0},
i.initial_extent,
i.next_extent,
i.min_extents,
i.max_extents,
i.pct_increase,
(CASE i.freelists WHEN 1 THEN NULL ELSE i.freelists END) AS freelists,
(CASE i.freelist_groups WHEN 1 THEN NULL ELSE i.freelist_groups END) AS freelist_groups,
i.buffer_pool,
l.logging,
x.storage_type as xml_storage_type,
'NONE' as partition_indexing
FROM
{4}_lobs l", "l.tablespace_name", (int)m_Version < (int)DbVersionId110 ? "NULL AS securefile" : "l.securefile",
                (int)m_Version < (int)DbVersionId110 ? "NULL AS compression" : "l.compression",
                (int)m_Version < (int)DbVersionId110 ? "'NONE' AS deduplication" : "l.deduplication",
                ReturnTablePrefix(m_Permissions.DbaLobs, false));
            // Any XML storage type for the LOB's table comes from the XML column view under the
            // same prefix as the LOBs.
            sb.Append($@"
LEFT JOIN {ReturnTablePrefix(m_Permissions.DbaLobs, false)}_xml_tab_cols x ON l.owner = x.owner
    AND l.table_name = x.table_name");
            // With the index flag, storage comes from dba_indexes through an inner join, which
            // drops LOBs whose index row is not found. Without it, user_segments is left-joined by
            // segment name instead.
            if (m_Permissions.DbaIndexes)
            {
                sb.Append($@"
INNER JOIN dba_indexes i ON l.owner = i.owner
    AND l.index_name = i.index_name
WHERE {m_ObjectClauses.GetSchemaClause("l.owner", false)}");
            }
            else
            {
                // Matches the LOB segment itself and skips LOB PARTITION segments, so partition
                // storage is not attached to the base LOB row.
                sb.Append($@"
LEFT JOIN user_segments i ON l.segment_name = i.segment_name
    AND i.segment_type NOT IN 'LOB PARTITION'
WHERE {m_ObjectClauses.GetSchemaClause("l.owner", false)}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Level 1 rows carry full storage per LOB partition. Level 2 rows carry subpartition
        /// position and tablespace only, with every other storage column NULL under the same
        /// aliases so UNION ALL lines up.
        /// </summary>
        private string GetLobPartitionsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> {m_Permissions.LobPartitionsPermissions});
            return $@"
SELECT
l.table_owner AS owner,
l.table_name,
l.partition_name,
l.partition_position,
NULL AS subpartition_position,
1 AS partition_level,
l.column_name,
l.lob_name,
l.tablespace_name,
{((int)m_Version < (int)DbVersionId110 ? "NULL AS securefile" : "l.securefile")},
l.in_row,
l.chunk,
coalesce( l.pctversion, 10) as pctversion,
NULL AS freepools,
l.cache,
{((int)m_Version < (int)DbVersionId110 ? "NULL AS compression" : "l.compression")},
{((int)m_Version < (int)DbVersionId110 ? "'NONE' AS deduplication" : "l.deduplication")},
l.initial_extent,
l.next_extent,
l.min_extents,
l.max_extents,
l.pct_increase,
l.freelists,
l.freelist_groups,
l.buffer_pool,
l.logging,
'NONE' as partition_indexing
FROM
{requiredPrefix}_lob_partitions l
WHERE {m_ObjectClauses.GetObjectClause("l.table_owner", "l.table_name", ObjectType.Table)}
UNION ALL
SELECT
l.table_owner AS owner,
l.table_name,
p.partition_name,
p.partition_position,
l.subpartition_position,
2 AS partition_level,
l.column_name,
l.lob_name,
l.tablespace_name,
{((int)m_Version < (int)DbVersionId110 ? "NULL AS securefile" : "l.securefile")},
NULL AS in_row,
NULL AS chunk,
NULL AS pctversion,
NULL AS freepools,
NULL AS cache,
NULL AS compression,
NULL AS deduplication,
NULL AS initial_extent,
NULL AS next_extent,
NULL AS min_extents,
NULL AS max_extents,
NULL AS pct_increase,
NULL AS freelists,
NULL AS freelist_groups,
NULL AS buffer_pool,
NULL AS logging,
'NONE' as partition_indexing
FROM
{requiredPrefix}_lob_subpartitions l
LEFT JOIN {requiredPrefix}_lob_partitions p ON l.table_owner = p.table_owner
    AND l.table_name = p.table_name
    AND l.column_name = p.column_name
    AND l.lob_partition_name = p.lob_partition_name
WHERE {m_ObjectClauses.GetObjectClause("l.table_owner", "l.table_name", ObjectType.Table)}";
        }

        /// <summary>
        /// Produces one row per operator, binding, argument and ancillary combination. Ordering
        /// first by primop_name descending places rows that have an ancillary primary operator
        /// ahead of those with none.
        /// </summary>
        private string GetOperatorsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool>
                {
                    m_Permissions.DbaOperators,
                    m_Permissions.DbaOpbindings,
                    m_Permissions.DbaOparguments,
                    m_Permissions.DbaOpancillary
                });
            return $@"
SELECT
o.owner,
o.operator_name,
o.number_of_binds,
b.binding#,
b.function_name,
b.return_type,
b.implementation_type_schema,
b.implementation_type,
b.property,
a.position,
a.argument_type,
an.primop_owner,
an.primop_name,
an.primop_bind#,
NULL AS comments
FROM
{requiredPrefix}_operators o
LEFT JOIN {requiredPrefix}_opbindings b ON o.owner = b.owner
    AND o.operator_name = b.operator_name
LEFT JOIN {requiredPrefix}_oparguments a ON o.owner = a.owner
    AND o.operator_name = a.operator_name
    AND b.binding# = a.binding#
LEFT JOIN {requiredPrefix}_opancillary an ON o.owner = an.owner
    AND o.operator_name = an.operator_name
    AND b.binding# = an.binding#
WHERE {m_ObjectClauses.GetObjectClause("o.owner", "o.operator_name", ObjectType.Operator)}
ORDER BY primop_name desc, owner, o.operator_name, b.binding#, a.position";
        }

        /// <summary>
        /// One row per indextype and bound operator; an indextype with no operators still yields
        /// one row through the left join.
        /// </summary>
        private string GetIndextypesScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool>
                {
                    m_Permissions.DbaIndextypes,
                    m_Permissions.DbaIndextypeOperators
                });
            return $@"
SELECT
i.owner,
i.indextype_name,
i.implementation_schema,
i.implementation_name,
i.partitioning,
i.array_dml,
{((int)m_Version < (int)DbVersionId110 ? "NULL AS maintenance_type" : "i.maintenance_type")},
o.operator_schema,
o.operator_name,
o.binding#,
NULL AS comments
FROM
{requiredPrefix}_indextypes i
LEFT JOIN {requiredPrefix}_indextype_operators o ON i.owner = o.owner
    AND i.indextype_name = o.indextype_name
WHERE {m_ObjectClauses.GetObjectClause("i.owner", "i.indextype_name", ObjectType.Indextype)}
ORDER BY owner, i.indextype_name, o.operator_name";
        }

        /// <summary>
        /// Reads primary key, unique, check, view and O constraints for objects returned by the
        /// m_objects CTE, which honours the filtering source. Primary keys sort first via decode,
        /// then rows come by constraint name and column position.
        /// </summary>
        private string GetConstraintsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> { m_Permissions.ConstraintPermissions });

            // The distinct subquery over m_objects prevents duplicate constraint rows when several
            // union branches return the same object.
            return $@"with m_owners as
(
{GetExtraOwnersSubQuery()}
),
m_objects as
(
{FilteringConditionQueryForConstraint()}
)
SELECT
c.owner,
c.constraint_name,
c.table_name,
c.constraint_type,
c.search_condition,
c.index_owner,
c.index_name,
c.status,
c.generated,
cc.column_name,
c.deferrable,
c.deferred,
c.validated,
c.rely
FROM
{requiredPrefix}_constraints c
    JOIN (select distinct owner, object_name from m_objects) o ON c.owner = o.owner AND c.table_name = o.object_name
    LEFT JOIN (SELECT DISTINCT OWNER,
                            CONSTRAINT_NAME,
                            POSITION,
                            COLUMN_NAME
                FROM {requiredPrefix}_CONS_COLUMNS WHERE {m_ObjectClauses.GetObjectClause("OWNER", "TABLE_NAME", ObjectType.Table,ObjectType.View)}) CC
        ON C.OWNER = CC.OWNER
        AND C.CONSTRAINT_NAME = CC.CONSTRAINT_NAME
WHERE {m_ObjectClauses.GetObjectClause("c.owner", "c.table_name", ObjectType.Table, ObjectType.View)} AND
    c.constraint_type IN ('P', 'U', 'C', 'V', 'O')
ORDER BY owner, decode(c.constraint_type, 'P', 1, 2), c.constraint_name, cc.position, cc.column_name";
        }

        /// <summary>
        /// Foreign keys with one row per column in position order. The schema clause sits in the
        /// join condition while the object clause sits in WHERE.
        /// </summary>
        private string GetForeignKeyConstraintsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> {m_Permissions.ConstraintPermissions});
            return $@"
SELECT
c.owner,
c.constraint_name,
c.table_name,
c.r_owner,
c.r_constraint_name,
c.delete_rule,
c.status,
c.generated,
c.deferrable,
c.deferred,
c.validated,
c.rely,
cc.column_name
FROM
{requiredPrefix}_constraints c
    join {requiredPrefix}_cons_columns cc
        on c.owner = cc.owner
        and c.constraint_name = cc.constraint_name
        and {m_ObjectClauses.GetSchemaClause("c.owner", false)}
WHERE {m_ObjectClauses.GetObjectClause("c.owner", "c.table_name", ObjectType.Table)}
    AND c.constraint_type = 'R'
ORDER BY c.owner, c.constraint_name, cc.position";
        }

        /// <summary>
        /// The prefix is dba_ only when all four flags are true. GROUP BY collapses the duplicate
        /// rows that the object-settings join can produce, and it includes editionable only on
        /// versions that select it.
        /// </summary>
        private string GetTypesScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> {m_Permissions.DbaObjects, m_Permissions.DbaTypes, m_Permissions.DbaSource, m_Permissions.DbaPlSqlObjectSettings});
            var groupBy = (int)m_Version >= (int)DbVersionId120
                              ? "t.type_name, t.owner, o.status, dpos.plsql_CCFlags, o.editionable"
                              : $"t.type_name, t.owner, o.status, dpos.plsql_CCFlags";
            // ExcludeBuiltinObjectWhereClause ends in AND or is empty, so it is placed directly
            // before the SYS_ name test to keep the WHERE valid either way.
            return $@"
SELECT
t.owner,
t.type_name,
o.status,
{((int)m_Version >= (int)DbVersionId120
          ? "o.editionable" : "'Y'")} AS editionable,
dpos.plsql_CCFlags AS CCFlags
FROM
{requiredPrefix}_objects o
left join {requiredPrefix}_plsql_object_settings dpos on dpos.owner = o.owner and dpos.name = o.object_name
INNER JOIN {requiredPrefix}_types t ON t.owner = o.owner
    AND t.type_name = o.object_name
    AND o.object_type = 'TYPE'
    AND o.subobject_name IS NULL
WHERE {m_ObjectClauses.GetObjectClause("t.owner", "t.type_name", ObjectType.Type)} AND
{ExcludeBuiltinObjectWhereClause()}
t.type_name NOT LIKE 'SYS_%'
{FilteringConditionQuery("type", "t.type_name")}
group by {groupBy}";
        }

        /// <summary>
        /// Builds one SELECT per selected schema and joins them with UNION, which removes
        /// duplicates. With no schemas and no extra dependencies the result is an empty string.
        /// </summary>
        private string GetPLSQLObjectsScript()
        {
            var sb = new StringBuilder();

            string requiredPrefix = ReturnTablePrefix(m_Permissions.RequiredPLSQLObjectsPermissions);

            foreach (var owner in m_ObjectClauses.Schemas)
            {
                // The separator goes in only after the first block; each block starts with a
                // newline, so the result reads UNION followed by SELECT.
                if (sb.Length > 0)
                {
                    sb.Append("UNION");
                }
                // Placeholders: {0} owner literal, {1} prefix, {2} editionable, {3} filter
                // condition, {4} CCFlags column, {5} settings join, {6} built-in exclusion.
                // Without an active filter, the plsqlobjects condition limits types to functions,
                // procedures, packages and package bodies.
                sb.AppendFormat(
                    @"
SELECT
o.owner,
o.object_name,
o.object_type,
o.status,
{2} AS editionable,
{4} AS CCFlags
FROM
{1}_objects o
{5}
WHERE
{6}
o.owner = {0} {3}
"
                    , owner.SqlString(), requiredPrefix, (int)m_Version >= (int)DbVersionId120 ? "o.editionable" : "'Y'",
                    FilteringConditionQuery("plsqlobjects", "o.object_name", "o.object_type"), "dpos.plsql_CCFlags",
                    "left join " + requiredPrefix + "_plsql_object_settings dpos on dpos.owner = o.owner and dpos.name = o.object_name",
                    ExcludeBuiltinObjectWhereClause());
            }

            // Adds a block for procedures, functions and packages outside the selected schemas
            // that the selector reports as extra dependencies; its WHERE uses the selector's own
            // clause instead of an owner literal.
            if (m_ObjectClauses.HasExtraDependencies(s_ProcedureFunctionPackage))
            {
                if (sb.Length > 0)
                {
                    sb.Append("UNION");
                }
                sb.AppendFormat(
                    @"
SELECT
o.owner,
o.object_name,
o.object_type,
o.status,
{2} AS editionable,
{4} AS CCFlags
FROM
{1}_objects o
{5}
WHERE {6} {0} {3}"
                    , m_ObjectClauses.GetExtraDependenciesClause("o.object_type", "o.owner", "o.object_name",
                                                                 s_ProcedureFunctionPackage), requiredPrefix,
                    (int) m_Version >= (int)DbVersionId120 ? "o.editionable" : "'Y'",
                    FilteringConditionQuery("plsqlobjects", "o.object_name", "o.object_type"), "dpos.plsql_CCFlags",
                    "left join " + requiredPrefix + "_plsql_object_settings dpos on dpos.owner = o.owner and dpos.name = o.object_name",
                    ExcludeBuiltinObjectWhereClause());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Triggers on the selected schemas with their body, WHEN clause and compiler flags. The
        /// objects join provides both status and the o alias that the built-in exclusion needs.
        /// </summary>
        private string GetTriggersScript()
        {
            var requiredPrefix = ReturnTablePrefix(m_Permissions.RequiredTriggersPermissions, false);
            return
                $@"
SELECT
t.owner,
t.trigger_name,
t.table_owner,
t.base_object_type,
t.table_name,
o.status,
t.status AS trigger_status,
{((int)m_Version >= (int)DbVersionId120 ? "o.editionable" : "'Y' AS editionable")},
t.description As trigger_description,
t.trigger_body,
t.when_clause,
dpos.plsql_CCFlags AS CCFlags
FROM {requiredPrefix}_triggers t
left join {requiredPrefix}_plsql_object_settings dpos on dpos.owner = t.owner and dpos.name = t.trigger_name
INNER JOIN {requiredPrefix}_objects o ON t.owner = o.owner
    AND t.trigger_name = o.object_name
    AND o.object_type = 'TRIGGER'
WHERE
    {ExcludeBuiltinObjectWhereClause()} {m_ObjectClauses.GetSchemaClause("t.owner", false)} {FilteringConditionQuery("trigger", "t.trigger_name")}";
        }

        /// <summary>
        /// Source lines ordered by owner, type, name and line, so consecutive rows can be joined
        /// into the full text of each object.
        /// </summary>
        private string GetObjectTextScript()
        {
            return $@"
SELECT
s.owner,
s.type,
s.name,
s.text,
s.line
FROM {ReturnTablePrefix(m_Permissions.DbaSource, false)}_source s
WHERE {m_ObjectClauses.GetObjectClause("s.type", "s.owner", "s.name", s_TextObjectTypes)}
AND s.type IN ( 'FUNCTION', 'PACKAGE', 'PACKAGE BODY', 'PROCEDURE', 'TYPE', 'TYPE BODY' )
ORDER BY owner, s.type, s.name, s.line";
        }

        /// <summary>
        /// Same shape as the object text query, restricted to TRIGGER source.
        /// </summary>
        private string GetTriggerTextScript()
        {
            return $@"
SELECT
s.owner,
s.type,
s.name,
s.text,
s.line
FROM {ReturnTablePrefix(m_Permissions.DbaSource, false)}_source s
WHERE {m_ObjectClauses.GetObjectClause("s.type", "s.owner", "s.name", ObjectType.Trigger)} AND s.type = 'TRIGGER'
ORDER BY owner, s.type, s.name, s.line";
        }

        /// <summary>
        /// last_number is read as is. The objects left join exists for the built-in exclusion, and
        /// keep_value and session_flag fall back to 'N' on older versions.
        /// </summary>
        private string GetSequencesScript()
        {
            return
                $@"
SELECT
s.sequence_owner AS owner,
s.sequence_name,
s.min_value,
s.max_value,
s.increment_by,
s.cycle_flag,
s.order_flag,
s.cache_size,
s.last_number,
{((int)m_Version >= (int)DbVersionId120 ? "s.keep_value" : "'N'")} keep_value,
{((int)m_Version >= (int)DbVersionId120 ? "s.session_flag" : "'N'")} session_flag
FROM
{ReturnTablePrefix(m_Permissions.DbaSequences, false)}_sequences s
LEFT JOIN {GetDbaObjectsTable()} o ON s.sequence_owner = o.owner
    AND s.sequence_name = o.object_name
    AND o.object_type = 'SEQUENCE'
WHERE
    {ExcludeBuiltinObjectWhereClause()}
    {m_ObjectClauses.GetObjectClause("s.sequence_owner", "s.sequence_name", ObjectType.Sequence)} {FilteringConditionQuery("sequence", "s.sequence_name")}";
        }

        /// <summary>
        /// Both branches require owner, name, target owner and target name to be non-null. Newer
        /// versions inner-join objects for the real editionable value and the built-in exclusion.
        /// </summary>
        private string GetSynonymsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> { m_Permissions.SynonymPermissions });
            string script;
            if ((int)m_Version >= (int)DbVersionId120)
            {
                script = $@"
SELECT
s.owner,
s.synonym_name,
s.table_owner,
s.table_name,
s.db_link,
o.editionable
FROM
{requiredPrefix}_synonyms s
INNER JOIN {requiredPrefix}_OBJECTS o on s.owner = o.owner and s.synonym_name = o.object_name
WHERE {ExcludeBuiltinObjectWhereClause()} ({m_ObjectClauses.GetObjectClause("s.owner", "s.synonym_name", ObjectType.Synonym)})
    AND s.owner IS NOT NULL
    AND s.synonym_name IS NOT NULL
    AND s.table_owner IS NOT NULL
    AND s.table_name IS NOT NULL
    AND o.object_type = 'SYNONYM'
    {FilteringConditionQuery("synonym", "s.synonym_name")}
";
            }
            else
            {
                // Older versions have no editionable column, so it is derived: PUBLIC synonyms
                // report 'N' and all others 'Y'. This branch uses the DbaSynonyms flag alone for
                // its prefix.
                script = $@"SELECT
s.owner,
s.synonym_name,
s.table_owner,
s.table_name,
s.db_link,
CASE WHEN s.owner='PUBLIC' THEN 'N' ELSE 'Y' END editionable
FROM
{ReturnTablePrefix(m_Permissions.DbaSynonyms, false)}_synonyms s
WHERE ({m_ObjectClauses.GetObjectClause("s.owner", "s.synonym_name", ObjectType.Synonym)})
    AND s.owner IS NOT NULL
    AND s.synonym_name IS NOT NULL
    AND s.table_owner IS NOT NULL
    AND s.table_name IS NOT NULL
    {FilteringConditionQuery("synonym", "s.synonym_name")}";
            }
            return script;
        }

        /// <summary>
        /// Public synonyms are selected by the schema of their target, so the object clause is
        /// applied to table_owner together with synonym_name.
        /// </summary>
        private string GetPublicSynonymsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> { m_Permissions.SynonymPermissions });
            string script;
            if ((int)m_Version >= (int)DbVersionId120)
            {
                script = $@"
SELECT
s.owner,
s.synonym_name,
s.table_owner,
s.table_name,
s.db_link,
o.editionable
FROM
{requiredPrefix}_synonyms s
INNER JOIN {requiredPrefix}_OBJECTS o on s.owner = o.owner and s.synonym_name = o.object_name
WHERE {ExcludeBuiltinObjectWhereClause()} (s.owner='PUBLIC' AND {m_ObjectClauses.GetObjectClause("s.table_owner", "s.synonym_name", ObjectType.PublicSynonym)})
    AND s.owner IS NOT NULL
    AND s.synonym_name IS NOT NULL
    AND s.table_owner IS NOT NULL
    AND s.table_name IS NOT NULL
    AND o.object_type = 'SYNONYM'
    {FilteringConditionQuery("publicSynonym", "s.synonym_name")}";
            }
            else
            {
                script = $@"
SELECT
s.owner,
s.synonym_name,
s.table_owner,
s.table_name,
s.db_link,
CASE WHEN s.owner='PUBLIC' THEN 'N' ELSE 'Y' END editionable
FROM
{ReturnTablePrefix(m_Permissions.DbaSynonyms, false)}_synonyms s
WHERE (s.owner='PUBLIC' AND {m_ObjectClauses.GetObjectClause("s.table_owner", "s.synonym_name", ObjectType.PublicSynonym)})
    AND s.owner IS NOT NULL
    AND s.synonym_name IS NOT NULL
    AND s.table_owner IS NOT NULL
    AND s.table_name IS NOT NULL
                    {FilteringConditionQuery("publicSynonym", "s.synonym_name")}";
            }

            return script;
        }

        /// <summary>
        /// Database links owned by the selected schemas, including the remote username and host.
        /// </summary>
        private string GetDatabaseLinksScript()
        {
            return
                $@"
SELECT
d.owner,
d.db_link,
d.username,
d.host
FROM
{ReturnTablePrefix(m_Permissions.DbaDbLinks, false)}_db_links d
WHERE {m_ObjectClauses.GetSchemaClause("d.owner", false)}";
        }

        /// <summary>
        /// The objects join matches the queue table as a TABLE so its oracle_maintained flag can
        /// exclude built-in queue tables.
        /// </summary>
        private string GetQueueTablesScript()
        {
            return $@"
SELECT
q.owner,
q.queue_table,
q.type,
q.object_type,
q.sort_order,
q.recipients,
q.message_grouping,
q.compatible,
q.primary_instance,
q.secondary_instance,
q.user_comment,
q.secure
FROM
{ReturnTablePrefix(m_Permissions.DbaQueueTables, false)}_queue_tables q
LEFT JOIN {GetDbaObjectsTable()} o ON q.owner = o.owner
    AND q.queue_table = o.object_name
    AND o.object_type = 'TABLE'
WHERE
    {ExcludeBuiltinObjectWhereClause()}
    {m_ObjectClauses.GetSchemaClause("q.owner", false)}
    {FilteringConditionQuery("queueTable", "q.queue_table")}";
        }

        /// <summary>
        /// Two filter conditions apply: one on the owning queue table and one on the queue name, so
        /// a queue can be dropped by either rule.
        /// </summary>
        private string GetQueuesScript()
        {
            return $@"
SELECT
q.owner,
q.name,
q.queue_table,
q.queue_type,
q.max_retries,
q.retry_delay,
q.enqueue_enabled,
q.dequeue_enabled,
q.retention,
q.user_comment
FROM
{ReturnTablePrefix(m_Permissions.DbaQueues, false)}_queues q
LEFT JOIN {GetDbaObjectsTable()} o ON q.owner = o.owner
    AND q.name = o.object_name
    AND o.object_type = 'QUEUE'
WHERE
    {ExcludeBuiltinObjectWhereClause()}
    {m_ObjectClauses.GetSchemaClause("q.owner", false)}
{FilteringConditionQuery("queueTable", "q.queue_table")}
{FilteringConditionQuery("queue", "q.name")}";
        }

        /// <summary>
        /// Subscribers for queues in the selected schemas, with no per-object or filtering-source
        /// restriction.
        /// </summary>
        private string GetQueueSubscribersScript()
        {
            return $@"
SELECT
q.owner,
q.queue_name,
q.consumer_name,
q.address,
q.protocol,
q.transformation,
q.delivery_mode,
q.queue_to_queue
FROM
{ReturnTablePrefix(m_Permissions.DbaQueueSubscribers, false)}_queue_subscribers q
WHERE {m_ObjectClauses.GetSchemaClause("q.owner", false)}";
        }

        /// <summary>
        /// Requiring all four event columns to be null keeps only time-based schedules and drops
        /// event-based ones.
        /// </summary>
        private string GetScheduleScript()
        {
            return
                $@"
SELECT
t.owner,
t.schedule_name,
t.start_date,
t.repeat_interval,
t.end_date,
t.comments
FROM
{ReturnTablePrefix(m_Permissions.DbaSchedulerSchedules, false)}_scheduler_schedules t
WHERE {m_ObjectClauses.GetSchemaClause("t.owner", false)} {FilteringConditionQuery("schedule", "t.schedule_name")}
AND t.EVENT_QUEUE_OWNER IS NULL
AND t.EVENT_QUEUE_NAME IS NULL
AND t.EVENT_QUEUE_AGENT IS NULL
AND t.EVENT_CONDITION IS NULL";
        }

        /// <summary>
        /// The role subquery reads dba_scheduler_job_roles by name, so it is used only when both
        /// scheduler flags are true and the version is at least DbVersionId110. Otherwise
        /// database_role is NULL. Only PL/SQL-block and stored-procedure jobs, or jobs that name a
        /// program, are kept.
        /// </summary>
        private string GetJobScript()
        {
            var databaseRoles = m_Permissions.DbaSchedulerJobs && m_Permissions.DbaSchedulerJobRoles && (int)m_Version >= (int)DbVersionId110
                ? "(select database_role from dba_scheduler_job_roles where owner = t.owner and job_name = t.job_name) as database_role"
                : "NULL as database_role";
            return $@"
SELECT
t.owner,
t.job_name,
t.program_owner,
t.program_name,
t.job_action,
t.job_type,
t.schedule_owner,
t.schedule_name,
t.repeat_interval,
t.event_condition,
t.start_date,
t.end_date,
t.job_class,
t.schedule_limit,
t.job_priority,
t.job_weight,
t.max_run_duration,
t.max_runs,
t.max_failures,
t.logging_level,
t.restartable,
t.stop_on_window_close,
t.raise_events,
t.comments,
t.auto_drop,
t.enabled,
NULL as follow_default_timezone,
{((int)m_Version >= (int)DbVersionId110
      ? "t.instance_id" : "NULL as instance_id")},
{((int)m_Version >= (int)DbVersionId110
      ? "t.credential_owner" : "NULL as credential_owner")},
{((int)m_Version >= (int)DbVersionId110
      ? "t.credential_name" : "NULL as credential_name")},
{((int)m_Version >= (int)DbVersionId112
      ? "t.destination_owner" : "NULL as destination_owner")},
{((int)m_Version >= (int)DbVersionId112
      ? "t.destination" : "NULL as destination")},
{databaseRoles},
{((int)m_Version >= (int)DbVersionId112
      ? "t.allow_runs_in_restricted_mode" : "NULL as allow_runs_in_restricted_mode")}
FROM
{ReturnTablePrefix(m_Permissions.DbaSchedulerJobs, false)}_scheduler_jobs t
WHERE {m_ObjectClauses.GetSchemaClause("t.owner", false)} {FilteringConditionQuery("job", "t.job_name")} and ( t.job_type IN ('PLSQL_BLOCK','STORED_PROCEDURE') OR t.program_name IS NOT NULL ) ";
        }

        /// <summary>
        /// With the flag, the SYS-qualified dba_ view is read and filtered by schema. Without it,
        /// the user_ view is read, user stands in for owner, and no WHERE is added.
        /// </summary>
        private string GetTransformationsScript()
        {
            var hasRights = m_Permissions.DbaAttributeTransformation;
            return $@"
SELECT
{(hasRights ? "t.owner" : "user as owner")},
t.name,
t.from_type,
t.to_type,
t.attribute,
t.attribute_transformation
FROM
{(hasRights ? "sys." : "")}{ReturnTablePrefix(m_Permissions.DbaAttributeTransformation, true)}_attribute_transformations t
{(hasRights ? "WHERE " + m_ObjectClauses.GetSchemaClause("t.owner", false) : "")}";
        }

        /// <summary>
        /// The prefix is dba_ only when all three flags hold, and the schema column is chosen by
        /// comparing that prefix. A grant matches when its object is selected, its grantee is a
        /// selected schema, or its table_name equals a selected schema. Column grants follow with
        /// UNION ALL as OBJECT_TYPE 'COLUMN'.
        /// </summary>
        private string GetObjectPrivilegesScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool> {m_Permissions.DbaTabPrivs, m_Permissions.DbaObjects, m_Permissions.DbaColPrivs});
            var schemaColumnName = requiredPrefix == c_Dba ? "p.owner" : "p.table_schema";
            var isVersion12CorHigher = VersionIsGreaterThan12C();
            // On newer versions, rows of grant type USER are kept even when no object matched.
            // Otherwise the left join to objects must find the object; SYS_PLSQL_ names are
            // excluded in both halves.
            return $@"
SELECT p.grantor
    ,p.grantee
    ,{schemaColumnName} as table_schema
    ,p.table_name
    ,NULL AS column_name
    ,p.privilege
    ,p.grantable
    ,p.hierarchy
    ,{(isVersion12CorHigher ? "p.type" : "NULL")} as priv_type
    ,{(isVersion12CorHigher ? "decode(p.type, 'USER', 'USER', o.OBJECT_TYPE)" : "o.OBJECT_TYPE")} as OBJECT_TYPE
FROM
    {requiredPrefix}_tab_privs p
LEFT JOIN
    {requiredPrefix}_objects o on p.table_name = o.object_name and {schemaColumnName} = o.owner
WHERE
    {ExcludeBuiltinObjectWhereClause()}
    ({m_ObjectClauses.GetObjectClause(schemaColumnName, "p.table_name", s_ObjectPrivilegeObjectTypes)} or
    {m_ObjectClauses.GetSchemaClause("p.grantee", false)} or
    {m_ObjectClauses.GetSchemaClause("p.table_name", false)}) and
    {(isVersion12CorHigher ? "(p.type = 'USER' or o.OBJECT_TYPE IS NOT NULL)" : "o.OBJECT_TYPE IS NOT NULL")} and
    p.table_name NOT LIKE 'SYS_PLSQL_%'
    {FilteringConditionQuery("userobjectprivileges", "p.table_name")}

UNION ALL

SELECT p.grantor
    ,p.grantee
    ,{schemaColumnName} as table_schema
    ,p.table_name
    ,p.column_name
    ,p.privilege
    ,p.grantable
    ,NULL AS hierarchy
    ,NULL as priv_type
    ,'COLUMN' as OBJECT_TYPE
FROM
    {requiredPrefix}_col_privs p
WHERE
    ({m_ObjectClauses.GetObjectClause(schemaColumnName, "p.table_name", s_ObjectPrivilegeObjectTypes)} or
    {m_ObjectClauses.GetSchemaClause("p.grantee", false)} or
    {m_ObjectClauses.GetSchemaClause("p.table_name", false)}) and
    p.table_name NOT LIKE 'SYS_PLSQL_%'
    {FilteringConditionQuery("userobjectprivileges", "p.table_name")}
";
        }

        /// <summary>
        /// True at or above DbVersionId120, not only above it.
        /// </summary>
        private bool VersionIsGreaterThan12C()
        {
            return (int) m_Version >= (int)DbVersionId120;
        }

        /// <summary>
        /// dba_sys_privs names the grantee column grantee, while user_sys_privs uses username, so
        /// the column is chosen by the same flag as the prefix. The schema filter is applied only
        /// in the dba_ form.
        /// </summary>
        private string GetSystemPrivilegesScript()
        {
            var isDBA = m_Permissions.DbaSysPrivs;
            return $@"
SELECT {(isDBA ? "p.grantee" : "p.username")} grantee
    ,p.privilege
    ,p.admin_option
    ,{((int)m_Version >= (int)DbVersionId120 ? "common" : "'NO'")} as common
FROM
  {ReturnTablePrefix(m_Permissions.DbaSysPrivs, true)}_sys_privs p
{(isDBA ? "WHERE " + m_ObjectClauses.GetSchemaClause("p.grantee", false) : "")}";
        }

        /// <summary>
        /// Same dba_/user_ split as system privileges, for granted roles. common falls back to 'NO'
        /// below DbVersionId120.
        /// </summary>
        private string GetRolePrivilegesScript()
        {
            var isDBA = m_Permissions.DbaRolePrivs;
            return $@"
SELECT
    {(isDBA ? "grantee" : "username")} grantee,
    granted_role,
    default_role,
    admin_option,
    {((int)m_Version >= (int)DbVersionId120 ? "common" : "'NO'")} as common
FROM
  {ReturnTablePrefix(m_Permissions.DbaRolePrivs, true)}_role_privs p
{(isDBA ? "WHERE " + m_ObjectClauses.GetSchemaClause("p.grantee", false) : "")}";
        }

        /// <summary>
        /// Role grants on program units owned by the selected schemas.
        /// </summary>
        private string GetProgUnitPrivilegesScript()
        {
            return $@"
SELECT
    owner,
    object_name,
    object_type,
    role
FROM
    {ReturnTablePrefix(m_Permissions.DbaCodeRolePrivs, false)}_code_role_privs p
WHERE
    {m_ObjectClauses.GetSchemaClause("p.owner", false)}
";
        }

        /// <summary>
        /// With both flags, users and roles are returned together: user rows have a NULL role and
        /// is_empty 'FALSE', role rows have a NULL username and 'TRUE'. Otherwise only all_users is
        /// read and the result has no role column.
        /// </summary>
        private string GetUsersScript()
        {
                if (m_Permissions.DbaUsers && m_Permissions.DbaRoles)
                {
                    return $@"select u.username, NULL as role, 'FALSE' as is_empty FROM dba_users u
UNION ALL
select null, r.role, 'TRUE' as is_empty from dba_roles r";
                }

                return "SELECT u.username, 'FALSE' as is_empty FROM all_users u";
        }

        /// <summary>
        /// Partition key columns at level 1 and subpartition key columns at level 2 for selected
        /// tables and indexes, ordered by column position within each level.
        /// </summary>
        private string GetPartitionKeyColumnsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool>
            {
                m_Permissions.PartitionKeyColumnsPermissions
            });
            return $@"
SELECT
p.owner,
p.object_type,
p.name,
1 AS partition_level,
p.column_name,
p.column_position
FROM
{requiredPrefix}_part_key_columns p
WHERE {m_ObjectClauses.GetObjectClause("p.owner", "p.name", ObjectType.Table, ObjectType.Index)}
UNION ALL
SELECT
p.owner,
p.object_type,
p.name,
2 AS partition_level,
p.column_name,
p.column_position
FROM
{requiredPrefix}_subpart_key_columns p
WHERE {m_ObjectClauses.GetObjectClause("p.owner", "p.name", ObjectType.Table, ObjectType.Index)}
ORDER BY object_type, name, partition_level, column_position";
        }

        /// <summary>
        /// Log groups read from the view chosen by the DbaLogGroups flag alone, filtered by the
        /// table object clause.
        /// </summary>
        private string GetLogGroupsScript()
        {
            var requiredPrefix = ReturnTablePrefix(new List<bool>
                {
                    m_Permissions.DbaLogGroups,
                    m_Permissions.DbaLogGroupColumns
                });
            return
                $@"
SELECT
owner,
table_name,
log_group_name,
log_group_type,
always,
generated
FROM {ReturnTablePrefix(m_Permissions.DbaLogGroups, false)}_log_groups
WHERE {m_ObjectClauses.GetObjectClause("owner", "table_name", ObjectType.Table)}";
        }

        /// <summary>
        /// Sorted by position within each log group, so the column list can be rebuilt in declared
        /// order even though position is not selected.
        /// </summary>
        private string GetLogGroupColumnsScript()
        {
            return
                $@"
SELECT
owner,
table_name,
log_group_name,
column_name,
logging_property
FROM {ReturnTablePrefix(m_Permissions.DbaLogGroupColumns, false)}_log_group_columns
WHERE {m_ObjectClauses.GetObjectClause("owner", "table_name", ObjectType.Table)}
ORDER BY owner, table_name, log_group_name, column_name, position";
        }

        /// <summary>
        /// Only REF columns stored with a rowid or scoped to a table are returned.
        /// </summary>
        private string GetRefConstraintsScript()
        {
            return
                $@"
SELECT
owner,
table_name,
column_name,
with_rowid,
is_scoped,
scope_table_owner,
scope_table_name
FROM {ReturnTablePrefix(m_Permissions.DbaRefs, false)}_refs
WHERE (with_rowid = 'YES' OR is_scoped = 'YES')
    AND {m_ObjectClauses.GetObjectClause("owner", "table_name", ObjectType.Table)}";
        }

        /// <summary>
        /// Returns a SQL fragment to append after a WHERE. Missing names give an empty string.
        /// plsqlobjects with a type field and no active filter gives a fixed type restriction. A
        /// null data source gives an empty string, and any other case is delegated to the data
        /// source with all arguments.
        /// </summary>
        private string FilteringConditionQuery(string typeName, string fieldName, string fieldType = null, string additionalPart = null, bool reverse = false, string owners = null)
        {
            if (string.IsNullOrEmpty(typeName)
                || string.IsNullOrEmpty(fieldName))
            {
                return string.Empty;
			}

			if (typeName == "plsqlobjects" && fieldType != null)
			{
				if (m_ScriptOptions.FilteringDataSource == null || !m_ScriptOptions.FilteringDataSource.IsActiveFilter)
					return " AND o.object_type IN ('FUNCTION', 'PROCEDURE', 'PACKAGE', 'PACKAGE BODY') ";
			}

			// A data source that exists but is inactive is still asked for a condition here, so
			// for types other than plsqlobjects this test checks only for null.
			if (m_ScriptOptions.FilteringDataSource == null)
                return string.Empty;

            return m_ScriptOptions.FilteringDataSource.GetSqlQueryCondition(typeName, fieldName, fieldType, additionalPart, reverse, owners);
        }

        /// <summary>
        /// Builds the body of the m_objects CTE and relies on an m_owners CTE declared earlier in
        /// the same WITH. Without a data source it returns every object of those owners.
        /// </summary>
        private string FilteringConditionQueryForConstraint()
        {
            if (m_ScriptOptions.FilteringDataSource == null)
            {
                return string.Format(
@"select o.owner, o.object_name
from {1}_objects o
    inner join m_owners mo on mo.owner = o.owner{0}", string.Empty, ReturnTablePrefix(m_Permissions.DbaObjects, false));
            }

            var sbQuery = new StringBuilder();
            var excludedFilters = new StringBuilder();
            // These keys are skipped, so their object types stay in the base query and get no
            // per-type union branch.
            var filters = new[] { "materializedView", "userGrants", "userobjectprivileges", "publicsynonym", "synonym" };
            // For example, a selected key "table" adds 'TABLE' to the exclusion list and a union
            // branch returning TABLE objects that pass the table condition. The base query then
            // returns every other object type unfiltered.
            foreach (var filterCondition in m_ScriptOptions.FilteringDataSource.SelectedObjectsList)
            {
                if (!filters.Contains(filterCondition.Key))
                {
                    var andQuery = excludedFilters.Length > 0 ? "," : string.Empty;
                    excludedFilters.Append(andQuery + " " + $"'{filterCondition.Key.ToUpper()}'");

                    var additionalPart = FilteringConditionQuery(filterCondition.Key, "o.object_name");
                    // Conditions that do not already start with AND are prefixed with it so they
                    // can follow the object_type test.
                    if (!additionalPart.TrimStart(new[] { ' ' }).StartsWith("AND"))
                    {
                        additionalPart = " AND " + additionalPart;
                    }

                    var query = $@"
where o.object_type {""}in {
                            $"('{filterCondition.Key.ToUpper()}')"
                            }{additionalPart}";
                    sbQuery.AppendLine("union");
                    sbQuery.AppendLine(
$@"select o.owner, o.object_name
from {ReturnTablePrefix(m_Permissions.DbaObjects, false)}_objects o
    inner join m_owners mo on mo.owner = o.owner{query}");
                }
            }

            var queryConditions = excludedFilters.Length > 0
                ? $@"
where o.object_type {"not "}in {
                        $"({excludedFilters.ToString().ToUpper()})"}"
                : string.Empty;

            // Inserted at the start so the base query comes first and each union line collected
            // above follows it.
            sbQuery.Insert(0,
$@"select o.owner, o.object_name
from {ReturnTablePrefix(m_Permissions.DbaObjects, false)}_objects o
    inner join m_owners mo on mo.owner = o.owner{queryConditions}
");

            return sbQuery.ToString();
        }

        /// <summary>
        /// Adds referenced schemas outside the selected list with UNION, which also removes any
        /// duplicates among them. The result serves as the m_owners CTE for the column and
        /// constraint queries.
        /// </summary>
        public string GetExtraOwnersSubQuery()
        {
            var sb = new StringBuilder();
            sb.Append(GetOwnersSubQuery());

            foreach (var i in m_ObjectClauses.GetExtraReferencedSchemas())
            {
                if (!m_ObjectClauses.Schemas.Contains(i))
                {
                    sb.AppendLine("UNION");
                    sb.AppendLine("SELECT '" + EscapeSqlLiteral(i) + "' as owner from dual");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// For each of four object kinds, asks the filtering source for a reversed condition on
        /// REFERENCED_NAME, limited to referenced owners. With none, it returns an empty string and
        /// the caller writes its own WHERE.
        /// </summary>
        private string PrepareMViewRelatedConditions(string tablePrefix)
        {
            var conditions = new List<string>();
            
            string[] fLists = { "materializedView", "table", "view", "synonym" };
            var referencedSchemasCondition = m_ObjectClauses.GetSchemaClause("REFERENCED_OWNER", true);

            foreach (var filter in fLists)
            {
                var filterCondition = FilteringConditionQuery(filter, "REFERENCED_NAME", null, null, true, referencedSchemasCondition);
                // Maps the filter key to the dictionary type name: materializedView becomes
                // MATERIALIZED VIEW, and the others are upper-cased, so synonym becomes SYNONYM.
                var refType = filter == "materializedView" ? "MATERIALIZED VIEW" : filter.ToUpper();
                if (!string.IsNullOrEmpty(filterCondition))
                {
                    conditions.Add($"(REFERENCED_TYPE = '{refType}' {filterCondition})");
                }
            }

            if (conditions.Count == 0)
            {
                return string.Empty;
            }

            // Counts each materialized view's dependencies on objects matching any condition,
            // ignoring self-references, and keeps only views with no such dependency. The text
            // ends in its own where clause, which the caller extends with AND.
            return $@"left join (
        select OWNER, NAME, COUNT(*) as OBJ_COUNT
            from {tablePrefix}_dependencies
            where TYPE = 'MATERIALIZED VIEW' and (NAME <> REFERENCED_NAME or OWNER <> REFERENCED_OWNER)
            and (
                {string.Join($" OR{Environment.NewLine}                ", conditions)}
            )
        group by OWNER, NAME
    ) depsOnFilteredOutObjects ON depsOnFilteredOutObjects.OWNER = m.OWNER and depsOnFilteredOutObjects.NAME = m.mview_name
    where (depsOnFilteredOutObjects.OBJ_COUNT is null or depsOnFilteredOutObjects.OBJ_COUNT = 0)";
        }

        /// <summary>
        /// Adds alias qu only when queueTable is a selected filter key; the queueTable condition in
        /// GetTablesScript then filters on qu.queue_table.
        /// </summary>
        private string PrepareJoinForQueueTable()
        {
            var sb = new StringBuilder();
            if (CheckIgnoreRulesSelectedObject("queueTable"))
            {
                sb.AppendLine($@"LEFT JOIN {ReturnTablePrefix(m_Permissions.DbaQueueTables, false)}_queue_tables qu ON t.owner = qu.owner
            AND t.table_name = qu.queue_table");
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Appends NOT EXISTS clauses for the tables query, each added only when its filter key is
        /// selected. The mv and mvl aliases they use come from the joins in GetTablesScript.
        /// </summary>
        private string PrepareTableRelatedConditions()
        {
            var sb = new StringBuilder();

            var filters = new Dictionary<string, string>();
            // Placeholders: {0} dependencies prefix, {1} referenced type equal to the key, {2}
            // reversed filter condition. Only non-HARD dependencies on other objects count, and
            // prebuilt materialized-view containers are exempt.
            filters.Add("VIEW", @" AND NOT EXISTS (SELECT d.owner, d.name FROM {0}_DEPENDENCIES d
WHERE t.owner = d.owner AND t.table_name = d.name AND d.referenced_type = '{1}' AND d.dependency_type <> 'HARD' and d.Name <> d.REFERENCED_NAME and mv.build_mode <> 'PREBUILT' {2})");
            filters.Add("TABLE", @" AND NOT EXISTS (SELECT d.owner, d.name FROM {0}_DEPENDENCIES d
WHERE t.owner = d.owner AND t.table_name = d.name AND d.referenced_type = '{1}' AND d.dependency_type <> 'HARD' and d.Name <> d.REFERENCED_NAME and mv.build_mode <> 'PREBUILT' {2})");


            // Drops container tables of non-prebuilt materialized views, except when the row's own
            // mv join already matched.
            if (CheckIgnoreRulesSelectedObject("materializedView"))
            {
                sb.AppendLine($@" AND NOT EXISTS (SELECT igr_mv.owner, igr_mv.mview_name FROM {ReturnTablePrefix(m_Permissions.DbaMviews, false)}_mviews igr_mv
WHERE t.owner = igr_mv.owner AND t.table_name = igr_mv.container_name AND igr_mv.BUILD_MODE <> 'PREBUILT' AND mv.mview_name is null)");
            }

            foreach (var filter in filters)
            {
                if (CheckIgnoreRulesSelectedObject(filter.Key))
                {
                    sb.AppendLine(string.Format(filter.Value,
                        ReturnTablePrefix(m_Permissions.DbaDependencies, false),
                        filter.Key,
                        FilteringConditionQuery(filter.Key, "d.REFERENCED_NAME", null, null, true)));
                }
            }

            // Drops materialized view log tables, with the same staging-log rule as the main join,
            // unless the row's own mvl join already matched.
            if (CheckIgnoreRulesSelectedObject("materializedViewLog"))
            {
                var tableLogSelect = (int)m_Version >= (int)DbVersionId120
                                         ? "(igr_mvl.staging_log = 'YES' AND t.table_name = igr_mvl.master) OR t.table_name = igr_mvl.log_table"
                                         : "t.table_name = igr_mvl.log_table";
                sb.AppendLine($@" AND NOT EXISTS (SELECT igr_mvl.log_owner, igr_mvl.master FROM {ReturnTablePrefix(m_Permissions.DbaMviewLogs, false)}_mview_logs igr_mvl
WHERE t.owner = igr_mvl.log_owner AND ({tableLogSelect}) AND mvl.master is null)");
            }

            return sb.ToString();
        }

        /// <summary>
        /// True only when a data source exists and its selected objects include the key; the match
        /// depends on the dictionary's key comparer.
        /// </summary>
        private bool CheckIgnoreRulesSelectedObject(string key)
        {
            return m_ScriptOptions.FilteringDataSource != null && m_ScriptOptions.FilteringDataSource.SelectedObjectsList.ContainsKey(key);
        }

        /// <summary>
        /// Returns "all" as soon as any flag is false and "dba" only when all are true; an empty
        /// list gives "dba". For example, {true, false} gives "all".
        /// </summary>
        private static string ReturnTablePrefix(IEnumerable<bool> permissions)
        {
            return permissions.Any(permission => !permission) ? c_All : c_Dba;
        }

        /// <summary>
        /// true gives "dba"; false gives "user" when asUser is set and "all" otherwise.
        /// </summary>
        private static string ReturnTablePrefix(bool permission, bool asUser = false)
        {
            return permission ? c_Dba : (asUser ? "user" : c_All);
        }

        /// <summary>
        /// The fragment names alias o and ends with AND, so callers must join an objects view as o
        /// and place it directly before another condition. Below DbVersionId120 it is empty.
        /// </summary>
        private string ExcludeBuiltinObjectWhereClause()
        {
            return (int)m_Version >= (int)DbVersionId120 ? $"(o.oracle_maintained = 'N' OR o.oracle_maintained IS NULL) AND" : "";
        }
    }
}
