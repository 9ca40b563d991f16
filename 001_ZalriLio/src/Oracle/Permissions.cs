/*
 * Records which Oracle DBA_ dictionary views a user can read, as one public bool flag per view,
 * and combines those flags into grouped checks for tables, columns, indexes, partitions, views,
 * materialized views, PL/SQL objects and triggers. The constructor receives the names the user can
 * access, narrows them to a fixed list of known names, and sets each flag by lookup.
 * AssignAllPermissionsIfPossible can then turn every flag on when the supplied grant list contains
 * SELECT ANY DICTIONARY. WriteToLogAvailablePermissions serializes the flags to JSON and logs them
 * under the user id, so the log shows such an upgrade only if that call came first. Both of these
 * methods change or read the Permissions argument, not this instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ZalriLio.Shared.Utils.Logging;
using Newtonsoft.Json;

namespace ZalriLio.Oracle
{
	/// <summary>
    /// Used by the GetPermissions class to return meaningful data about
    /// the currently logged in user. Can be saved into json format using
    /// Json.Net
    /// </summary>
    [DataContract]
    public class Permissions
    {
        /// <summary>
        /// Each flag is true when the name of its DBA_ view was in the set given to the
        /// constructor, or after AssignAllPermissionsIfPossible granted everything; DataMember
        /// makes it one of the fields written to the JSON log.
        /// </summary>
        [DataMember] public bool DbaRefs;
        /// <summary>
        /// Set from the plural name "DBA_ATTRIBUTE_TRANSFORMATIONS", even though the field name is
        /// singular.
        /// </summary>
        [DataMember] public bool DbaAttributeTransformation;
        [DataMember] public bool DbaCluColumns;
        [DataMember] public bool DbaClusterHashExpressions;
        [DataMember] public bool DbaClusteringDimensions;
        [DataMember] public bool DbaClusteringKeys;
        [DataMember] public bool DbaClusteringTables;
        [DataMember] public bool DbaColComments;
        [DataMember] public bool DbaColPrivs;
        [DataMember] public bool DbaConsColumns;
        [DataMember] public bool DbaConsObjColumns;
        [DataMember] public bool DbaConstraints;
        [DataMember] public bool DbaDbLinks;
        [DataMember] public bool DbaDependencies;
        [DataMember] public bool DbaExternalLocations;
        [DataMember] public bool DbaExternalTables;
        [DataMember] public bool DbaIndColumns;
        [DataMember] public bool DbaIndPartitions;
        [DataMember] public bool DbaIndSubpartitions;
        [DataMember] public bool DbaIndexes;
        [DataMember] public bool DbaIndextypeComments;
        [DataMember] public bool DbaIndextypeOperators;
        [DataMember] public bool DbaIndextypes;
        [DataMember] public bool DbaJoinIndColumns;
        [DataMember] public bool DbaLobPartitions;
        [DataMember] public bool DbaLobSubpartitions;
        [DataMember] public bool DbaLobs;
        [DataMember] public bool DbaLogGroupColumns;
        [DataMember] public bool DbaLogGroups;
        [DataMember] public bool DbaMviewComments;
        [DataMember] public bool DbaMviewLogs;
        [DataMember] public bool DbaMviews;
        [DataMember] public bool DbaNestedTables;
        [DataMember] public bool DbaObjColattrs;
        [DataMember] public bool DbaObjects;
        [DataMember] public bool DbaOpancillary;
        [DataMember] public bool DbaOparguments;
        [DataMember] public bool DbaOpbindings;
        [DataMember] public bool DbaOperatorComments;
        [DataMember] public bool DbaOperators;
        [DataMember] public bool DbaPartIndexes;
        [DataMember] public bool DbaPartKeyColumns;
        [DataMember] public bool DbaPartTables;
        [DataMember] public bool DbaQueueSubscribers;
        [DataMember] public bool DbaQueueTables;
        [DataMember] public bool DbaQueues;
        [DataMember] public bool DbaRolePrivs;
        [DataMember] public bool DbaSequences;
        [DataMember] public bool DbaSnapshots;
        [DataMember] public bool DbaSource;
        [DataMember] public bool DbaSubpartKeyColumns;
        [DataMember] public bool DbaSubpartitionTemplates;
        [DataMember] public bool DbaSynonyms;
        [DataMember] public bool DbaSysPrivs;
        [DataMember] public bool DbaTabCols;
        [DataMember] public bool DbaTabComments;
        [DataMember] public bool DbaTabPartitions;
        [DataMember] public bool DbaTabPrivs;
        /// <summary>
        /// Set from "DBA_TAB_SUBPARTITIONS"; the capital P exists only in the field name.
        /// </summary>
        [DataMember] public bool DbaTabSubPartitions;
        [DataMember] public bool DbaTables;
        [DataMember] public bool DbaTriggers;
        [DataMember] public bool DbaTypes;
        [DataMember] public bool DbaUsers;
        [DataMember] public bool DbaVarrays;
        [DataMember] public bool DbaViews;
        [DataMember] public bool DbaClusteringJoins;
        [DataMember] public bool DbaIlmobjects;
        [DataMember] public bool DbaTabIdentityCols;
        [DataMember] public bool DbaClusters;
        [DataMember] public bool DbaEncryptedColumns;
        [DataMember] public bool DbaCollTypes;
        [DataMember] public bool DbaIlmdatamovementpolicies;
        [DataMember] public bool DbaCodeRolePrivs;
        [DataMember] public bool DbaRoles;
        [DataMember] public bool DbaObjectTables;
        /// <summary>
        /// Set from "DBA_PLSQL_OBJECT_SETTINGS", and required by both the PL/SQL object check and
        /// the trigger check.
        /// </summary>
        [DataMember] public bool DbaPlSqlObjectSettings;
        [DataMember] public bool DbaSchedulerJobs;
        [DataMember] public bool DbaSchedulerJobRoles;
        [DataMember] public bool DbaSchedulerSchedules;

        /// <summary>
        /// Constants
        /// </summary>
        private readonly HashSet<string> _mListOfPermissions = new HashSet<string>
        {
            "DBA_REFS",
            "DBA_ATTRIBUTE_TRANSFORMATIONS",
            "DBA_CLU_COLUMNS",
            "DBA_CLUSTER_HASH_EXPRESSIONS",
            "DBA_CLUSTERING_DIMENSIONS",
            "DBA_CLUSTERING_KEYS",
            "DBA_CLUSTERING_TABLES",
            "DBA_CLUSTERING_JOINS",
            "DBA_COL_COMMENTS",
            "DBA_COL_PRIVS",
            "DBA_CONS_COLUMNS",
            "DBA_CONS_OBJ_COLUMNS",
            "DBA_CONSTRAINTS",
            "DBA_DB_LINKS",
            "DBA_DEPENDENCIES",
            "DBA_EXTERNAL_LOCATIONS",
            "DBA_EXTERNAL_TABLES",
            "DBA_IND_COLUMNS",
            "DBA_IND_PARTITIONS",
            "DBA_IND_SUBPARTITIONS",
            "DBA_INDEXES",
            "DBA_INDEXTYPE_COMMENTS",
            "DBA_INDEXTYPE_OPERATORS",
            "DBA_INDEXTYPES",
            "DBA_JOIN_IND_COLUMNS",
            "DBA_LOB_PARTITIONS",
            "DBA_LOB_SUBPARTITIONS",
            "DBA_LOBS",
            "DBA_LOG_GROUP_COLUMNS",
            "DBA_LOG_GROUPS",
            "DBA_MVIEW_COMMENTS",
            "DBA_MVIEW_LOGS",
            "DBA_MVIEWS",
            "DBA_NESTED_TABLES",
            "DBA_OBJ_COLATTRS",
            "DBA_OBJECTS",
            "DBA_OPANCILLARY",
            "DBA_OPARGUMENTS",
            "DBA_OPBINDINGS",
            "DBA_OPERATOR_COMMENTS",
            "DBA_OPERATORS",
            "DBA_PART_INDEXES",
            "DBA_PART_KEY_COLUMNS",
            "DBA_PART_TABLES",
            "DBA_QUEUE_SUBSCRIBERS",
            "DBA_QUEUE_TABLES",
            "DBA_QUEUES",
            "DBA_REFS",
            "DBA_ROLE_PRIVS",
            "DBA_SEQUENCES",
            "DBA_SNAPSHOTS",
            "DBA_SOURCE",
            "DBA_SUBPART_KEY_COLUMNS",
            "DBA_SUBPARTITION_TEMPLATES",
            "DBA_SYNONYMS",
            "DBA_SYS_PRIVS",
            "DBA_TAB_COLS",
            "DBA_TAB_COMMENTS",
            "DBA_TAB_PARTITIONS",
            "DBA_TAB_PRIVS",
            "DBA_TAB_SUBPARTITIONS",
            "DBA_TABLES",
            "DBA_TRIGGERS",
            "DBA_TYPES",
            "DBA_USERS",
            "DBA_VARRAYS",
            "DBA_VIEWS",
            "DBA_ILMOBJECTS",
            "DBA_TAB_IDENTITY_COLS",
            "DBA_CLUSTERS",
            "DBA_ENCRYPTED_COLUMNS",
            "DBA_COLL_TYPES",
            "DBA_ILMDATAMOVEMENTPOLICIES",
            "DBA_CODE_ROLE_PRIVS",
            "DBA_ROLES",
            "DBA_OBJECT_TABLES",
            "DBA_PLSQL_OBJECT_SETTINGS",
            "DBA_SCHEDULER_JOBS",
            "DBA_SCHEDULER_JOB_ROLES",
            "DBA_SCHEDULER_SCHEDULES"
        };

        /// <summary>
        /// Initializes permissions by comparing given available permissions against list of permissions
        /// on this object. Use properties of this object to access results of this comparison
        /// </summary>
        /// <param name="available">All permissions that the currently logged in user has access to
        /// in all_objects</param>
        /// <param name="userId">The user ID that is currently testing and logged in</param>
        public Permissions(HashSet<string> available, string userId)
        {
            // The user id is not a DataMember, so it is left out of the serialized flags and is
            // written separately into the log header.
            UserId = userId;
            // IntersectWith changes the caller's set in place, so after construction it holds only
            // the names it shares with the fixed list. Every later lookup uses the comparer of the
            // caller's set, so whether matching is case-sensitive depends on how the caller built
            // that set.
            available.IntersectWith(_mListOfPermissions);

            // Each flag is a plain membership test. For example, if the set holds "DBA_TABLES" but
            // not "DBA_VIEWS", DbaTables becomes true and DbaViews stays false, and the field
            // default of false remains for any name that is absent.
            DbaRefs = available.Contains("DBA_REFS");
            DbaAttributeTransformation = available.Contains("DBA_ATTRIBUTE_TRANSFORMATIONS");
            DbaCluColumns = available.Contains("DBA_CLU_COLUMNS");
            DbaClusterHashExpressions = available.Contains("DBA_CLUSTER_HASH_EXPRESSIONS");
            DbaClusteringDimensions = available.Contains("DBA_CLUSTERING_DIMENSIONS");
            DbaClusteringKeys = available.Contains("DBA_CLUSTERING_KEYS");
            DbaClusteringTables = available.Contains("DBA_CLUSTERING_TABLES");
            DbaClusteringJoins = available.Contains("DBA_CLUSTERING_JOINS");
            DbaColComments = available.Contains("DBA_COL_COMMENTS");
            DbaColPrivs = available.Contains("DBA_COL_PRIVS");
            DbaConsColumns = available.Contains("DBA_CONS_COLUMNS");
            DbaConsObjColumns = available.Contains("DBA_CONS_OBJ_COLUMNS");
            DbaConstraints = available.Contains("DBA_CONSTRAINTS");
            DbaDbLinks = available.Contains("DBA_DB_LINKS");
            DbaDependencies = available.Contains("DBA_DEPENDENCIES");
            DbaExternalLocations = available.Contains("DBA_EXTERNAL_LOCATIONS");
            DbaExternalTables = available.Contains("DBA_EXTERNAL_TABLES");
            DbaIndColumns = available.Contains("DBA_IND_COLUMNS");
            DbaIndPartitions = available.Contains("DBA_IND_PARTITIONS");
            DbaIndSubpartitions = available.Contains("DBA_IND_SUBPARTITIONS");
            DbaIndexes = available.Contains("DBA_INDEXES");
            DbaIndextypeComments = available.Contains("DBA_INDEXTYPE_COMMENTS");
            DbaIndextypeOperators = available.Contains("DBA_INDEXTYPE_OPERATORS");
            DbaIndextypes = available.Contains("DBA_INDEXTYPES");
            DbaJoinIndColumns = available.Contains("DBA_JOIN_IND_COLUMNS");
            DbaLobPartitions = available.Contains("DBA_LOB_PARTITIONS");
            DbaLobSubpartitions = available.Contains("DBA_LOB_SUBPARTITIONS");
            DbaLobs = available.Contains("DBA_LOBS");
            DbaLogGroupColumns = available.Contains("DBA_LOG_GROUP_COLUMNS");
            DbaLogGroups = available.Contains("DBA_LOG_GROUPS");
            DbaMviewComments = available.Contains("DBA_MVIEW_COMMENTS");
            DbaMviewLogs = available.Contains("DBA_MVIEW_LOGS");
            DbaMviews = available.Contains("DBA_MVIEWS");
            DbaNestedTables = available.Contains("DBA_NESTED_TABLES");
            DbaObjColattrs = available.Contains("DBA_OBJ_COLATTRS");
            DbaObjects = available.Contains("DBA_OBJECTS");
            DbaOpancillary = available.Contains("DBA_OPANCILLARY");
            DbaOparguments = available.Contains("DBA_OPARGUMENTS");
            DbaOpbindings = available.Contains("DBA_OPBINDINGS");
            DbaOperatorComments = available.Contains("DBA_OPERATOR_COMMENTS");
            DbaOperators = available.Contains("DBA_OPERATORS");
            DbaPartIndexes = available.Contains("DBA_PART_INDEXES");
            DbaPartKeyColumns = available.Contains("DBA_PART_KEY_COLUMNS");
            DbaPartTables = available.Contains("DBA_PART_TABLES");
            DbaQueueSubscribers = available.Contains("DBA_QUEUE_SUBSCRIBERS");
            DbaQueueTables = available.Contains("DBA_QUEUE_TABLES");
            DbaQueues = available.Contains("DBA_QUEUES");
            DbaRolePrivs = available.Contains("DBA_ROLE_PRIVS");
            DbaSequences = available.Contains("DBA_SEQUENCES");
            DbaSnapshots = available.Contains("DBA_SNAPSHOTS");
            DbaSource = available.Contains("DBA_SOURCE");
            DbaSubpartKeyColumns = available.Contains("DBA_SUBPART_KEY_COLUMNS");
            DbaSubpartitionTemplates = available.Contains("DBA_SUBPARTITION_TEMPLATES");
            DbaSynonyms = available.Contains("DBA_SYNONYMS");
            DbaSysPrivs = available.Contains("DBA_SYS_PRIVS");
            DbaTabCols = available.Contains("DBA_TAB_COLS");
            DbaTabComments = available.Contains("DBA_TAB_COMMENTS");
            DbaTabPartitions = available.Contains("DBA_TAB_PARTITIONS");
            DbaTabPrivs = available.Contains("DBA_TAB_PRIVS");
            DbaTabSubPartitions = available.Contains("DBA_TAB_SUBPARTITIONS");
            DbaTables = available.Contains("DBA_TABLES");
            DbaTriggers = available.Contains("DBA_TRIGGERS");
            DbaTypes = available.Contains("DBA_TYPES");
            DbaUsers = available.Contains("DBA_USERS");
            DbaVarrays = available.Contains("DBA_VARRAYS");
            DbaViews = available.Contains("DBA_VIEWS");
            DbaIlmobjects = available.Contains("DBA_ILMOBJECTS");
            DbaTabIdentityCols = available.Contains("DBA_TAB_IDENTITY_COLS");
            DbaClusters = available.Contains("DBA_CLUSTERS");
            DbaEncryptedColumns = available.Contains("DBA_ENCRYPTED_COLUMNS");
            DbaCollTypes = available.Contains("DBA_COLL_TYPES");
            DbaIlmdatamovementpolicies = available.Contains("DBA_ILMDATAMOVEMENTPOLICIES");
            DbaCodeRolePrivs = available.Contains("DBA_CODE_ROLE_PRIVS");
            DbaRoles = available.Contains("DBA_ROLES");
            DbaObjectTables = available.Contains("DBA_OBJECT_TABLES");
            DbaPlSqlObjectSettings = available.Contains("DBA_PLSQL_OBJECT_SETTINGS");
            DbaSchedulerJobs = available.Contains("DBA_SCHEDULER_JOBS");
            DbaSchedulerJobRoles = available.Contains("DBA_SCHEDULER_JOB_ROLES");
            DbaSchedulerSchedules = available.Contains("DBA_SCHEDULER_SCHEDULES");
        }

        /// <summary>
        /// By default, Permissions assumes that users have SELECT ANY on their objects
        /// if they are not DBAs. Given a list of permissions that allow them to be assigned
        /// SELECT ANY DICTIONARY, this will test if they have any of those permissions
        /// and assign the object as having SELECT ANY DICTIONARY if possible
        /// </summary>
        /// <param name="permissionsThatAllowAssignDba">A list if permissions that allow you to be assigned SELECT ANY DICTIONARY</param>
        /// <param name="permissions">The permissions object to make the changes to</param>
        public void AssignAllPermissionsIfPossible(List<string> permissionsThatAllowAssignDba, Permissions permissions)
        {
            // If user has any permissions that allow them to call GRANT SELECT ANY DICTIONARY
            if (permissionsThatAllowAssignDba != null 
                &&  permissionsThatAllowAssignDba.Contains("SELECT ANY DICTIONARY"))
            {   // Assume they have all permissions.
                // GetFields with no binding flags returns only public fields, which here are the
                // bool flags. The private name set and the backing field of UserId are not
                // touched.
                foreach (var propInfo in typeof(Permissions).GetFields())
                {
                    // Reads from the permissions argument, not from this, so calling it on one
                    // instance with another as the argument changes only the argument.
                    var propValue = propInfo.GetValue(permissions);
                    if (propValue is bool)
                    {
                        // GetValue returns a boxed value, so it is unboxed before testing. The
                        // type check leaves any public field that is not a bool unchanged.
                        var value = (bool)propValue;
                        // Only flags that are still false are written, but the end result is the
                        // same as setting every flag: all bool fields become true.
                        if (!value)
                        {
                            // Once this runs, every derived check also becomes true, because each
                            // one is a conjunction of these fields.
                            propInfo.SetValue(permissions, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get-only, so it can only be set by the constructor.
        /// </summary>
        public string UserId { get; }

        /// <summary>
        /// A single missing view makes this false. For example, with everything except
        /// DBA_EXTERNAL_LOCATIONS it is false, and so are RequiredViewsPermissions and the
        /// materialized view checks that include it.
        /// </summary>
        public bool TablePermissions => DbaTables && DbaMviews && DbaMviewLogs && DbaPartTables 
                                        && DbaExternalTables && DbaExternalLocations;

        /// <summary>
        /// Column metadata check. Besides column views, it covers nested tables, varrays and types.
        /// </summary>
        public bool ColumnPermissions => DbaTabCols && DbaNestedTables && DbaVarrays && DbaTypes;

        /// <summary>
        /// Also requires the constraint and REF views, so a user who can read DBA_INDEXES but not
        /// DBA_REFS fails this check.
        /// </summary>
        public bool IndexPermissions => DbaIndexes && DbaIndColumns && DbaPartIndexes && DbaConstraints
                                        && DbaConsColumns && DbaRefs;

        public bool IndexPartitionsPermissions => DbaIndPartitions && DbaIndSubpartitions;

        public bool LobPartitionsPermissions => DbaLobSubpartitions && DbaLobPartitions && DbaLobs;

        /// <summary>
        /// Requires DbaMviews along with the partition views, the same flag that TablePermissions
        /// also requires.
        /// </summary>
        public bool TablePartitionsPermissions => DbaTabPartitions && DbaMviews && DbaTabSubPartitions;

        public bool PartitionKeyColumnsPermissions => DbaPartKeyColumns && DbaSubpartKeyColumns;

        public bool ViewPermissions => DbaViews && DbaObjects && DbaTabComments;

        public bool ConstraintPermissions => DbaConsColumns && DbaConstraints;

        public bool SynonymPermissions => DbaSynonyms && DbaObjects;

        /// <summary>
        /// ToList copies the input into a new List so the caller can append to it. The returned
        /// list is a snapshot of the flag values at call time.
        /// </summary>
        private static List<bool> AddRequiredPermissionsToList(IEnumerable<bool> permissions)
        {
            return permissions.ToList();
        }

        /// <summary>
        /// Builds a variable-length list of grouped checks instead of a single bool. It has 3
        /// entries by default, plus 1 for LOBs and 4 for partitioning, for at most 8.
        /// </summary>
        public IEnumerable<bool> RequiredTablesAndIndexesPermissions(
            bool includeStorageLobs, bool includeStoragePartitioning, bool isIndex = false)
        {
            // These three checks are always present: tables, columns and indexes.
            var permissions = AddRequiredPermissionsToList(new List<bool>{TablePermissions, ColumnPermissions, IndexPermissions});
            // LOB storage is skipped for indexes. For example, includeStorageLobs true with
            // isIndex true adds nothing here.
            if (includeStorageLobs && !isIndex)
            {
                permissions.Add(LobPartitionsPermissions);
            }
            // Partitioning adds its four entries regardless of isIndex. For example, (true, true,
            // isIndex: true) gives 3 + 4 = 7 entries, and (true, true, false) gives 8.
            if (includeStoragePartitioning)
            {
                // DbaSubpartitionTemplates is added as a raw flag because no grouped check covers
                // it.
                var partitionPermissions = new List<bool>
                {IndexPartitionsPermissions, TablePartitionsPermissions, PartitionKeyColumnsPermissions, DbaSubpartitionTemplates};
                permissions.AddRange(partitionPermissions);
            }
            return permissions;
        }

        /// <summary>
        /// Differs from RequiredMViewsPermissions only in not requiring DbaMviewComments.
        /// </summary>
        public bool MaterializedViewPermissions => DbaMviews && DbaSnapshots && DbaColComments && IndexPermissions 
                                                    && TablePermissions && ColumnPermissions;

        /// <summary>
        /// Views need the table, index and column checks as well as their own views, so any failure
        /// in those groups also fails this check.
        /// </summary>
        public bool RequiredViewsPermissions => ViewPermissions && TablePermissions && IndexPermissions && ColumnPermissions;

        /// <summary>
        /// Object, source and PL/SQL settings views must all be readable.
        /// </summary>
        public bool RequiredPLSQLObjectsPermissions => DbaObjects && DbaSource && DbaPlSqlObjectSettings;

        public bool RequiredMViewsPermissions => DbaMviews && DbaSnapshots && DbaMviewComments && DbaColComments && IndexPermissions 
                                                    && TablePermissions && ColumnPermissions;

        /// <summary>
        /// Materialized view logs need DbaMviewLogs plus the table, column and index groups.
        /// TablePermissions already includes DbaMviewLogs, so that flag is checked twice.
        /// </summary>
        public bool RequiredMViewLogsPermissions => DbaMviewLogs && TablePermissions && ColumnPermissions && IndexPermissions;

        /// <summary>
        /// Has the same result as DbaTriggers combined with RequiredPLSQLObjectsPermissions.
        /// </summary>
        public bool RequiredTriggersPermissions =>
            DbaTriggers && DbaObjects && DbaSource && DbaPlSqlObjectSettings;

        /// <summary>
        /// Writes permissions that the user has access to as a list, eg:
        ///       "SELECT from DBA_USERS",
        ///       "SELECT from DBA_VIEWS",
        /// If the user can assign select any dictionary, this method will enumerate the permissions
        /// that allow that, and assign user as having all,
        /// eg
        ///         SELECT ANY DICTIONARY,
        ///         ALTER ANY INDEXTYPE,
        ///         CREATE ANY INDEXTYPE,
        //          ...etc
        /// </summary>
        /// <param name="permissions"> Permissions object </param>
        /// <param name="permissionsThatAllowAssignDba">Permissions that allow you to be assigned SELECT ANY DICTIONARY</param>
        /// <param name="logger">Message logger object</param>
        public void WriteToLogAvailablePermissions(Permissions permissions, List<string> permissionsThatAllowAssignDba, IMessageLogger logger)
        {
            // Reads the id from the argument, not from this, to match the object whose flags are
            // serialized next.
            var userId = permissions.UserId;
            // Because the class is a DataContract, Json.NET writes only the DataMember flags, one
            // per line, such as "DbaRefs": true,. Removing the braces leaves just those lines,
            // with a blank line where each brace was.
            var listOfAccessibleDbaQueries = JsonConvert.SerializeObject(permissions, Newtonsoft.Json.Formatting.Indented).Replace("{", string.Empty).Replace("}", string.Empty);
            string finalListOfPermissions;

            // Expects a non-null list. An empty list gives a header followed by the flags alone.
            if (!permissionsThatAllowAssignDba.Any())
            {
                // The header uses \r\n, but RemoveEmptyLines later strips every carriage return,
                // so the logged text ends up using \n line breaks.
                finalListOfPermissions = "-- List of accessible permissions for " + userId + " \r\n" + listOfAccessibleDbaQueries;
            }
            else
            {
                // The grant names are serialized as an indented JSON array with the brackets
                // removed. For example, ["SELECT ANY DICTIONARY"] becomes a line "SELECT ANY
                // DICTIONARY" between blank lines.
                var assigned = JsonConvert.SerializeObject(permissionsThatAllowAssignDba, Newtonsoft.Json.Formatting.Indented).Replace("[", string.Empty).Replace("]", string.Empty);
                // The grant names appear between the header and the flag lines. The blank lines
                // left at the join are removed before logging.
                finalListOfPermissions = "-- List of accessible permissions for " + userId + " \r\n" + assigned + listOfAccessibleDbaQueries;
            }
            // Logs everything as one Info message, not one message per permission.
            logger.Info(RemoveEmptyLines(finalListOfPermissions));
        }
        /// <summary>
        /// With Multiline, the pattern removes lines that are empty or whitespace-only along with
        /// every \r, and TrimEnd drops trailing whitespace. For example, "a\r\n\r\n  b\r\n" becomes
        /// "a\n  b".
        /// </summary>
        private static string RemoveEmptyLines(string lines) => System.Text.RegularExpressions.Regex.Replace(
            lines, @"^\s*$\n|\r", string.Empty, System.Text.RegularExpressions.RegexOptions.Multiline).TrimEnd();
    }
}
