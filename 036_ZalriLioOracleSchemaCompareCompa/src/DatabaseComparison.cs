/*
 * Compares two populated schema databases and holds the result as a read-only collection of
 * per-object differences, one list per object kind. Compare checks that both sides are populated,
 * counts their objects for progress reporting, runs CompareProperties, and then builds lookup maps
 * from objects and qualified names to their differences. CompareProperties first gathers
 * renamed-column mappings when that option is set, then compares six program-unit kinds on a
 * thread-pool worker while the calling thread compares the other kinds, and waits for both.
 * Progress, cancellation and status events flow back through OnComparisonStarted, CheckCancel and
 * OnStatus while the differences compare.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.Exceptions;
using ZalriLio.Legacy.ProgressTasks;
using LogLevel = ZalriLio.Shared.Utils.Logging.LogLevel;

 
namespace ZalriLio.Oracle.SchemaCompare.Comparison {
    /// <summary>
    /// The attributes name properties of this class and how each is compared: the Custom entry
    /// points at IsUserObjectPrivilegesDifferent, and the ComparisonParallel entries list the same
    /// six kinds that CompareProperties compares on its worker thread.
    /// </summary>
    [ComparisonMethod("UserObjectPrivileges", PropertyComparator.Custom, "IsUserObjectPrivilegesDifferent")]
    [ComparisonMethod("UserSystemPrivileges", PropertyComparator.DatabaseLevel)]
    [ComparisonMethod("UserRolesPrivileges", PropertyComparator.DatabaseLevel)]
    [ComparisonMethod("UserProgUnitPrivileges", PropertyComparator.DatabaseLevel)]
    [Difference(typeof(ISchemaCompareDatabase), SourceObjectName = "Source", TargetObjectName = "Target")]
    [ComparisonMethod("Indexes", PropertyComparator.IgnoreObjectNames)]
    [ComparisonParallel("Packages")]
    [ComparisonParallel("Functions")]
    [ComparisonParallel("PackageBodies")]
    [ComparisonParallel("Procedures")]
    [ComparisonParallel("Types")]
    [ComparisonParallel("Triggers")]
    public sealed class DatabaseComparison : ICollection<ISchemaObjectDifference>, IDifference, ICancellable, IDisposable {
        /// <summary>
        /// Maps each source or target object to its difference; filled by CreateSchemaObjectMapping
        /// after comparison, so it is null until Compare has run.
        /// </summary>
        private Dictionary<ISchemaObject, ISchemaObjectDifference> m_SchemaObjectDiffMapping;
        /// <summary>
        /// Maps a source object's fully qualified name to its difference; privilege objects are
        /// left out.
        /// </summary>
        private Dictionary<string, ISchemaObjectDifference> m_SourceSchemaObjectDiffMapping;
        /// <summary>
        /// Maps a target object's fully qualified name to its difference; privilege objects are
        /// left out.
        /// </summary>
        private Dictionary<string, ISchemaObjectDifference> m_TargetSchemaObjectDiffMapping;
        /// <summary>
        /// Per source table (keyed by fully qualified table name), the source-to-target column
        /// names of matched columns whose names differ; filled only by PreBothComparison.
        /// </summary>
        private readonly IDictionary<string, IDictionary<string, string>> m_ColumnMapping;
        /// <summary>
        /// When true, grants are never rebuilt, whatever the target database allows.
        /// </summary>
        private readonly bool m_BlockRebuild;
        private readonly ISchemaCompareDatabase m_Source;
        private readonly ISchemaCompareDatabase m_Target;
        /// <summary>
        /// Schema mapping with surrounding double quotes trimmed from keys and values; values are
        /// checked to be distinct in the constructor.
        /// </summary>
        private readonly IDictionary<string, string> m_OwnerMapping;
        private readonly ObjectModel.Options m_Options;
        /// <summary>
        /// Object count of source plus target, used as the denominator of the progress percentage.
        /// </summary>
        private int m_AllObjectCount;
        /// <summary>
        /// Running progress in percent as a float, so fractional steps add up before the rounded
        /// value moves.
        /// </summary>
        private float m_Percentage;
        /// <summary>
        /// Set by CancelOperation and never cleared; CheckCancel throws while it is set.
        /// </summary>
        private bool m_Cancel;
        /// <summary>
        /// Status subscribers; can be replaced wholesale through the ICancellable.Status property.
        /// </summary>
        private StatusEventHandler m_Status;
        /// <summary>
        /// Pairs user object privileges from both sides by schema and name, with source keys
        /// translated through OwnerMapping, and adds one UserObjectPrivilegesDifference per pair to
        /// UserObjectPrivileges. Each pair is compared immediately, and the method returns true if
        /// any pair is not Equal. Duplicate keys on the matched side make SingleOrDefault throw
        /// InvalidOperationException.
        /// </summary>
        private bool IsUserObjectPrivilegesDifferent(ISchemaObjectCollection<IUserObjectPrivileges> collectionA, ISchemaObjectCollection<IUserObjectPrivileges> collectionB, ComparisonState state) {
            var target = Target as ScriptsFolderSchemaCompareDatabase;
            // Rebuilding applies only when not blocked and the target is a
            // ScriptsFolderSchemaCompareDatabase with RebuildObjectGrants set; any other target
            // type gives false.
            var rebuild = !m_BlockRebuild && target != null && target.RebuildObjectGrants;

            // Source key: both Schema and Name are looked up in OwnerMapping and replaced when
            // found, so with SCOTT mapped to HR, (SCOTT, EMP) becomes (HR, EMP).
            var mappedSchemaObjectSelectorA = new Func<ISchemaObject, object>(x =>
                new {
                    Schema = (OwnerMapping.TryGetValue(x.Schema, out var ownerMappingValue)) ? ownerMappingValue : x.Schema,
                    Name = (OwnerMapping.TryGetValue(x.Name, out var nameMappingValue)) ? nameMappingValue : x.Name
                });
            // Target key uses the raw schema and name, so it lines up with translated source keys;
            // anonymous types compare by value, which makes equal keys join.
            var schemaObjectSelectorB = new Func<ISchemaObject, object>(x => new { x.Schema, x.Name });

            // Left outer join from source: every source item appears, paired with its single
            // target match or null when the target has none.
            var outer = collectionA.GroupJoin(collectionB,
                a => mappedSchemaObjectSelectorA(a),
                b => schemaObjectSelectorB(b),
                (a, ab) => new { a, b = ab.SingleOrDefault() });
            // The mirror join from target, so items only in the target appear with a null source.
            var inner = collectionB.GroupJoin(collectionA,
                a => schemaObjectSelectorB(a),
                b => mappedSchemaObjectSelectorA(b),
                (a, ab) => new { a = ab.SingleOrDefault(), b = a });
            // Union removes duplicates by value equality of the anonymous pairs, so a matched pair
            // found by both joins appears once. Example: source (SCOTT, EMP) and target (HR, EMP)
            // give one pair, a source-only item gives (a, null), and a target-only item gives
            // (null, b).
            var lookup = outer.Union(inner);
            var different = false;
            foreach (var couple in lookup) {
                var aObj = couple.a;
                var bObj = couple.b;
                // Either side may be null here; the difference handles missing objects itself.
                var diff = new UserObjectPrivilegesDifference(((IDifference)this).Comparison, aObj, bObj, rebuild);
                diff.Compare(state);
                if (diff.ComparisonStatus != ComparisonStatus.Equal) {
                    different = true;
                }
                // Every pair is kept, including equal ones, so UserObjectPrivileges lists all
                // pairs and not just the changed ones.
                UserObjectPrivileges.Add(diff);
            }
            return different;
        }

        public void ExcludeAll()
        {
            // Needs a completed Compare; enumeration goes over lists that CompareProperties
            // creates.
            if (ComparisonStatus == ComparisonStatus.Unknown) throw new InvalidOperationException("You need to call Compare() before exclude selected");
            foreach (var difference in this) {
                difference.Include = false;
            }
        }

        public string ConnectingTargetUserName { get; set; } = string.Empty;
        /// <summary>
        /// Takes ownership of both databases, which Dispose disposes. Throws ArgumentNullException
        /// for null source, target or options; a null schemaMapping fails inside ToDictionary.
        /// </summary>
        public DatabaseComparison(ISchemaCompareDatabase source, ISchemaCompareDatabase target, IDictionary<string, string> schemaMapping, ObjectModel.Options options, bool BlockRebuild=false) {
            if (source == null) {
                throw new ArgumentNullException("source");
            }
            if (target == null) {
                throw new ArgumentNullException("target");
            }
            if (options == null) {
                throw new ArgumentNullException("options");
            }
            // Strips double quotes from both ends, so a mapping of "\"SCOTT\"" to "\"HR\"" is
            // stored as SCOTT to HR; keys that collide after trimming make ToDictionary throw.
            m_OwnerMapping = schemaMapping.ToDictionary(x => x.Key.Trim('"'), x => x.Value.Trim('"'));
            m_ColumnMapping = new Dictionary<string, IDictionary<string, string>>();
            m_BlockRebuild = BlockRebuild;
            // Building a Set of the mapping values is used only to detect duplicates: two source
            // schemas mapped to one target, such as A to X and B to X, throw and are reported as
            // an ArgumentException.
            try {
                new Set<string>(m_OwnerMapping.Values);
            } catch (Exception ex) when ((ex is ArgumentException) || (ex is DataCompareException<ArgumentException>)) {
                throw new ArgumentException("Multiple source schemas mapped to the same target schema.");
            }
            m_Source = source;
            m_Target = target;
            m_Options = options;
        }

        /// <summary>
        /// Overall result of the last Compare; IncludeAll and ExcludeAll refuse to run while it is
        /// Unknown.
        /// </summary>
        public ComparisonStatus ComparisonStatus { get; private set; }

        public ISchemaCompareDatabase Source {
            get { return m_Source; }
        }

        public ISchemaCompareDatabase Target {
            get { return m_Target; }
        }

        public IDictionary<string, string> OwnerMapping {
            get { return m_OwnerMapping; }
        }

        /// <summary>
        /// Looks up renamed-column pairs for a table by its fully qualified name; these exist only
        /// when DetectRenamedColumns was on and the table had at least one renamed match.
        /// </summary>
        public bool TryGetColumnMapping(ITableObject tableObject, out IDictionary<string, string> columnMapping) {
            return m_ColumnMapping.TryGetValue(tableObject.Schema.BuildFullyQualifiedName(tableObject.Name), out columnMapping);
        }

        /// <summary>
        /// Like TryGetColumnMapping, but returns a fresh empty dictionary when absent; that
        /// dictionary is not stored, so changes to it are lost.
        /// </summary>
        public IDictionary<string, string> TableColumnMapping(ITableObject tableObject)
        {
            if (m_ColumnMapping.TryGetValue(tableObject.Schema.BuildFullyQualifiedName(tableObject.Name), out var value))
                return value;
            
            return new Dictionary<string, string>();
        }

        public ObjectModel.Options Options {
            get { return m_Options; }
        }


        public void Compare()
        {
	        // Writes the comparison log when the log level allows it.
	        Compare(true);
		}


        /// <summary>
        /// The steps must run in this order: CompareProperties fills the difference lists that
        /// CreateSchemaObjectMapping and LogComparison enumerate. Calling it again replaces all
        /// lists and maps, but progress restarts at zero and a past cancellation still applies.
        /// </summary>
        public void Compare(bool writeScoComparisonLog)
        {
            // Both databases must already be loaded; comparison reads their collections directly.
            if (!m_Source.Populated) {
                throw new InvalidOperationException("Source database has not been populated");
            }
            if (!m_Target.Populated) {
                throw new InvalidOperationException("Target database has not been populated");
            }
            
            var w = Stopwatch.StartNew();
            var logMessage = "Comparing " + Source.Identifier + " to " + Target.Identifier;
            try {
                Utils.Log.Info(logMessage);
                if (Utils.Log.Level.HasFlag(LogLevel.Trace)) {
                    Utils.Log.Trace("Schema mappings: " + OwnerMapping.GetList(kvp => kvp.ToString(), ','));
                }
                // Progress is reset and the denominator recomputed on each call. For example, 120
                // source and 80 target objects give 200, so a matched pair moves progress by 1%.
                m_Percentage = 0;
                m_AllObjectCount = GetDatabaseObjectCount(m_Source);
                m_AllObjectCount += GetDatabaseObjectCount(m_Target);

                // A fresh ComparisonState built from the options is shared by every collection
                // comparison in this run.
                ComparisonStatus = CompareProperties(new ComparisonState(m_Options));

                // Built after comparison because it walks the finished difference lists.
                CreateSchemaObjectMapping();
                // The log file is written only at Verbose level and when the caller asks for it; a
                // cancellation here stops before writing.
                if (Utils.Log.Level.HasFlag(LogLevel.Verbose) && writeScoComparisonLog)
                {
                    CheckCancel();
                    OnStatus(this, new StatusEventArgs("Generating log file", (int) m_Percentage));
                    Utils.Log.Trace("Generating log file");
                    LogComparison();
                }
            }
            finally {
                // Runs on success, failure or cancellation, so the elapsed time is always logged.
                Utils.Log.Info("{1} took {0} ms", w.ElapsedMilliseconds, logMessage);
            }
        }

        public void IncludeAll()
        {
            // Same precondition as ExcludeAll; sets Include on every difference of every kind.
            if (ComparisonStatus == ComparisonStatus.Unknown) throw new InvalidOperationException("You need to call Compare() before including differences");
            foreach (var difference in this) {
                difference.Include = true;
            }
        }

        /// <summary>
        /// Counts each object kind that CompareProperties compares, plus each table's index
        /// constraints; the privilege collections are not counted, so privilege differences can
        /// push progress past 100%.
        /// </summary>
        private static int GetDatabaseObjectCount(ISchemaCompareDatabase db) {
            var result = db.Tables.Count + db.Views.Count + db.Indexes.Count + db.Functions.Count + db.Procedures.Count + db.Types.Count + db.Packages.Count + db.Sequences.Count + db.Synonyms.Count + db.PublicSynonyms.Count
                + db.PackageBodies.Count
                + db.MaterializedViews.Count
                + db.MaterializedViewLogs.Count
                + db.QueueTables.Count
                + db.Queues.Count
                + db.Triggers.Count + db.Jobs.Count + db.Schedules.Count;
            
            foreach (ITable t in db.Tables) {
                result += t.IndexConstraints.Count;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the three lookup maps from the current differences; the object map is sized to
        /// the object count to limit growth.
        /// </summary>
        private void CreateSchemaObjectMapping() {
            m_SchemaObjectDiffMapping = new Dictionary<ISchemaObject, ISchemaObjectDifference>(m_AllObjectCount);
            m_SourceSchemaObjectDiffMapping = new Dictionary<string, ISchemaObjectDifference>();
            m_TargetSchemaObjectDiffMapping = new Dictionary<string, ISchemaObjectDifference>();
            foreach (var diff in this) {
                // Privilege objects are kept out of the name maps. When two differences share a
                // qualified name, the indexer keeps the later one in AllDifferences order.
                if (diff.ObjectInSource != null && !(diff.ObjectInSource is IUserObjectPrivileges) && !(diff.ObjectInSource is IPrivCollection<ISystemPrivilege>)) {
                    m_SourceSchemaObjectDiffMapping[diff.ObjectInSource.FullyQualifiedName] = diff;
                }
                if (diff.ObjectInTarget != null && !(diff.ObjectInTarget is IUserObjectPrivileges) && !(diff.ObjectInTarget is IPrivCollection<ISystemPrivilege>)) {
                    m_TargetSchemaObjectDiffMapping[diff.ObjectInTarget.FullyQualifiedName] = diff;
                }
                // Both sides are registered, so an object from either database finds its
                // difference.
                AddSchemaObjectMapping(diff, diff.ObjectInSource);
                AddSchemaObjectMapping(diff, diff.ObjectInTarget);
            }
        }

        /// <summary>
        /// The first difference registered for an object wins; later ones are ignored rather than
        /// throwing on a duplicate key.
        /// </summary>
        private void AddSchemaObjectMapping(ISchemaObjectDifference diff, ISchemaObject obj) {
            if (obj == null) { return; }
            if (m_SchemaObjectDiffMapping.ContainsKey(obj)) { return;  }
            m_SchemaObjectDiffMapping.Add(obj, diff);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ISchemaObjectDifference GetDifference(ISchemaObject obj) {
            if (obj == null) {
                throw new ArgumentNullException("obj");
            }
            // Throws KeyNotFoundException for an object that has no difference, and fails if
            // Compare has not built the map yet.
            return m_SchemaObjectDiffMapping[obj];
        }


        /// <summary>
        /// Builds the key with StringUtils.BuildFullyQualifiedName and returns null when no source
        /// object of that name has a difference.
        /// </summary>
        public ISchemaObjectDifference FindDifferenceBySourceName(string owner, string objectName)
        {
            if (m_SourceSchemaObjectDiffMapping.TryGetValue(StringUtils.BuildFullyQualifiedName(owner, objectName), out ISchemaObjectDifference o)) return o;
            return null;
        }

        /// <summary>
        /// Same as FindDifferenceBySourceName, but keyed by target object names.
        /// </summary>
        public ISchemaObjectDifference FindDifferenceByTargetName(string owner, string objectName)
        {
            if (m_TargetSchemaObjectDiffMapping.TryGetValue(StringUtils.BuildFullyQualifiedName(owner, objectName), out ISchemaObjectDifference o)) return o;
            return null;
        }

        /// <summary>
        /// A new array on every access. Its order fixes the order of enumeration, of CopyTo and of
        /// the name-map overwrites in CreateSchemaObjectMapping. The lists are null before Compare,
        /// so enumerating then fails.
        /// </summary>
        private IReadOnlyCollection<ISchemaObjectDifference>[] AllDifferences => new IReadOnlyCollection<ISchemaObjectDifference>[] {
            Tables,
            Indexes,
            Functions,
            Procedures,
            Types,
            Packages,
            PackageBodies,
            Views,
            MaterializedViews,
            MaterializedViewLogs,
            Triggers,
            Sequences,
            Synonyms,
            PublicSynonyms,
            UserObjectPrivileges,
            UserSystemPrivileges,
            UserRolesPrivileges,
            UserProgUnitPrivileges,
            QueueTables,
            Queues,
            Jobs,
            Schedules
        };

        /// <summary>
        /// Flattens all lists in AllDifferences order; each call reflects the lists as they are at
        /// that moment.
        /// </summary>
        public IEnumerator<ISchemaObjectDifference> GetEnumerator() {
            return AllDifferences.SelectMany(x => x).GetEnumerator();
        }

        /// <summary>
        /// Recounted on each read by summing the list counts.
        /// </summary>
        public int Count => AllDifferences.Sum(x => x.Count);

        /// <summary>
        /// Items can't be added or removed through ICollection; the lists are filled only by
        /// comparison.
        /// </summary>
        bool ICollection<ISchemaObjectDifference>.IsReadOnly => true;

        void ICollection<ISchemaObjectDifference>.Add(ISchemaObjectDifference item) {
            throw new NotSupportedException();
        }

        void ICollection<ISchemaObjectDifference>.Clear() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Matches by reference through the interface's == operator, scanning all lists.
        /// </summary>
        bool ICollection<ISchemaObjectDifference>.Contains(ISchemaObjectDifference item) {
            return this.Any(d => d == item);
        }

        /// <summary>
        /// Checks the whole count fits before copying anything, so a too-small array is left
        /// untouched; for example, length 10, index 4 and Count 7 throw.
        /// </summary>
        void ICollection<ISchemaObjectDifference>.CopyTo(ISchemaObjectDifference[] array, int arrayIndex) {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            if (arrayIndex < 0) {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            if (array.Length - arrayIndex < Count) {
                throw new ArgumentException("Not enough space in array");
            }
            foreach (var diff in this) {
                array[arrayIndex++] = diff;
            }
        }

        bool ICollection<ISchemaObjectDifference>.Remove(ISchemaObjectDifference item) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// As an IDifference, the comparison itself is the difference between the two whole
        /// databases.
        /// </summary>
        object IDifference.ObjectInSource {
            get { return Source; }
        }

        object IDifference.ObjectInTarget {
            get { return Target; }
        }

        /// <summary>
        /// Lets the difference constructors reach this comparison through the interface, as the
        /// factories in CompareProperties do.
        /// </summary>
        DatabaseComparison IDifference.Comparison {
            get { return this; }
        }

        private void OnStatus(object sender, StatusEventArgs e) {
            m_Status?.Invoke(sender, e);
        }

        /// <summary>
        /// Called as each difference starts comparing. Progress advances by the number of objects
        /// involved, and status is raised, after a cancellation check, only when the rounded
        /// percent rises. With 200 objects, going from 49.6 to 50.6 raises 51, but 50.6 to 51.4
        /// raises nothing.
        /// </summary>
        internal void OnComparisonStarted(IDifference diff) {
            var previousIntPercentage = (int) Math.Round(m_Percentage);
            // Two objects for a matched pair and one when a side is missing, matching how
            // GetDatabaseObjectCount counts both databases.
            IncreasePercentage((uint) (diff.ObjectInSource == null || diff.ObjectInTarget == null ? 1 : 2));
            var newIntPercentage = (int) Math.Round(m_Percentage);
            // Cancellation is checked only at whole-percent steps, so it takes effect at the next
            // such step.
            if (previousIntPercentage < newIntPercentage) {
                CheckCancel();
                OnStatus(this, new StatusEventArgs(newIntPercentage));
            }
        }

        internal void OnComparisonFinished(IDifference diff) {
        }

        /// <summary>
        /// Each object is worth 100 / m_AllObjectCount percent; for example, 200 objects give 0.5
        /// per object.
        /// </summary>
        private void IncreasePercentage(uint objectNumJustDone) {
            m_Percentage += ((100f)/m_AllObjectCount)*objectNumJustDone;
        }

        /// <summary>
        /// Adds and removes subscribers on the same delegate that ICancellable.Status exposes.
        /// </summary>
        public event StatusEventHandler Status {
            add {
                m_Status += value;
            }
            remove {
                if (m_Status != null) {
                    m_Status -= value;
                }
            }
        }

        /// <summary>
        /// Setting this replaces every subscriber added through the Status event.
        /// </summary>
        StatusEventHandler ICancellable.Status {
            get { return m_Status; }
            set { m_Status = value; }
        }

        /// <summary>
        /// Only sets the flag; the running comparison stops when it next reaches CheckCancel and
        /// throws OperationCanceledException.
        /// </summary>
        public void CancelOperation()
        {
            m_Cancel = true;
        }

        /// <summary>
        /// Called from progress updates and before logging; because the flag is never reset, later
        /// calls keep throwing after one cancellation.
        /// </summary>
        internal void CheckCancel() {
            if (m_Cancel) {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Disposes both databases passed to the constructor, so they can't be used after this
        /// comparison is disposed.
        /// </summary>
        public void Dispose() {
            if (m_Source != null) {
                m_Source.Dispose();
            }
            if (m_Target != null) {
                m_Target.Dispose();
            }
        }

        /// <summary>
        /// Writes every difference to the result log file; the logger is disposed even if writing
        /// throws.
        /// </summary>
        void LogComparison() {
            using (var logger = new ComparisonResultFileLogger()) {
                logger.WriteInfo(this);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// Runs only with DetectRenamedColumns. It pairs tables like the main comparison but uses
        /// the factory only to record renamed columns in m_ColumnMapping, and it returns null from
        /// the factory. Its status goes to a local and leaves the overall result unchanged; the ref
        /// parameter is not written.
        /// </summary>
        void PreBothComparison(ComparisonState state, ref ComparisonStatus s) {
            //All of these SchemaObject need to either have their columns or their sql altered, so we need all 
            //info compared before hand.
            if (state.Options[Option.DetectRenamedColumns]) {

                var tables = new List<TableDifference>();
                ComparisonStatus tds = ComparisonStatus.Unknown;
                // The local tables list and tds collect nothing that is used later; only the side
                // effect on m_ColumnMapping matters.
                Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Tables, Target.Tables, tables, (o1, o2) => {
                    // Only tables present on both sides can have renamed columns.
                    if (o1 == null || o2 == null)
                        return null;

                    // External tables on either side get no column mapping.
                    if (( ( ITableStoredObject ) o1).TableOrganization == TableOrganization.External ||  ( ( ITableStoredObject ) o2).TableOrganization == TableOrganization.External ) {
                        return null;
                    }
                    
                    // MapColumns pairs the two tables' columns and records each pairing as a
                    // ColumnDifference, with a null side for unmatched columns.
                    var columnDifferences = new List<ColumnDifference>();
                    var dbComparison = ( ( IDifference ) this ).Comparison;
                    Utils.MapColumns(dbComparison, ( ( ITableObject ) o1 ).Columns, ( ( ITableObject ) o2 ).Columns,
			                    columnDifferences, state);
                    // The key is built from the source table, which is the form
                    // TryGetColumnMapping and TableColumnMapping later look up.
                    var tableName = o1.Schema.BuildFullyQualifiedName(((IDatabaseObject) o1).Name);
                    // Keeps only matched columns whose names differ. For example, source
                    // FIRST_NAME matched to target FNAME stores FIRST_NAME to FNAME, while ID
                    // matched to ID is left out.
                    try {
                    	dbComparison.m_ColumnMapping.Add(tableName, columnDifferences.Where(
					                    cd => cd.ObjectInSource != null && cd.ObjectInTarget != null &&
					                          cd.ObjectInSource.Name != cd.ObjectInTarget.Name).ToDictionary(
					                    cd => cd.ObjectInSource.Name, cd => cd.ObjectInTarget.Name));
                    }
                    catch (Exception ex) when ((ex is ArgumentException) || (ex is DataCompareException<ArgumentException>)) {
			            Utils.Log.Trace("All column mappings for {0}: " + columnDifferences.GetList(
			                                cd => $"{((cd.ObjectInSource != null) ? cd.ObjectInSource.Name : "null")} => {((cd.ObjectInTarget != null) ? cd.ObjectInTarget.Name : "null" )}", 
			                                ','), tableName);
                    	// A duplicate table key, or two matches from one source column name, ends
                    	// up here; all pairings are traced first to help find the clash, then the
                    	// comparison fails with the table name.
                    	throw new ComparisonException("Failure when storing column mappings for {0}", ex.GetType(), tableName);
                    }
                    // Returning null means no TableDifference is created in this pass; the real
                    // table differences are made in CompareProperties.
                    return null;
                }, state), ref tds);
            }
        }

        /// <summary>
        /// Each list is null until Compare and is replaced on every Compare; these are the lists
        /// that AllDifferences enumerates.
        /// </summary>
        public List<TableDifference> Tables { get; private set; }
        public List<ViewDifference> Views { get; private set; }
        public List<MaterializedViewDifference> MaterializedViews { get; private set; }
        public List<MaterializedViewLogDifference> MaterializedViewLogs { get; private set; }
        public List<IndexDifference> Indexes { get; private set; }
        public List<JobDifference> Jobs { get; private set; }
        public List<ScheduleDifference> Schedules { get; private set; }
        public List<FunctionDifference> Functions { get; private set; }
        public List<ProcedureDifference> Procedures { get; private set; }
        public List<TypeDifference> Types { get; private set; }
        public List<PackageDifference> Packages { get; private set; }
        public List<PackageBodyDifference> PackageBodies { get; private set; }
        public List<TriggerDifference> Triggers { get; private set; }
        public List<SequenceDifference> Sequences { get; private set; }
        public List<SynonymDifference> Synonyms { get; private set; }
        public List<PublicSynonymDifference> PublicSynonyms { get; private set; }
        public List<QueueTableDifference> QueueTables { get; private set; }
        public List<QueueDifference> Queues { get; private set; }
        public List<UserObjectPrivilegesDifference> UserObjectPrivileges { get; private set; }
        public List<UserSystemPrivilegesDifference> UserSystemPrivileges { get; private set; }
        public List<UserRolePrivilegesDifference> UserRolesPrivileges { get; private set; }
        public List<UserProgUnitPrivilegesDifference> UserProgUnitPrivileges { get; private set; }

        /// <summary>
        /// Creates fresh lists, then compares every object kind and folds each kind's result into s
        /// through SetParentComparisonStatus, starting from Equal. The six program-unit kinds run
        /// on a worker thread while this thread handles the rest. The method returns only after
        /// both are done.
        /// </summary>
        private ComparisonStatus CompareProperties(ComparisonState state) {
            var s = ComparisonStatus.Equal;
            Tables = new List<TableDifference>();
            Views = new List<ViewDifference>();
            MaterializedViews = new List<MaterializedViewDifference>();
            MaterializedViewLogs = new List<MaterializedViewLogDifference>();
            Indexes = new List<IndexDifference>();
            Jobs = new List<JobDifference>();
            Schedules = new List<ScheduleDifference>();
            Functions = new List<FunctionDifference>();
            Procedures = new List<ProcedureDifference>();
            Types = new List<TypeDifference>();
            Packages = new List<PackageDifference>();
            PackageBodies = new List<PackageBodyDifference>();
            Triggers = new List<TriggerDifference>();
            Sequences = new List<SequenceDifference>();
            Synonyms = new List<SynonymDifference>();
            PublicSynonyms = new List<PublicSynonymDifference>();
            QueueTables = new List<QueueTableDifference>();
            Queues = new List<QueueDifference>();

            UserObjectPrivileges = new List<UserObjectPrivilegesDifference>();
            UserSystemPrivileges = new List<UserSystemPrivilegesDifference>();
            UserRolesPrivileges = new List<UserRolePrivilegesDifference>();
            UserProgUnitPrivileges = new List<UserProgUnitPrivilegesDifference>();

            // Must come before the table comparison, so that table differences can read
            // m_ColumnMapping.
            PreBothComparison(state, ref s);

            // Signalled when the worker finishes, successfully or not; the worker's exception is
            // handed over through parallelException.
            var parallelEvent = new ManualResetEvent(false);
            Exception parallelException = null;
            // Worker thread: functions, procedures, types, packages, package bodies and triggers,
            // in that order, writing into their own lists and into the shared status s.
            ThreadPool.QueueUserWorkItem(
                o =>
                {
                    try {
                    Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Functions, Target.Functions, Functions, (o1, o2) =>
                            new FunctionDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
                    Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Procedures, Target.Procedures, Procedures, (o1, o2) =>
                            new ProcedureDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
                    Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Types, Target.Types, Types, (o1, o2) =>
                            new TypeDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
                    Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Packages, Target.Packages, Packages, (o1, o2) =>
                            new PackageDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
                    Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.PackageBodies, Target.PackageBodies, PackageBodies, (o1, o2) =>
                            new PackageBodyDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
                    Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Triggers, Target.Triggers, Triggers, (o1, o2) =>
                            new TriggerDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
                    } catch (Exception ex) {
                        // The exception is kept and rethrown on the calling thread instead of
                        // escaping a thread-pool thread.
                        parallelException = ex;
                    } finally {
                        // Signalled in finally, so the wait below always ends even when the worker
                        // throws.
                        parallelEvent.Set();
                    }
                });
            
            // Meanwhile the calling thread compares the remaining kinds in sequence.
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Tables, Target.Tables, Tables, (o1, o2) =>
                    new TableDifference(((IDifference)this).Comparison, o1, o2), state), ref s);

            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Views, Target.Views, Views, (o1, o2) =>
                    new ViewDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.MaterializedViews, Target.MaterializedViews, MaterializedViews, (o1, o2) =>
                    new MaterializedViewDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.MaterializedViewLogs, Target.MaterializedViewLogs,
                    MaterializedViewLogs, (o1, o2) =>
                        new MaterializedViewLogDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            // The true flag is passed only for indexes, matching the IgnoreObjectNames comparator
            // declared for them.
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, true, Source.Indexes, Target.Indexes, Indexes, (o1, o2) =>
                    new IndexDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Jobs, Target.Jobs, Jobs, (o1, o2) =>
                    new JobDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Schedules, Target.Schedules, Schedules, (o1, o2) =>
                    new ScheduleDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Sequences, Target.Sequences, Sequences, (o1, o2) =>
                    new SequenceDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Synonyms, Target.Synonyms, Synonyms, (o1, o2) =>
                    new SynonymDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.PublicSynonyms, Target.PublicSynonyms, PublicSynonyms,
                    (o1, o2) => new PublicSynonymDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.QueueTables, Target.QueueTables, QueueTables, (o1, o2) =>
                    new QueueTableDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareSchemaObjectCollections(OwnerMapping, false, Source.Queues, Target.Queues, Queues, (o1, o2) =>
                    new QueueDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            // Object privileges use the custom pairing above; the three privilege kinds after it
            // use database-level comparison.
            Utils.SetParentComparisonStatus(IsUserObjectPrivilegesDifferent(Source.UserObjectPrivileges, Target.UserObjectPrivileges, state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareDatabaseLevelObjectCollections(OwnerMapping, Source.UserSystemPrivileges, Target.UserSystemPrivileges, UserSystemPrivileges, (o1, o2) =>
                    new UserSystemPrivilegesDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareDatabaseLevelObjectCollections(OwnerMapping, Source.UserRolesPrivileges, Target.UserRolesPrivileges, UserRolesPrivileges, (o1, o2) =>
                    new UserRolePrivilegesDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            Utils.SetParentComparisonStatus(Utils.CompareDatabaseLevelObjectCollections(OwnerMapping, Source.UserProgUnitPrivileges, Target.UserProgUnitPrivileges, UserProgUnitPrivileges, (o1, o2) =>
                    new UserProgUnitPrivilegesDifference(((IDifference)this).Comparison, o1, o2), state), ref s);

            // Waits for the worker before returning, so no list is read while the worker is still
            // filling it.
            WaitHandle.WaitAll(new WaitHandle[] {parallelEvent});
            // Rethrows the worker's exception with its original stack trace; an exception on this
            // thread comes first and skips this wait.
            if (parallelException != null) ExceptionDispatchInfo.Capture(parallelException).Throw();

            return s;
        }

        /// <summary>
        /// Builds source-only differences for every kind, with null as the target side; object
        /// privileges are built with rebuild set to false.
        /// </summary>
        private void CompareSourceProperties(ComparisonState state) {
            Tables = new List<TableDifference>();
            Utils.CompareOnlyInOneCollection(Source.Tables, Tables, obj =>
                    new TableDifference(((IDifference)this).Comparison, obj, null), state);
            Views = new List<ViewDifference>();
            Utils.CompareOnlyInOneCollection(Source.Views, Views, obj =>
                    new ViewDifference(((IDifference)this).Comparison, obj, null), state);
            MaterializedViews = new List<MaterializedViewDifference>();
            Utils.CompareOnlyInOneCollection(Source.MaterializedViews, MaterializedViews, obj =>
                    new MaterializedViewDifference(((IDifference)this).Comparison,obj,null), state);
            MaterializedViewLogs = new List<MaterializedViewLogDifference>();
            Utils.CompareOnlyInOneCollection(Source.MaterializedViewLogs, MaterializedViewLogs, obj =>
                    new MaterializedViewLogDifference(((IDifference)this).Comparison, obj, null), state);
            Indexes = new List<IndexDifference>();
            Utils.CompareOnlyInOneCollection(Source.Indexes, Indexes, obj =>
                    new IndexDifference(((IDifference)this).Comparison, obj, null), state);
            Jobs = new List<JobDifference>();
            Utils.CompareOnlyInOneCollection(Source.Jobs, Jobs, obj =>
                    new JobDifference(((IDifference)this).Comparison, obj, null), state);
            Schedules = new List<ScheduleDifference>();
            Utils.CompareOnlyInOneCollection(Source.Schedules, Schedules, obj =>
                    new ScheduleDifference(((IDifference)this).Comparison, obj, null), state);
            Functions = new List<FunctionDifference>();
            Utils.CompareOnlyInOneCollection(Source.Functions, Functions, obj =>
                    new FunctionDifference(((IDifference)this).Comparison, obj, null), state);
            Procedures = new List<ProcedureDifference>();
            Utils.CompareOnlyInOneCollection(Source.Procedures, Procedures, obj =>
                    new ProcedureDifference(((IDifference)this).Comparison, obj, null), state);
            Types = new List<TypeDifference>();
            Utils.CompareOnlyInOneCollection(Source.Types, Types, obj =>
                    new TypeDifference(((IDifference)this).Comparison, obj, null), state);
            Packages = new List<PackageDifference>();
            Utils.CompareOnlyInOneCollection(Source.Packages, Packages, obj =>
                    new PackageDifference(((IDifference)this).Comparison, obj, null), state);
            PackageBodies = new List<PackageBodyDifference>();
            Utils.CompareOnlyInOneCollection(Source.PackageBodies, PackageBodies, obj =>
                    new PackageBodyDifference(((IDifference)this).Comparison, obj, null), state);
            Triggers = new List<TriggerDifference>();
            Utils.CompareOnlyInOneCollection(Source.Triggers, Triggers, obj =>
                    new TriggerDifference(((IDifference)this).Comparison, obj, null), state);
            Sequences = new List<SequenceDifference>();
            Utils.CompareOnlyInOneCollection(Source.Sequences, Sequences, obj =>
                    new SequenceDifference(((IDifference)this).Comparison, obj, null), state);
            Synonyms = new List<SynonymDifference>();
            Utils.CompareOnlyInOneCollection(Source.Synonyms, Synonyms, obj =>
                    new SynonymDifference(((IDifference)this).Comparison, obj, null), state);
            PublicSynonyms = new List<PublicSynonymDifference>();
            Utils.CompareOnlyInOneCollection(Source.PublicSynonyms, PublicSynonyms, obj =>
                    new PublicSynonymDifference(((IDifference)this).Comparison, obj, null), state);
            QueueTables = new List<QueueTableDifference>();
            Utils.CompareOnlyInOneCollection(Source.QueueTables, QueueTables, obj =>
                    new QueueTableDifference(((IDifference)this).Comparison, obj, null), state);
            Queues = new List<QueueDifference>();
            Utils.CompareOnlyInOneCollection(Source.Queues, Queues, obj =>
                    new QueueDifference(((IDifference)this).Comparison, obj, null), state);
            UserObjectPrivileges = new List<UserObjectPrivilegesDifference>();
            Utils.CompareOnlyInOneCollection(Source.UserObjectPrivileges, UserObjectPrivileges, obj =>
                    new UserObjectPrivilegesDifference(((IDifference)this).Comparison, obj, null, false), state);
            UserSystemPrivileges = new List<UserSystemPrivilegesDifference>();
            Utils.CompareOnlyInOneCollection(Source.UserSystemPrivileges, UserSystemPrivileges, obj =>
                    new UserSystemPrivilegesDifference(((IDifference)this).Comparison, obj, null), state);
            UserRolesPrivileges = new List<UserRolePrivilegesDifference>();
            Utils.CompareOnlyInOneCollection(Source.UserRolesPrivileges, UserRolesPrivileges, obj =>
                    new UserRolePrivilegesDifference(((IDifference)this).Comparison, obj, null), state);
            UserProgUnitPrivileges = new List<UserProgUnitPrivilegesDifference>();
            Utils.CompareOnlyInOneCollection(Source.UserProgUnitPrivileges, UserProgUnitPrivileges, obj =>
                    new UserProgUnitPrivilegesDifference(((IDifference)this).Comparison, obj, null), state);
        }

        /// <summary>
        /// Mirror of CompareSourceProperties: each target object gets a difference with a null
        /// source side; object privileges again use rebuild false.
        /// </summary>
        private void CompareTargetProperties(ComparisonState state) {
            Tables = new List<TableDifference>();
            Utils.CompareOnlyInOneCollection(Target.Tables, Tables, obj =>
                    new TableDifference(((IDifference)this).Comparison, null, obj), state);
            Views = new List<ViewDifference>();
            Utils.CompareOnlyInOneCollection(Target.Views, Views, obj =>
                    new ViewDifference(((IDifference)this).Comparison, null, obj), state);
            MaterializedViews = new List<MaterializedViewDifference>();
            Utils.CompareOnlyInOneCollection(Target.MaterializedViews, MaterializedViews, obj =>
                    new MaterializedViewDifference(((IDifference)this).Comparison, null, obj), state);
            MaterializedViewLogs = new List<MaterializedViewLogDifference>();
            Utils.CompareOnlyInOneCollection(Target.MaterializedViewLogs, MaterializedViewLogs, obj =>
                    new MaterializedViewLogDifference(((IDifference)this).Comparison, null, obj), state);
            Indexes = new List<IndexDifference>();
            Utils.CompareOnlyInOneCollection(Target.Indexes, Indexes, obj =>
                    new IndexDifference(((IDifference)this).Comparison, null, obj), state);
            Jobs = new List<JobDifference>();
            Utils.CompareOnlyInOneCollection(Target.Jobs, Jobs, obj =>
                    new JobDifference(((IDifference)this).Comparison, null, obj), state);
            Schedules = new List<ScheduleDifference>();
            Utils.CompareOnlyInOneCollection(Target.Schedules, Schedules, obj =>
                    new ScheduleDifference(((IDifference)this).Comparison, null, obj), state);
            Functions = new List<FunctionDifference>();
            Utils.CompareOnlyInOneCollection(Target.Functions, Functions, obj =>
                    new FunctionDifference(((IDifference)this).Comparison, null, obj), state);
            Procedures = new List<ProcedureDifference>();
            Utils.CompareOnlyInOneCollection(Target.Procedures, Procedures, obj =>
                    new ProcedureDifference(((IDifference)this).Comparison, null, obj), state);
            Types = new List<TypeDifference>();
            Utils.CompareOnlyInOneCollection(Target.Types, Types, obj =>
                    new TypeDifference(((IDifference)this).Comparison, null, obj), state);
            Packages = new List<PackageDifference>();
            Utils.CompareOnlyInOneCollection(Target.Packages, Packages, obj =>
                    new PackageDifference(((IDifference)this).Comparison, null, obj), state);
            PackageBodies = new List<PackageBodyDifference>();
            Utils.CompareOnlyInOneCollection(Target.PackageBodies, PackageBodies, obj =>
                    new PackageBodyDifference(((IDifference)this).Comparison, null, obj), state);
            Triggers = new List<TriggerDifference>();
            Utils.CompareOnlyInOneCollection(Target.Triggers, Triggers, obj =>
                    new TriggerDifference(((IDifference)this).Comparison, null, obj), state);
            Sequences = new List<SequenceDifference>();
            Utils.CompareOnlyInOneCollection(Target.Sequences, Sequences, obj =>
                    new SequenceDifference(((IDifference)this).Comparison, null, obj), state);
            Synonyms = new List<SynonymDifference>();
            Utils.CompareOnlyInOneCollection(Target.Synonyms, Synonyms, obj =>
                    new SynonymDifference(((IDifference)this).Comparison, null, obj), state);
            PublicSynonyms = new List<PublicSynonymDifference>();
            Utils.CompareOnlyInOneCollection(Target.PublicSynonyms, PublicSynonyms, obj =>
                    new PublicSynonymDifference(((IDifference)this).Comparison, null, obj), state);
            QueueTables = new List<QueueTableDifference>();
            Utils.CompareOnlyInOneCollection(Target.QueueTables, QueueTables, obj =>
                    new QueueTableDifference(((IDifference)this).Comparison, null, obj), state);
            Queues = new List<QueueDifference>();
            Utils.CompareOnlyInOneCollection(Target.Queues, Queues, obj =>
                    new QueueDifference(((IDifference)this).Comparison, null, obj), state);
            UserObjectPrivileges = new List<UserObjectPrivilegesDifference>();
            Utils.CompareOnlyInOneCollection(Target.UserObjectPrivileges, UserObjectPrivileges, obj =>
                    new UserObjectPrivilegesDifference(((IDifference)this).Comparison, null, obj, false), state);
            UserSystemPrivileges = new List<UserSystemPrivilegesDifference>();
            Utils.CompareOnlyInOneCollection(Target.UserSystemPrivileges, UserSystemPrivileges, obj =>
                    new UserSystemPrivilegesDifference(((IDifference)this).Comparison, null, obj), state);
            UserRolesPrivileges = new List<UserRolePrivilegesDifference>();
            Utils.CompareOnlyInOneCollection(Target.UserRolesPrivileges, UserRolesPrivileges, obj =>
                    new UserRolePrivilegesDifference(((IDifference)this).Comparison, null, obj), state);
            UserProgUnitPrivileges = new List<UserProgUnitPrivilegesDifference>();
            Utils.CompareOnlyInOneCollection(Target.UserProgUnitPrivileges, UserProgUnitPrivileges, obj =>
                    new UserProgUnitPrivilegesDifference(((IDifference)this).Comparison, null, obj), state);
        }
    }
}
