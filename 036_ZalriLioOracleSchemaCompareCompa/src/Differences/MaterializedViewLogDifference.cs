/*
 * Compares an Oracle materialized view log between a source and a target schema, keeping one flag
 * per log setting plus nested results for storage and columns. CompareProperties handles a log
 * present on both sides. It compares each scalar setting, runs a nested storage comparison and a
 * per-column comparison, and folds their results into one status. CompareSourceProperties and
 * CompareTargetProperties handle a log present on one side only. They mark every flag true and
 * build the nested storage and column differences against a null opposite side. Storage and
 * Columns stay unset until one of these three methods runs.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils.Collections;
using System;
using System.Collections.Generic;
namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[Difference(typeof(IMaterializedViewLog))]
	[ComparisonMethod("TargetSchema", PropertyComparator.Schema)]
	public sealed class MaterializedViewLogDifference : SchemaObjectDifference<IMaterializedViewLog>
	{
		public bool PrimaryKeyDifferent
		{
			get;
			private set;
		}

		public bool ObjectIDDifferent
		{
			get;
			private set;
		}

		public bool RowIDDifferent
		{
			get;
			private set;
		}

		public bool SequenceDifferent
		{
			get;
			private set;
		}

		public bool CommitScnDifferent
		{
			get;
			private set;
		}

		public bool IncludeNewValuesDifferent
		{
			get;
			private set;
		}

		public bool RefreshModeDifferent
		{
			get;
			private set;
		}

		public bool RefreshModeStagingLogDifferent
		{
			get;
			private set;
		}

		public bool PurgeAsyncDifferent
		{
			get;
			private set;
		}

		public bool PurgeDeferredDifferent
		{
			get;
			private set;
		}

		public bool PurgeStartDifferent
		{
			get;
			private set;
		}

		public bool PurgeIntervalDifferent
		{
			get;
			private set;
		}

		public bool TableTypeDifferent
		{
			get;
			private set;
		}

		public bool ObjectTableTypeSchemaDifferent
		{
			get;
			private set;
		}

		public bool ObjectTableTypeNameDifferent
		{
			get;
			private set;
		}

		public bool TableOrganizationDifferent
		{
			get;
			private set;
		}

		/// <summary>
		/// Nested storage comparison; each of the three comparison methods assigns a new instance
		/// here, so a reference taken before a later run points at the older result.
		/// </summary>
		public DatabaseObjectStorageDifference Storage
		{
			get;
			private set;
		}

		public bool CacheDifferent
		{
			get;
			private set;
		}

		public bool RowDependenciesDifferent
		{
			get;
			private set;
		}

		public bool ParallelDegreeDifferent
		{
			get;
			private set;
		}

		public bool ParallelInstancesDifferent
		{
			get;
			private set;
		}

		/// <summary>
		/// Per-column differences; each comparison method creates a fresh empty list and hands it
		/// to a shared collection helper, so entries from an earlier run are never carried over.
		/// </summary>
		public List<ColumnDifference> Columns
		{
			get;
			private set;
		}

		public bool CommentDifferent
		{
			get;
			private set;
		}

		public MaterializedViewLogDifference(DatabaseComparison comparison, IMaterializedViewLog source, IMaterializedViewLog target) : base(comparison, source, target)
		{
		}

		/// <summary>
		/// The status starts at Equal, and the storage and column results may change it through the
		/// ref helper. Only if it is still Equal afterwards do the scalar flags matter, turning it
		/// into Different when any one of them is set.
		/// </summary>
		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			ComparisonStatus comparisonStatus = ComparisonStatus.Equal;
			Storage = new DatabaseObjectStorageDifference(this.Comparison, base.ObjectInSource.Storage, base.ObjectInTarget.Storage);
			Columns = new List<ColumnDifference>();
			// Scalar settings are compared with !=, so each flag is true whenever the two values
			// are unequal under their property type's equality.
			PrimaryKeyDifferent = (base.ObjectInSource.PrimaryKey != base.ObjectInTarget.PrimaryKey);
			ObjectIDDifferent = (base.ObjectInSource.ObjectID != base.ObjectInTarget.ObjectID);
			RowIDDifferent = (base.ObjectInSource.RowID != base.ObjectInTarget.RowID);
			SequenceDifferent = (base.ObjectInSource.Sequence != base.ObjectInTarget.Sequence);
			CommitScnDifferent = (base.ObjectInSource.CommitScn != base.ObjectInTarget.CommitScn);
			IncludeNewValuesDifferent = (base.ObjectInSource.IncludeNewValues != base.ObjectInTarget.IncludeNewValues);
			RefreshModeDifferent = (base.ObjectInSource.RefreshMode != base.ObjectInTarget.RefreshMode);
			RefreshModeStagingLogDifferent = (base.ObjectInSource.RefreshModeStagingLog != base.ObjectInTarget.RefreshModeStagingLog);
			PurgeAsyncDifferent = (base.ObjectInSource.PurgeAsync != base.ObjectInTarget.PurgeAsync);
			PurgeDeferredDifferent = (base.ObjectInSource.PurgeDeferred != base.ObjectInTarget.PurgeDeferred);
			PurgeStartDifferent = (base.ObjectInSource.PurgeStart != base.ObjectInTarget.PurgeStart);
			PurgeIntervalDifferent = (base.ObjectInSource.PurgeInterval != base.ObjectInTarget.PurgeInterval);
			TableTypeDifferent = (base.ObjectInSource.TableType != base.ObjectInTarget.TableType);
			ObjectTableTypeSchemaDifferent = (base.ObjectInSource.ObjectTableTypeSchema != base.ObjectInTarget.ObjectTableTypeSchema);
			ObjectTableTypeNameDifferent = (base.ObjectInSource.ObjectTableTypeName != base.ObjectInTarget.ObjectTableTypeName);
			TableOrganizationDifferent = (base.ObjectInSource.TableOrganization != base.ObjectInTarget.TableOrganization);
			// Storage must be compared before its status is folded in on the next line; swapping
			// the two would fold in a status before its comparison ran.
			Storage.Compare(state);
			Utils.SetParentComparisonStatus(Storage, ref comparisonStatus);
			CacheDifferent = (base.ObjectInSource.Cache != base.ObjectInTarget.Cache);
			RowDependenciesDifferent = (base.ObjectInSource.RowDependencies != base.ObjectInTarget.RowDependencies);
			ParallelDegreeDifferent = (base.ObjectInSource.ParallelDegree != base.ObjectInTarget.ParallelDegree);
			ParallelInstancesDifferent = (base.ObjectInSource.ParallelInstances != base.ObjectInTarget.ParallelInstances);
			// The collection helper gets both column sets, the fresh Columns list and a lambda
			// that builds a ColumnDifference from two columns; its returned status is folded into
			// comparisonStatus the same way the storage result was.
			Utils.SetParentComparisonStatus(Utils.CompareCollections<IColumn, ColumnDifference>(base.ObjectInSource.Columns, base.ObjectInTarget.Columns, Columns, (IColumn o1, IColumn o2) => new ColumnDifference(this.Comparison, o1, o2), state), ref comparisonStatus);
			CommentDifferent = (base.ObjectInSource.Comment != base.ObjectInTarget.Comment);
			// A status already set by storage or columns is kept as is. Example: storage and
			// columns both leave it Equal and only CacheDifferent is true, so the method returns
			// Different.
			if (comparisonStatus == ComparisonStatus.Equal && (PrimaryKeyDifferent || ObjectIDDifferent || RowIDDifferent || SequenceDifferent || CommitScnDifferent || IncludeNewValuesDifferent || RefreshModeDifferent || RefreshModeStagingLogDifferent || PurgeAsyncDifferent || PurgeDeferredDifferent || PurgeStartDifferent || PurgeIntervalDifferent || TableTypeDifferent || ObjectTableTypeSchemaDifferent || ObjectTableTypeNameDifferent || TableOrganizationDifferent || CacheDifferent || RowDependenciesDifferent || ParallelDegreeDifferent || ParallelInstancesDifferent || CommentDifferent))
			{
				comparisonStatus = ComparisonStatus.Different;
			}
			return comparisonStatus;
		}

		/// <summary>
		/// Source-only log: every flag is forced true without reading any values. Storage is
		/// wrapped with a null target, and each source column becomes a ColumnDifference with a
		/// null target.
		/// </summary>
		protected override void CompareSourceProperties(ComparisonState state)
		{
			PrimaryKeyDifferent = true;
			ObjectIDDifferent = true;
			RowIDDifferent = true;
			SequenceDifferent = true;
			CommitScnDifferent = true;
			IncludeNewValuesDifferent = true;
			RefreshModeDifferent = true;
			RefreshModeStagingLogDifferent = true;
			PurgeAsyncDifferent = true;
			PurgeDeferredDifferent = true;
			PurgeStartDifferent = true;
			PurgeIntervalDifferent = true;
			TableTypeDifferent = true;
			ObjectTableTypeSchemaDifferent = true;
			ObjectTableTypeNameDifferent = true;
			TableOrganizationDifferent = true;
			Storage = new DatabaseObjectStorageDifference(this.Comparison, base.ObjectInSource.Storage, null);
			CacheDifferent = true;
			RowDependenciesDifferent = true;
			ParallelDegreeDifferent = true;
			ParallelInstancesDifferent = true;
			Columns = new List<ColumnDifference>();
			Utils.CompareOnlyInOneCollection<IColumn, ColumnDifference>(base.ObjectInSource.Columns, Columns, (IColumn obj) => new ColumnDifference(this.Comparison, obj, null), state);
			CommentDifferent = true;
		}

		/// <summary>
		/// Mirror of the source-only path: the target's storage and columns are paired with a null
		/// source instead.
		/// </summary>
		protected override void CompareTargetProperties(ComparisonState state)
		{
			PrimaryKeyDifferent = true;
			ObjectIDDifferent = true;
			RowIDDifferent = true;
			SequenceDifferent = true;
			CommitScnDifferent = true;
			IncludeNewValuesDifferent = true;
			RefreshModeDifferent = true;
			RefreshModeStagingLogDifferent = true;
			PurgeAsyncDifferent = true;
			PurgeDeferredDifferent = true;
			PurgeStartDifferent = true;
			PurgeIntervalDifferent = true;
			TableTypeDifferent = true;
			ObjectTableTypeSchemaDifferent = true;
			ObjectTableTypeNameDifferent = true;
			TableOrganizationDifferent = true;
			Storage = new DatabaseObjectStorageDifference(this.Comparison, null, base.ObjectInTarget.Storage);
			CacheDifferent = true;
			RowDependenciesDifferent = true;
			ParallelDegreeDifferent = true;
			ParallelInstancesDifferent = true;
			Columns = new List<ColumnDifference>();
			Utils.CompareOnlyInOneCollection<IColumn, ColumnDifference>(base.ObjectInTarget.Columns, Columns, (IColumn obj) => new ColumnDifference(this.Comparison, null, obj), state);
			CommentDifferent = true;
		}
	}
}
