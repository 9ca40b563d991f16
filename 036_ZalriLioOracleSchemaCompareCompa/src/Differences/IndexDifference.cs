namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ZalriLio.Oracle.SchemaCompare.ObjectModel;

	/// <summary>
	/// This class describes the differences between 2 Indexes.
	/// </summary>
	[Difference(typeof(IIndex))]
	[ComparisonMethod("Parent", PropertyComparator.Custom, "IsParentDifferent")]
	[ComparisonMethod("Columns", PropertyComparator.Custom, "IsColumnsDifferent")]
	[ComparisonMethod("JoinedColumns", PropertyComparator.Custom, "IsJoinedColumnsDifferent")]
	[ComparisonExclusion("Storage")]
	[ComparisonExclusion("ParallelDegree")]
	[ComparisonExclusion("ParallelInstances")]
	public sealed class IndexDifference : SchemaObjectDifference<IIndex>
	{
		/// <summary>
		/// These backing fields are per instance, so BecomeReplaced and BecomeRemoved are held
		/// separately by each IndexDifference.
		/// </summary>
		private bool s_BecomeReplaced;
		private bool s_BecomeRemoved;

		/// <summary>
		/// Initializes a new instance of the <see cref="IndexDifference"/> class.
		/// </summary>
		/// <param name="comparison">Defines the comparison session.</param>
		/// <param name="source">The source Index.</param>
		/// <param name="target">The target Index.</param>
		internal IndexDifference(DatabaseComparison comparison, IIndex source, IIndex target)
			: base(comparison, source, target)
		{
		}

		/// <summary>
		/// Identifies if the storage types of the two indexes are different.
		/// Note that if both indexes have no storage, then this is false...
		/// </summary>
		public bool StorageTypeDifferent { get; private set; }

		/// <summary>
		/// Identifies if the names of the two indexes are different.
		/// </summary>
		public bool NameDifferent { get; set; }

		/// <summary>
		/// Indicates if this index has since been deemed to have become a replaced constraint index.
		/// </summary>
		public bool BecomeReplaced
		{
			get { return this.s_BecomeReplaced; }
			set { this.s_BecomeReplaced = value; }
		}

		/// <summary>
		/// Indicates if this index has since been deemed to have become a removed constraint index.
		/// </summary>
		public bool BecomeRemoved
		{
			get { return this.s_BecomeRemoved; }
			set { this.s_BecomeRemoved = value; }
		}

		/// <inheritdoc/>
		public override bool Include
		{
			get
			{
				// Test if this corresponds to a constraint index
				var targetIndex = (ObjectInSource ?? ObjectInTarget);
				// An index absent from its database's own index list is treated as one that
				// enforces a constraint, and its inclusion is read from the difference for its
				// parent instead of being computed here.
				if (IndexDifference.IsEnforcingIndexConstraint(targetIndex))
				{
					// Efficiency per PCQ-309: rather than redundantly testing all index properties, we simply fetch 
					//   the corresponding constraint difference status
					return Comparison.GetDifference(targetIndex.Parent).Include;
				}

				return base.Include;
			}
			set
			{
				// The setter applies the same enforcing-index test as the getter, so an index that
				// inherits inclusion from its constraint can never have it set directly;
				// attempting to do so throws rather than silently diverging from the constraint.
				if (IndexDifference.IsEnforcingIndexConstraint(ObjectInSource ?? ObjectInTarget))
				{
					throw new InvalidOperationException("The include property of an index enforcing a constraint cannot be set separately");
				}

				base.Include = value;
			}
		}

		/// <summary>
		/// Compare just the names of the two indexes
		/// </summary>
		public void CompareNames(ComparisonState state)
		{
			// With IgnoreIndexNameDifferences set, a renamed index is never flagged here; both
			// indexes must be present, as both names are read without null checks.
			if (!state.Options[Option.IgnoreObjectNames] && ObjectInSource.Name != ObjectInTarget.Name)
			{
				NameDifferent = true;
				ComparisonStatus = ComparisonStatus.Different;
			}
		}

		/// <summary>
		/// Compares the parallel degrees of the two indexes.
		/// </summary>
		/// <param name="s">The <see cref="ComparisonStatus"/> of the difference.</param>
		public void CompareParallel(ComparisonState state, ref ComparisonStatus s)
		{
			// The casts to int? make a null degree compare unequal to any number and equal only to
			// another null.
			var sourceDegree = (int?) ObjectInSource.ParallelDegree;
			var targetDegree = (int?) ObjectInTarget.ParallelDegree;
			ParallelDegreeDifferent = sourceDegree != targetDegree;

			var sourceInstances = (int?) ObjectInSource.ParallelInstances;
			var targetInstances = (int?) ObjectInTarget.ParallelInstances;
			ParallelInstancesDifferent = sourceInstances != targetInstances;

			if (ParallelDegreeDifferent || ParallelInstancesDifferent)
			{
				ComparisonStatus = ComparisonStatus.Different;
				s = ComparisonStatus.Different;
			}
		}
		
		public void CompareVisible(ComparisonState state)
		{
			// The null-conditional reads let this run when only one side exists; a missing side
			// yields null, which differs from any true or false value.
			var sourceVisible = ObjectInSource?.Visible;
			var targetVisible = ObjectInTarget?.Visible;
			VisibleDifferent = sourceVisible != targetVisible;

			if (VisibleDifferent)
			{
				ComparisonStatus = ComparisonStatus.Different;
			}
		}

		public void CompareUnusable()
		{
			var sourceUnusable = ObjectInSource?.Unusable;
			var targetUnusable = ObjectInTarget?.Unusable;
			UnusableDifferent = sourceUnusable != targetUnusable;

			if (UnusableDifferent)
			{
				ComparisonStatus = ComparisonStatus.Different;
			}
		}

		/// <summary>
		/// Sets the comparison status to <see cref="ComparisonStatus.Equal"/>
		/// </summary>
		public void SetEqualComparisonStatus(ComparisonState state)
		{
			// This resets the status unconditionally, discarding any Different set by earlier
			// name, visible or parallel comparisons.
			ComparisonStatus = ComparisonStatus.Equal;
		}

		/// <summary>
		/// Compares the columns of the two indexes.
		/// </summary>
		/// <param name="a">The source columns.</param>
		/// <param name="b">The target columns.</param>
		/// <returns>True if the columns differ; else false.</returns>
		private bool IsColumnsDifferent(IList<Tuple<ITableColumn, Order>> a, IList<Tuple<ITableColumn, Order>> b, ComparisonState state)
		{
			// Two missing lists are equal, and exactly one missing list is always a difference,
			// without inspecting the other list's contents.
			if (a == null && b == null)
			{
				return false;
			}
			if (a == null || b == null)
			{
				return true;
			}

			// Each pair is matched by IsColumnEqual, so both the column and its sort order must
			// agree.
			return !Utils.CollectionsEqual(a, b, (x, y) => this.IsColumnEqual(x, y, state));
		}

		/// <summary>
		/// Compares the equality of two columns of an index.
		/// </summary>
		/// <param name="a">The source column.</param>
		/// <param name="b">The target column.</param>
		/// <returns>True if the columns are equal; else false.</returns>
		private bool IsColumnEqual(Tuple<ITableColumn, Order> a, Tuple<ITableColumn, Order> b, ComparisonState state)
		{
			return IsTableColumnEqual(a.Item1, b.Item1, state) && a.Item2 == b.Item2;
		}

		/// <summary>
		/// Compares the columns of the two indexes.
		/// </summary>
		/// <param name="a">The source columns.</param>
		/// <param name="b">The target columns.</param>
		/// <returns>True if the columns differ; else false.</returns>
		private bool IsJoinedColumnsDifferent(IList<Tuple<ITableColumn, ITableColumn>> a, IList<Tuple<ITableColumn, ITableColumn>> b, ComparisonState state)
		{
			if (a == null && b == null)
			{
				return false;
			}
			if (a == null || b == null)
			{
				return true;
			}

			return !Utils.CollectionsEqual(a, b, (x, y) => this.IsJoinedColumnEqual(x, y, state));
		}

		/// <summary>
		/// Compares the equality of two columns of an index.
		/// </summary>
		/// <param name="a">The source column.</param>
		/// <param name="b">The target column.</param>
		/// <returns>True if the columns are equal; else false.</returns>
		private bool IsJoinedColumnEqual(Tuple<ITableColumn, ITableColumn> a, Tuple<ITableColumn, ITableColumn> b, ComparisonState state)
		{
			return IsTableColumnEqual(a.Item1, b.Item1, state) && IsTableColumnEqual(a.Item2, b.Item2, state);
		}

		/// <summary>
		/// Compares the two columns.
		/// </summary>
		/// <param name="a">The source column.</param>
		/// <param name="b">The target column.</param>
		/// <returns>True if the columns are equal; else false.</returns>
		private bool IsTableColumnEqual(ITableColumn a, ITableColumn b, ComparisonState state)
		{
			bool columnExpressionEqual;
			// Only the source column's Expression flag picks the comparison path; a mismatched
			// flag on the target is still caught by the Expression equality check below.
			if (a.Expression)
			{
				// Expressions get a pl/sql aware comparison
				columnExpressionEqual = !SqlComparator.PlsqlDifferent(a.Column, b.Column, this.Comparison.OwnerMapping, state);
			}
			else
			{
				var sourceColumn = a.Column;
				// Use the remapped column name when column mappings are available for the source table
				if (this.Comparison.TryGetColumnMapping(this.ObjectInSource.Parent, out var sourceTableColumnMappings) && sourceTableColumnMappings.Any()
					&& sourceTableColumnMappings.TryGetValue(a.Column, out var sourceMappedColumn))
				{
					sourceColumn = sourceMappedColumn;
				}

				columnExpressionEqual = sourceColumn == b.Column;
			}

			// Schemas are compared through Utils.SchemasDiffer with the comparison session, so
			// schema differences are judged by that helper rather than by plain name equality.
			return !Utils.SchemasDiffer(this.Comparison, a.Schema, b.Schema) && a.Name == b.Name && a.Expression == b.Expression && columnExpressionEqual;
		}

		/// <summary>
		/// Returns whether this index instance enforces a constraint
		/// </summary>
		private static bool IsEnforcingIndexConstraint(IIndex i)
		{
			if (i == null)
			{
				return false;
			}
			// Membership in Database.Indexes is the only test used: an index reachable through a
			// constraint but not listed there counts as enforcing. A null index is never
			// enforcing.
			return !i.Database.Indexes.Contains(i);
		}

		/// <summary>
		/// Determines if the parent of the two indices are different.
		/// </summary>
		/// <param name="a">The parent of the source index.</param>
		/// <param name="b">The parent of the target index.</param>
		/// <returns>True if the parents are different; otherwise false.</returns>
		private bool IsParentDifferent(ITableObject a, ITableObject b, ComparisonState state)
		{
			return Utils.SchemasDiffer(this.Comparison, a.Schema, b.Schema) || a.Name != b.Name;
		}

		/// <summary>
		/// Performs the comparison where the index is common to both sides
		/// </summary>
		private void BothComparison(ComparisonState state, ref ComparisonStatus s)
		{
			// Suppress differences resulting from global temporary tables; these are the same as
			//  regular heap tables with exception of data populating and segment creation on the 
			//  first insert only
			ITable tableInSource = null;
			ITable tableInTarget = null;
			if (this.ObjectInSource.Parent != null) tableInSource = this.ObjectInSource.Parent as ITable;
			if (this.ObjectInTarget.Parent != null) tableInTarget = this.ObjectInTarget.Parent as ITable;
			var compareStorage = false;
			if (tableInSource != null && tableInTarget != null)
			{
				// Storage differences are suppressed when either side's parent table is temporary;
				// despite its name, compareStorage being true means storage must not affect the
				// status. It stays false when either parent is not an ITable.
				compareStorage = tableInSource.Temporary || tableInTarget.Temporary;
			}

			// Storage is compared only when both sides use the same storage kind; mixing
			// partitioned and non-partitioned storage falls through to the type-mismatch branch
			// below.
			if (ObjectInSource.Storage is IPartitionedIndexStorage && ObjectInTarget.Storage is IPartitionedIndexStorage)
			{
				Storage = new PartitionedIndexStorageDifference(Comparison, (IPartitionedIndexStorage) ObjectInSource.Storage, (IPartitionedIndexStorage) ObjectInTarget.Storage);
				Storage.Compare(state);
				if (state.Options.HasAnyStorageOption() && !compareStorage)
				{
					Utils.SetParentComparisonStatus(Storage, ref s);
				}
			}
			else if (ObjectInSource.Storage == null && ObjectInTarget.Storage == null)
			{
				StorageTypeDifferent = false;
			}
			else if (!(ObjectInSource.Storage is IPartitionedIndexStorage) && !(ObjectInTarget.Storage is IPartitionedIndexStorage))
			{
				Storage = new IndexStorageDifference(Comparison, ObjectInSource.Storage, ObjectInTarget.Storage);
				Storage.Compare(state);
				if (state.Options.HasAnyStorageOption() && !compareStorage)
				{
					Utils.SetParentComparisonStatus(Storage, ref s);
				}
			}
			else
			{
				StorageTypeDifferent = true;
				if (state.Options.HasStorageOption(Option.IncludeStoragePartitioning) && !compareStorage)
				{
					s = ComparisonStatus.Different;
				}
			}
			// Parallel settings are skipped when only core table properties are compared, so
			// ParallelDegreeDifferent and ParallelInstancesDifferent then keep whatever value they
			// already had.
			if (!state.Options[Option.IgnoreParallel])
			{
				CompareParallel(state, ref s);
			}
			// UnusableDifferent was already set in CompareProperties; this recomputes the same
			// value and sets ComparisonStatus directly, but does not change the returned status s.
			CompareUnusable();
		}

		/// <summary>
		/// Performs the comparison where the index is only present in the source
		/// </summary>
		private void SourceComparison(ComparisonState state)
		{
			// A non-partitioned storage, including a null one, goes to IndexStorageDifference with
			// a null target side.
			var sourceStorage = ObjectInSource.Storage as IPartitionedIndexStorage;
			if (ObjectInSource.Storage is IPartitionedIndexStorage)
			{
				Storage = new PartitionedIndexStorageDifference(Comparison, sourceStorage, null);
			}
			else
			{
				Storage = new IndexStorageDifference(Comparison, ObjectInSource.Storage, null);
			}
		}

		/// <summary>
		/// Performs the comparison where the index is only present in the target
		/// </summary>
		private void TargetComparison(ComparisonState state)
		{
			// A non-partitioned storage, including a null one, goes to IndexStorageDifference with
			// a null source side.
			var targetStorage = ObjectInTarget.Storage as IPartitionedIndexStorage;
			if (ObjectInTarget.Storage is IPartitionedIndexStorage)
			{
				Storage = new PartitionedIndexStorageDifference(Comparison, null, targetStorage);
			}
			else
			{
				Storage = new IndexStorageDifference(Comparison, null, ObjectInTarget.Storage);
			}
		}

		/// <summary>
		/// Determines if the parents of each index are different.
		/// </summary>
		public bool ParentDifferent { get; private set; }
		
		/// <summary>
		/// Determines if the <see cref="IIndex.IndexType"/> differs between the Source and Target.  
		/// </summary>
		public bool IndexTypeDifferent { get; private set; }
		
		/// <summary>
		/// Determines if the <see cref="IIndex.Unique"/> differs between the Source and Target.
		/// </summary>
		public bool UniqueDifferent { get; private set; }
		
		/// <summary>
		/// Determines if the <see cref="IIndex.Visible"/> differs between the Source and Target.
		/// </summary>
		public bool VisibleDifferent { get; private set; }

		public bool UnusableDifferent { get; private set; }

		/// <summary>
		/// Determines if the <see cref="IIndex.JoinedColumns"/> differs between the Source and Target.
		/// 
		/// </summary>
		public bool JoinedColumnsDifferent { get; private set; }

		/// <summary>
		/// Determines if the <see cref="IIndex.Columns"/> differs between the Source and Target.
		/// </summary>
		public bool ColumnsDifferent { get; private set; }

		/// <summary>
		/// Gets or sets the index storage.
		/// </summary>
		public IndexStorageDifference Storage { get; private set; }
		/// <summary>
		/// Gets or sets a value indicating whether the index has different parallel degree.
		/// </summary>
		public bool ParallelDegreeDifferent { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the index has different parallel instances.
		/// </summary>
		public bool ParallelInstancesDifferent { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="IIndex.DomainIndexTypeSchema"/> is different in the Source and Target.
		/// </summary>
		public bool DomainIndexTypeSchemaDifferent { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="IIndex.DomainIndexTypeName"/> is different in the Source and Target.
		/// </summary>
		public bool DomainIndexTypeNameDifferent { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="IIndex.DomainIndexParameters"/> is different in the Source and Target.
		/// </summary>
		public bool DomainIndexParametersDifferent { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="IIndex.Indexing"/> is different in the Source and Target.
		/// </summary>
		public bool IndexingDifferent { get; private set; }

		/// <summary>
		/// Compares the two indexes and calculates the difference.
		/// </summary>
		/// <param name="state">Defines the state of the comparison.</param>
		/// <returns>A difference that describes the changes between the two indexes.</returns>
		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var s = ComparisonStatus.Equal;
			ParentDifferent = IsParentDifferent(ObjectInSource.Parent, ObjectInTarget.Parent, state);
			IndexTypeDifferent = ObjectInSource.IndexType != ObjectInTarget.IndexType;
			UniqueDifferent = ObjectInSource.Unique != ObjectInTarget.Unique;
			VisibleDifferent = ObjectInSource.Visible != ObjectInTarget.Visible;
			UnusableDifferent = ObjectInSource.Unusable != ObjectInTarget.Unusable;
			JoinedColumnsDifferent = IsJoinedColumnsDifferent(ObjectInSource.JoinedColumns, ObjectInTarget.JoinedColumns, state);
			ColumnsDifferent = IsColumnsDifferent(ObjectInSource.Columns, ObjectInTarget.Columns, state);
			DomainIndexTypeSchemaDifferent = ObjectInSource.DomainIndexTypeSchema != ObjectInTarget.DomainIndexTypeSchema;
			DomainIndexTypeNameDifferent = ObjectInSource.DomainIndexTypeName != ObjectInTarget.DomainIndexTypeName;
			// Domain index parameters are compared as exact strings, so whitespace or case changes
			// alone mark the index different.
			DomainIndexParametersDifferent = ObjectInSource.DomainIndexParameters != ObjectInTarget.DomainIndexParameters; // note that this is an exact string comparison, its a fallback case
			// Indexing only counts as different when partitioning or storage attributes are being
			// compared; otherwise it is always false.
			IndexingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
								&& ObjectInSource.Indexing != ObjectInTarget.Indexing;

			// s is always Equal at this point, so this check always passes.
			if (s == ComparisonStatus.Equal)
			{
				if (ParentDifferent || IndexTypeDifferent || UniqueDifferent || VisibleDifferent || UnusableDifferent ||
				    JoinedColumnsDifferent || ColumnsDifferent || DomainIndexTypeSchemaDifferent || DomainIndexTypeNameDifferent ||
				    DomainIndexParametersDifferent || IndexingDifferent)
				{
					s = ComparisonStatus.Different;
				}
			}

			// Storage, parallel and unusable comparison runs after the property flags and can only
			// raise s to Different, never lower it.
			BothComparison(state, ref s);
			return s;
		}

		/// <summary>
		/// Compares the properties of the source and of the target object.
		/// </summary>
		protected override void CompareSourceProperties(ComparisonState state)
		{
			// An index present only in the source marks every property different, and only storage
			// is recorded for later script generation.
			ParentDifferent = true;
			IndexTypeDifferent = true;
			UniqueDifferent = true;
			VisibleDifferent = true;
			UnusableDifferent = true;
			JoinedColumnsDifferent = true;
			ColumnsDifferent = true;
			DomainIndexTypeSchemaDifferent = true;
			DomainIndexTypeNameDifferent = true;
			DomainIndexParametersDifferent = true;
			IndexingDifferent = true;
			
			SourceComparison(state);
		}

		/// <summary>
		/// Compares the properties of the target and of the source object.
		/// </summary>
		protected override void CompareTargetProperties(ComparisonState state)
		{
			ParentDifferent = true;
			IndexTypeDifferent = true;
			UniqueDifferent = true;
			VisibleDifferent = true;
			UnusableDifferent = true;
			JoinedColumnsDifferent = true;
			ColumnsDifferent = true;
			DomainIndexTypeSchemaDifferent = true;
			DomainIndexTypeNameDifferent = true;
			DomainIndexParametersDifferent = true;
			IndexingDifferent = true;
			TargetComparison(state);
		}
	}
}
