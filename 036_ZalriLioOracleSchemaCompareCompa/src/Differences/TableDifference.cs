/*
 * Compares a table in a source schema with its counterpart in a target and records each property,
 * collection and column difference on a TableDifference, along with an overall comparison status.
 * When both tables exist, CompareProperties creates every result list, pairs the columns first,
 * compares constraints, storage, clustering and other child collections, and turns an Equal status
 * into Different if any recorded flag is set. It then calls BothComparison, which reads the
 * columns, index constraints and storage that the earlier steps produced. When only one side
 * exists, CompareSourceProperties or CompareTargetProperties build each collection from that side
 * alone, set the scalar flags to true and add that side's non-hidden columns. Options on the
 * comparison state decide which comparisons run and whether a difference that is found changes the
 * status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences {

    /// <summary>
    /// The ComparisonKey attributes name the key and rated-match methods as plain strings that
    /// match private methods of this class, so renaming one of those methods breaks the link
    /// without a compile error; the same key methods are also passed directly to
    /// Utils.CompareCollections below. Each ComparisonExclusion names a property that this class
    /// compares explicitly in its own methods.
    /// </summary>
    [Difference(typeof(ITable))]
    [ComparisonKey("SupplementalLogGroups", "GetSupplementalLogGroupKey", "GetSupplementalLogGroupRatedMatch")]
    [ComparisonKey("IndexConstraints", "GetIndexConstraintKey", "GetIndexConstraintRatedMatch")]
    [ComparisonKey("ForeignKeyConstraints", "GetForeignKeyConstraintKey", "GetForeignKeyConstraintRatedMatch")]
    [ComparisonKey("CheckConstraints", "GetCheckConstraintKey", "GetCheckConstraintRatedMatch")]
    [ComparisonKey("IlmPolicies", "GetIlmPolicyKey", "GetIlmPolicyRatedMatch")]
    [ComparisonKey("RefConstraints", "GetRefConstraintsKey")]
    [ComparisonMethod("ObjectTableTypeSchema", PropertyComparator.Schema)]
    [ComparisonExclusion("Columns")]
    [ComparisonExclusion("ParallelDegree")]
    [ComparisonExclusion("ParallelInstances")]
    [ComparisonExclusion("SupplementalLogGroups")]
    [ComparisonExclusion("Comment")]
    [ComparisonExclusion("ExternalInformation")]
    [ComparisonExclusion("RowMovement")]
    public sealed class TableDifference : TableObjectDifference<ITable> {

        internal TableDifference(DatabaseComparison comparison, ITable source, ITable target) : base(comparison, source, target) {
        }

        public List<RefConstraintDifference> RefConstraints { get; private set; }

        /// <summary>
        /// Set only by BothComparison, and only when the ForceColumnOrder option is on; it stays
        /// false in every other path.
        /// </summary>
        public bool ColumnOrderDifferent { get; private set; }

        public List<LogGroupDifference> SupplementalLogGroups { get; private set; }

        /// <summary>
        /// Not assigned at all when IgnoreExternalTableLocation is on. In the one-sided paths it is
        /// constructed with a null side but never compared.
        /// </summary>
        public ExternalInformationDifference ExternalInformation { get; private set; }


        /// <summary>
        /// Set only by BothComparison. The one-sided methods do not touch it, unlike the five flags
        /// below, which they set to true.
        /// </summary>
        public bool RowMovementDifferent { get; private set; }
        public bool TemporaryDifferent { get; private set; }
        public bool ReadonlyDifferent { get; private set; }
        public bool TableLockDifferent { get; private set; }
        public bool TemporaryDataDurationDifferent { get; private set; }
        public bool RowArchivalDifferent { get; private set; }

        public List<IlmPolicyDifference> IlmPolicies { get; private set; }

        /// <summary>
        /// True only when IncludeAllStorage or IncludeStoragePartitioning is on and the two
        /// PartitionIndexing values differ.
        /// </summary>
        public bool PartitionIndexingDifferent { get; private set; }

        public List<PeriodForDifference> PeriodFors { get; private set; }

        public ClusteringDifference Clustering { get; private set; }

        public List<NestedTableDifference> NestedTables { get; private set; }

        public bool TableTypeDifferent { get; private set; }

        /// <summary>
        /// Uses Utils.SchemasDiffer rather than plain inequality, which matches the Schema
        /// comparator declared for this property on the class.
        /// </summary>
        public bool ObjectTableTypeSchemaDifferent { get; private set; }

        public bool ObjectTableTypeNameDifferent { get; private set; }

        public bool TableOrganizationDifferent { get; private set; }

        public DatabaseObjectStorageDifference Storage { get; private set; }

        public bool CacheDifferent { get; private set; }

        public bool RowDependenciesDifferent { get; private set; }

        /// <summary>
        /// Combines a subset of the flags, including the parallel and row movement flags that
        /// BothComparison sets, so it is only complete after CompareProperties has returned. Flags
        /// such as TemporaryDifferent and TableTypeDifferent are not part of it.
        /// </summary>
        public bool TablePropertiesDifferent {
            get {
                return CacheDifferent || RowDependenciesDifferent || RowMovementDifferent || ParallelDegreeDifferent || ParallelInstancesDifferent
                    || RowArchivalDifferent || InMemoryDifferent || InMemoryDistributeDifferent || InMemoryDuplicateDifferent
                    || InMemoryMemCompressDifferent || InMemoryPriorityDifferent;
            }
        }

        /// <summary>
        /// Returns the first index constraint difference in which either side is a primary key, or
        /// null if the list has not been created yet or holds no such entry. BothComparison
        /// dereferences this result for index-organized storage.
        /// </summary>
        public IndexConstraintDifference PrimaryKeyDifference {
            get {
                if (IndexConstraints == null) {
                    return null;
                }
                return IndexConstraints.FirstOrDefault(i => (i.ObjectInSource != null && i.ObjectInSource.PrimaryKey)
                    || (i.ObjectInTarget != null && i.ObjectInTarget.PrimaryKey));
            }
        }

        /// <summary>
        /// These stay false when IgnoreParallel is on and in the one-sided paths, because only
        /// BothComparison assigns them.
        /// </summary>
        public bool ParallelDegreeDifferent { get; private set; }

        public bool ParallelInstancesDifferent { get; private set; }

        /// <summary>
        /// Filled by Utils.CompareColumns when both tables exist. When only one exists, it holds a
        /// one-sided entry for each non-hidden column of that table.
        /// </summary>
        public List<ColumnDifference> Columns { get; private set; }

        /// <summary>
        /// Scores two log groups as a full match (uint.MaxValue) when their LogGroupType values are
        /// equal, and as no match (0) otherwise; the names are not considered.
        /// </summary>
        private static uint GetSupplementalLogGroupRatedMatch(ILogGroup a, ILogGroup b) {
            if (a.LogGroupType != b.LogGroupType) {
                return 0;
            }
            return uint.MaxValue;
        }

        /// <summary>
        /// Only groups of type All are keyed, by name; every other group type gets a null key.
        /// </summary>
        private static object GetSupplementalLogGroupKey(ILogGroup logGroup) {
            if (logGroup.LogGroupType != LogGroupType.All) {
                return null;
            }
            return logGroup.Name;
        }

        /// <summary>
        /// Recorded whenever the comments differ, ignoring line breaks, even when
        /// IgnoreObjectComments is on; that option only stops the status from changing.
        /// </summary>
        public bool CommentDifferent { get; private set; }

        /// <summary>
        /// All three lists are filled in CompareProperties before BothComparison runs, and
        /// PrimaryKeyDifference searches IndexConstraints.
        /// </summary>
        public List<IndexConstraintDifference> IndexConstraints { get; private set; }
        public List<ForeignKeyConstraintDifference> ForeignKeyConstraints { get; private set; }
        public List<CheckConstraintDifference> CheckConstraints { get; private set; }

        /// <summary>
        /// Compared by plain inequality in CompareProperties and set to true in both one-sided
        /// paths.
        /// </summary>
        public bool InMemoryDifferent { get; private set; }
        public bool InMemoryMemCompressDifferent { get; private set; }
        public bool InMemoryPriorityDifferent { get; private set; }
        public bool InMemoryDistributeDifferent { get; private set; }
        public bool InMemoryDuplicateDifferent { get; private set; }

        /// <summary>
        /// An instance method, unlike the other key helpers, because it reads Comparison.Options.
        /// </summary>
        private object GetCheckConstraintKey(ICheckConstraint constraint) {
            // If the check constraint is a system generated one, then always ignore because
            //there is nothing sensible on which we can match.
            //The name of the column that the constraint relates to is a property of a ColumnDifference,
            //not a property of a TableDifference, so can't bubble such a difference up here.
            if (constraint.SystemName) {
                return null;
            }

            // Note that Oracle can autogenerate constraint name would cause false difference.
            // In this case, we will pass a null as the name to be used for comparison.
            if (Comparison.Options[Option.IgnoreConstraintNames]) {
                return null;
            }
            return constraint.Name;
        }

        /// <summary>
        /// Scores an expression match at 100 and matching Enabled state at 1. For example,
        /// expressions "X &gt; 0 " and "x &gt; 0" (equal after trimming, ignoring case) with
        /// different Enabled values score 100; the same pair with equal Enabled scores 101;
        /// different expressions with equal Enabled score 1.
        /// </summary>
        private static uint GetCheckConstraintRatedMatch(ICheckConstraint a, ICheckConstraint b) {
            return (uint)((string.Compare(a.Expression.Trim(), b.Expression.Trim(), StringComparison.OrdinalIgnoreCase) == 0 ? 100 : 0) +
                          (a.Enabled == b.Enabled ? 1 : 0));
        }

        /// <summary>
        /// Ref constraints are paired by column name alone; no rated-match method is passed for
        /// them in CompareProperties.
        /// </summary>
        private static object GetRefConstraintsKey(IRefConstraint constraint) {
            return constraint.ColumnName;
        }

        /// <summary>
        /// A single MD5 instance shared by every TableDifference, used here only to turn ILM policy
        /// text into a fixed-length key.
        /// </summary>
        private static readonly System.Security.Cryptography.MD5CryptoServiceProvider s_Md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

        /// <summary>
        /// Joins eight policy fields with "|" and hashes the result, so two policies share a key
        /// only when all eight joined values produce the same text.
        /// </summary>
        private object GetIlmPolicyKey(IIlmPolicy policy) {
            // NB: Oracle only allows one policy per action and scope (there's a primary key constraint
            // on these columns in ILM_POLICIES_TAB, which is populated in a BEFORE trigger on the policy view),
            // but as the condition can span many lines of text, we need to use the hash as the key.
            var val = string.Join("|", policy.ActionType, policy.Scope, policy.CompressionLevel, policy.TierTableSpace, policy.TierReadOnly, policy.ConditionType, policy.ConditionDays, policy.CustomFunction);
            var bytes = System.Text.Encoding.UTF8.GetBytes(val);
            var hash = s_Md5.ComputeHash(bytes);
            // BitConverter renders the 16 hash bytes as dash-separated hex pairs; removing the
            // dashes leaves a 32-character hex string.
            return System.BitConverter.ToString(hash).Replace("-", "");
        }

        /// <summary>
        /// Always 0, so ILM policies pair only through equal keys.
        /// </summary>
        private static uint GetIlmPolicyRatedMatch(IIlmPolicy a, IIlmPolicy b) {
            // Nothing we can fuzzily match upon
            return 0u;
        }


        /// <summary>
        /// Both ObjectInSource and ObjectInTarget must be non-null; this is only called from
        /// PreBothComparison, which runs when both tables exist.
        /// </summary>
        private bool IsSourceAndTargetObjectType() {
            return ObjectInSource.TableType == TableType.Object && ObjectInTarget.TableType == TableType.Object;
        }


        /// <summary>
        /// Adds a one-sided difference for each non-hidden column in cols to Columns. Columns must
        /// already have been created, as the one-sided methods do before calling it.
        /// </summary>
        private void CompareColumns(IEnumerable<IColumn> cols, Func<IColumn, ColumnDifference> ctor, ComparisonState state) {
            Utils.CompareOnlyInOneCollection(cols, Columns, ctor, c => !c.Hidden, state);
        }

        /// <summary>
        /// This sets up the column pairing that the later steps depend on. The DetectRenamedColumns
        /// option is read once here and may be overridden for index-organized tables.
        /// </summary>
        private void PreBothComparison(ComparisonState state, ref ComparisonStatus s) {
            // The value of DetectRenamedColumns is held under this name and passed as the flag of
            // Utils.CompareColumns.
            var ignoreVirtualColumns = state.Options[Option.DetectRenamedColumns];
            // In an index-organized table on either side, columns are matched by name only (no
            // rename detection), whatever the option says.
            if (ObjectInSource.TableOrganization == TableOrganization.Index || ObjectInTarget.TableOrganization == TableOrganization.Index) {
                ignoreVirtualColumns = false;
            }
            // Pairs source and target columns into Columns and merges their status into s.
            // BothComparison later depends on Columns for comment and column order checks.
            Utils.SetParentComparisonStatus(
                Utils.CompareColumns(Comparison, ObjectInSource.Columns, ObjectInTarget.Columns, Columns, ignoreVirtualColumns, state), ref s);
            // For tables that are object tables on both sides, s is reset to Equal. Because this
            // is the first step of CompareProperties, only the column status is discarded, and
            // later steps can still raise it.
            if (IsSourceAndTargetObjectType()) {
                s = ComparisonStatus.Equal;
            }
        }

        /// <summary>
        /// Must run after CompareProperties has filled Columns, IndexConstraints and Storage and
        /// set TableOrganizationDifferent, because it reads all of them.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s) {
            // Replaces the list that CompareProperties created, so it stays empty when
            // IgnoreSupplementalLogGroups is on.
            SupplementalLogGroups = new List<LogGroupDifference>();
            if (!state.Options[Option.IgnoreSupplementalLogGroups]) {
                Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.SupplementalLogGroups, ObjectInTarget.SupplementalLogGroups, SupplementalLogGroups, (o1, o2) => new LogGroupDifference(Comparison, o1, o2), GetSupplementalLogGroupKey, GetSupplementalLogGroupRatedMatch, state), ref s);
            }
            // When the option is on, ExternalInformation is not assigned and external table
            // differences do not affect the status.
            if (!state.Options[Option.IgnoreExternalTableLocation]) {
                ExternalInformation = new ExternalInformationDifference(Comparison, ObjectInSource.ExternalInformation, ObjectInTarget.ExternalInformation);
                ExternalInformation.Compare(state);
                Utils.SetParentComparisonStatus(ExternalInformation, ref s);
            }

            if (!Utils.CompareIgnoringLineBreak(ObjectInSource.Comment, ObjectInTarget.Comment)) {
                CommentDifferent = true;
                if (!state.Options[Option.IgnoreObjectComments]) {
                    s = ComparisonStatus.Different;
                }
            }
            // A comment difference on any paired column makes the table Different unless object
            // comments are ignored.
            if (Columns.Any(c => c.CommentDifferent) && !state.Options[Option.IgnoreObjectComments]) {
                s = ComparisonStatus.Different;
            }

            // Builds two name lists in table order, skipping hidden columns, and compares their
            // order only when ForceColumnOrder is on.
            if (state.Options[Option.ForceColumnOrder]) {
                var sourceColumnList = new List<string>();
                // Source names are taken as they appear in the source table.
                sourceColumnList.AddRange(ObjectInSource.Columns.Where(c => !c.Hidden).Select(c => c.Name));

                var targetColumnList = new List<string>();

                foreach (var targetColumn in ObjectInTarget.Columns) {
                    if (targetColumn.Hidden) {
                        continue;
                    }
                    // Find a column difference containing this column in the target object.
                    var columnInBothTables = Columns.FirstOrDefault(cd => cd.ObjectInTarget != null && cd.ObjectInTarget.Name == targetColumn.Name);
                    // For example, if a target column "b" was paired with source column "B", "B"
                    // is added, so a difference only in letter case does not affect the order
                    // comparison.
                    if (columnInBothTables != null && columnInBothTables.ObjectInSource != null) {
                        //This is a column that is in both the source and target tables, so use the name from the source object.
                        //this is because the two names could differ by case if we are using a case sensitive comparison.
                        targetColumnList.Add(columnInBothTables.ObjectInSource.Name);
                    } else {
                        //This column is only in the target table, so just use that name.
                        targetColumnList.Add(targetColumn.Name);
                    }
                }

                //Check if any of the columns in the table are virtual. We have to skip checking columns in this case because Oracle seems to add the virtual
                //columns in an unpredictable order to the table and the view that it uses to represent the table.
                bool foundVirtualColumn = false;
                // If any column that exists only in the source is virtual, the order comparison is
                // skipped by the short-circuit below and the table is marked as having a different
                // column order.
                foreach (var columnDifference in Columns) {
                    if (columnDifference.ComparisonStatus == ComparisonStatus.OnlyInSource && columnDifference.ObjectInSource.Virtual) {
                        foundVirtualColumn = true;
                        break;
                    }
                }

                // Any ordering decision beyond the virtual column case comes from
                // ColumnOrderComparer. A true result sets both the flag and the Different status.
                if (foundVirtualColumn || ColumnOrderComparer.IsColumnOrderDifferent(sourceColumnList, targetColumnList)) {
                    //Tag the order of the columns on source object and the target object
                    //are different.
                    ColumnOrderDifferent = true;
                    s = ComparisonStatus.Different;
                }
            }

            // For index-organized storage with matching organization, the index storage details
            // are copied from the primary key constraint's index. This assumes
            // PrimaryKeyDifference is non-null whenever IotStorageDifference is set.
            if (!TableOrganizationDifferent && Storage.IotStorageDifference != null) {
                Storage.IotStorageDifference.StorageTypeDifferent = PrimaryKeyDifference.Index.StorageTypeDifferent;
                Storage.IotStorageDifference.IndexStorage = PrimaryKeyDifference.Index.Storage;
                // The storage status is only recalculated from the copied index storage when some
                // storage option is enabled.
                if (state.Options.HasAnyStorageOption()) {
                    Storage.UpdateStatusForIndexStorage();
                }
            }
            // With IgnoreParallel on, both flags keep their default values and parallel settings
            // never change the status.
            if (!state.Options[Option.IgnoreParallel]) {
                ParallelDegreeDifferent = ObjectInSource.ParallelDegree != ObjectInTarget.ParallelDegree;
                ParallelInstancesDifferent = ObjectInSource.ParallelInstances != ObjectInTarget.ParallelInstances;
                if (ParallelDegreeDifferent || ParallelInstancesDifferent) {
                    s = ComparisonStatus.Different;
                }
            }

            // A row movement difference is not flagged when the source table is External, unless
            // the IncludeStoragePartitioning storage option is on. For example, an External source
            // with ROW MOVEMENT enabled against a target without it leaves the status unchanged
            // unless that option is set.
            if (ObjectInSource.RowMovement != ObjectInTarget.RowMovement) {
                if (ObjectInSource.TableOrganization != TableOrganization.External) {
                    RowMovementDifferent = true;
                }
                if (state.Options.HasStorageOption(Option.IncludeStoragePartitioning)) {
                    RowMovementDifferent = true;
                }
                if (RowMovementDifferent) {
                    s = ComparisonStatus.Different;
                }
            }
        }

        /// <summary>
        /// Adds the source table's non-hidden columns as source-only differences, and builds an
        /// external information difference with no target unless locations are ignored.
        /// </summary>
        private void SourceComparison(ComparisonState state) {
            CompareColumns(ObjectInSource.Columns, c => new ColumnDifference(Comparison, c, null), state);
            if (!state.Options[Option.IgnoreExternalTableLocation]) {
                ExternalInformation = new ExternalInformationDifference(Comparison, ObjectInSource.ExternalInformation, null);
            }
        }

        /// <summary>
        /// Mirror of SourceComparison for a table that exists only in the target.
        /// </summary>
        private void TargetComparison(ComparisonState state) {
            CompareColumns(ObjectInTarget.Columns, c => new ColumnDifference(Comparison, null, c), state);
            if (!state.Options[Option.IgnoreExternalTableLocation]) {
                ExternalInformation = new ExternalInformationDifference(Comparison, null, ObjectInTarget.ExternalInformation);
            }
        }

        /// <summary>
        /// s starts Equal and each step merges its child status into it. The lists are created up
        /// front so that every collection property is non-null, even when an option skips its
        /// comparison.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state) {
            var s = ComparisonStatus.Equal;
            RefConstraints = new List<RefConstraintDifference>();
            SupplementalLogGroups = new List<LogGroupDifference>();
            IlmPolicies = new List<IlmPolicyDifference>();
            PeriodFors = new List<PeriodForDifference>();
            Clustering = new ClusteringDifference(Comparison, ObjectInSource.Clustering, ObjectInTarget.Clustering);
            NestedTables = new List<NestedTableDifference>();
            Storage = new DatabaseObjectStorageDifference(Comparison, ObjectInSource.Storage, ObjectInTarget.Storage);
            Columns = new List<ColumnDifference>();
            IndexConstraints = new List<IndexConstraintDifference>();
            ForeignKeyConstraints = new List<ForeignKeyConstraintDifference>();
            CheckConstraints = new List<CheckConstraintDifference>();

            // Columns are paired first because BothComparison, at the end, reads Columns.
            PreBothComparison(state, ref s);
            // Ref constraints are matched by column name through GetRefConstraintsKey.
            Utils.SetParentComparisonStatus(
                Utils.CompareCollections(ObjectInSource.RefConstraints, ObjectInTarget.RefConstraints, RefConstraints,
                                         (o1, o2) => new RefConstraintDifference(Comparison, o1, o2),
                                         GetRefConstraintsKey, state), ref s);

            // These five flags are plain inequalities that no option can suppress; they raise the
            // status in the check near the end of this method.
            TemporaryDifferent = ObjectInSource.Temporary != ObjectInTarget.Temporary;
            ReadonlyDifferent = ObjectInSource.Readonly != ObjectInTarget.Readonly;
            TableLockDifferent = ObjectInSource.TableLock != ObjectInTarget.TableLock;
            TemporaryDataDurationDifferent = ObjectInSource.TemporaryDataDuration != ObjectInTarget.TemporaryDataDuration;
            RowArchivalDifferent = ObjectInSource.RowArchival != ObjectInTarget.RowArchival;

            // ILM policies are compared only with IncludeAllStorage or IncludeStorageIlmPolicies;
            // otherwise IlmPolicies stays empty.
            if (state.Options[Option.IncludeAllStorage] ||
                state.Options[Option.IncludeStorageIlmPolicies]) {
                Utils.SetParentComparisonStatus(
                    Utils.CompareCollections(ObjectInSource.IlmPolicies, ObjectInTarget.IlmPolicies, IlmPolicies,
                                             (o1, o2) => new IlmPolicyDifference(Comparison, o1, o2),
                                             GetIlmPolicyKey, GetIlmPolicyRatedMatch, state), ref s);
            }

            PartitionIndexingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning]) &&
                                         ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing;
            Utils.SetParentComparisonStatus(
                Utils.CompareCollections(ObjectInSource.PeriodFors, ObjectInTarget.PeriodFors, PeriodFors,
                                         (o1, o2) => new PeriodForDifference(Comparison, o1, o2), state), ref s);

            // Clustering was constructed above with both sides; it is compared here and its status
            // is merged.
            Clustering.Compare(state);
            Utils.SetParentComparisonStatus(Clustering, ref s);
            Utils.SetParentComparisonStatus(
                Utils.CompareCollections(ObjectInSource.NestedTables, ObjectInTarget.NestedTables, NestedTables,
                                          (o1, o2) => new NestedTableDifference(Comparison, o1, o2), state), ref s);

            TableTypeDifferent = ObjectInSource.TableType != ObjectInTarget.TableType;

            ObjectTableTypeSchemaDifferent = Utils.SchemasDiffer(Comparison, ObjectInSource.ObjectTableTypeSchema, ObjectInTarget.ObjectTableTypeSchema);
            ObjectTableTypeNameDifferent = ObjectInSource.ObjectTableTypeName != ObjectInTarget.ObjectTableTypeName;
            TableOrganizationDifferent = ObjectInSource.TableOrganization != ObjectInTarget.TableOrganization;

            // Storage must be compared before BothComparison, which reads
            // Storage.IotStorageDifference.
            Storage.Compare(state);

            Utils.SetParentComparisonStatus(Storage, ref s);

            CacheDifferent = ObjectInSource.Cache != ObjectInTarget.Cache;
            RowDependenciesDifferent = ObjectInSource.RowDependencies != ObjectInTarget.RowDependencies;

            // The index constraints gathered here are what PrimaryKeyDifference searches later, in
            // BothComparison.
            Utils.SetParentComparisonStatus(
                Utils.CompareCollections(ObjectInSource.IndexConstraints, ObjectInTarget.IndexConstraints, IndexConstraints,
                                         (o1, o2) => new IndexConstraintDifference(Comparison, o1, o2), GetIndexConstraintKey, GetIndexConstraintRatedMatch, state), ref s);
            Utils.SetParentComparisonStatus(
                Utils.CompareCollections(ObjectInSource.ForeignKeyConstraints, ObjectInTarget.ForeignKeyConstraints, ForeignKeyConstraints,
                                         (o1, o2) => new ForeignKeyConstraintDifference(Comparison, o1, o2), GetForeignKeyConstraintKey, GetForeignKeyConstraintRatedMatch, state), ref s);
            Utils.SetParentComparisonStatus(
                Utils.CompareCollections(ObjectInSource.CheckConstraints, ObjectInTarget.CheckConstraints, CheckConstraints,
                                         (o1, o2) => new CheckConstraintDifference(Comparison, o1, o2), GetCheckConstraintKey, GetCheckConstraintRatedMatch, state), ref s);

            InMemoryDifferent = ObjectInSource.InMemory != ObjectInTarget.InMemory;
            InMemoryMemCompressDifferent = ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;
            InMemoryPriorityDifferent = ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority;
            InMemoryDistributeDifferent = ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute;
            InMemoryDuplicateDifferent = ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate;

            // Only raises Equal to Different; a status already set by an earlier step is left as
            // it is. Parallel, row movement, comment and column order checks happen afterwards, in
            // BothComparison.
            if (s == ComparisonStatus.Equal) {
                if (TemporaryDifferent || ReadonlyDifferent || TableLockDifferent || TemporaryDataDurationDifferent ||
                    RowArchivalDifferent || PartitionIndexingDifferent || TableTypeDifferent || ObjectTableTypeSchemaDifferent ||
                    ObjectTableTypeNameDifferent || TableOrganizationDifferent || CacheDifferent || RowDependenciesDifferent ||
                    InMemoryDifferent || InMemoryMemCompressDifferent || InMemoryPriorityDifferent || InMemoryDistributeDifferent
                    || InMemoryDuplicateDifferent) {
                    s = ComparisonStatus.Different;
                }
            }
            // Runs last because it depends on the columns, index constraints, storage and
            // TableOrganizationDifferent values computed above.
            BothComparison(state, ref s);

            return s;
        }

        /// <summary>
        /// Used when the table exists only in the source. Every collection is rebuilt from the
        /// source alone, and most scalar flags are set to true, since there is no target to compare
        /// against.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state) {
            RefConstraints = new List<RefConstraintDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.RefConstraints, RefConstraints,
                                             obj => new RefConstraintDifference(Comparison, obj, null), state);

            // Left empty, because supplemental log groups are not listed one-sidedly.
            SupplementalLogGroups = new List<LogGroupDifference>();

            TemporaryDifferent = ReadonlyDifferent = TableLockDifferent = TemporaryDataDurationDifferent = RowArchivalDifferent = true;

            IlmPolicies = new List<IlmPolicyDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.IlmPolicies, IlmPolicies, obj => new IlmPolicyDifference(Comparison, obj, null), state);

            PartitionIndexingDifferent = true;

            PeriodFors = new List<PeriodForDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.PeriodFors, PeriodFors, obj => new PeriodForDifference(Comparison, obj, null), state);

            // Clustering and Storage are constructed with a null target but Compare is not called
            // on them in this path.
            Clustering = new ClusteringDifference(Comparison, ObjectInSource.Clustering, null);

            NestedTables = new List<NestedTableDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.NestedTables, NestedTables, obj => new NestedTableDifference(Comparison, obj, null), state);

            TableTypeDifferent = true;
            ObjectTableTypeSchemaDifferent = true;
            ObjectTableTypeNameDifferent = true;
            TableOrganizationDifferent = true;

            Storage = new DatabaseObjectStorageDifference(Comparison, ObjectInSource.Storage, null);

            CacheDifferent = RowDependenciesDifferent = true;

            // Created here, empty, so that SourceComparison can fill it with the source's
            // non-hidden columns.
            Columns = new List<ColumnDifference>();

            IndexConstraints = new List<IndexConstraintDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.IndexConstraints, IndexConstraints,
                                             obj => new IndexConstraintDifference(Comparison, obj, null), state);

            ForeignKeyConstraints = new List<ForeignKeyConstraintDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.ForeignKeyConstraints, ForeignKeyConstraints,
                                             obj => new ForeignKeyConstraintDifference(Comparison, obj, null), state);

            CheckConstraints = new List<CheckConstraintDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.CheckConstraints, CheckConstraints,
                                             obj => new CheckConstraintDifference(Comparison, obj, null), state);

            InMemoryDifferent = InMemoryMemCompressDifferent = InMemoryPriorityDifferent = InMemoryDistributeDifferent = InMemoryDuplicateDifferent = true;

            // Runs last to add the columns and external information, relying on Columns having
            // been created above.
            SourceComparison(state);
        }

        /// <summary>
        /// Used when the table exists only in the target; it mirrors CompareSourceProperties with
        /// each difference built as (null, target).
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state) {
            RefConstraints = new List<RefConstraintDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.RefConstraints, RefConstraints,
                                             obj => new RefConstraintDifference(Comparison, null, obj), state);
            SupplementalLogGroups = new List<LogGroupDifference>();

            TemporaryDifferent = ReadonlyDifferent = TableLockDifferent = TemporaryDataDurationDifferent = RowArchivalDifferent = true;

            IlmPolicies = new List<IlmPolicyDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.IlmPolicies, IlmPolicies, obj => new IlmPolicyDifference(Comparison, null, obj), state);

            PartitionIndexingDifferent = true;

            PeriodFors = new List<PeriodForDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.PeriodFors, PeriodFors, obj => new PeriodForDifference(Comparison, null, obj), state);

            Clustering = new ClusteringDifference(Comparison, null, ObjectInTarget.Clustering);

            NestedTables = new List<NestedTableDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.NestedTables, NestedTables, obj => new NestedTableDifference(Comparison, null, obj), state);

            TableTypeDifferent = true;
            ObjectTableTypeSchemaDifferent = true;
            ObjectTableTypeNameDifferent = true;
            TableOrganizationDifferent = true;

            Storage = new DatabaseObjectStorageDifference(Comparison, null, ObjectInTarget.Storage);

            CacheDifferent = RowDependenciesDifferent = true;

            Columns = new List<ColumnDifference>();

            IndexConstraints = new List<IndexConstraintDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.IndexConstraints, IndexConstraints,
                                             obj => new IndexConstraintDifference(Comparison, null, obj), state);

            ForeignKeyConstraints = new List<ForeignKeyConstraintDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.ForeignKeyConstraints, ForeignKeyConstraints,
                                             obj => new ForeignKeyConstraintDifference(Comparison, null, obj), state);

            CheckConstraints = new List<CheckConstraintDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.CheckConstraints, CheckConstraints,
                                             obj => new CheckConstraintDifference(Comparison, null, obj), state);

            InMemoryDifferent = InMemoryMemCompressDifferent = InMemoryPriorityDifferent = InMemoryDistributeDifferent = InMemoryDuplicateDifferent = true;

            // Adds the target's non-hidden columns to the Columns list created above, and sets
            // external information unless locations are ignored.
            TargetComparison(state);
        }
    }
}
