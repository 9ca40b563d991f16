/*
 * Decides whether an Oracle materialized view in the source differs from its counterpart in the
 * target, and records which of its properties differ as boolean flags and child difference lists.
 * CompareProperties handles a view that exists on both sides. It builds the storage and
 * index-constraint differences, sets direct equality flags and folds them into a status, then
 * passes that status to BothComparison for checks that depend on options or on other flags.
 * CompareSourceProperties and CompareTargetProperties handle a view found on only one side: they
 * mark their listed flags true and record that side's index constraints. The class attributes tell
 * the comparison framework which properties it compares itself and which it leaves to this code.
 */
using ZalriLio.Shared.Utils.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	/// <summary>
	/// The attributes set how each property is treated: TargetSchema is compared as a schema and
	/// Query as SQL, and most excluded properties are checked by hand in BothComparison instead.
	/// IndexConstraints is routed by name to IsIndexConstraintsDifferent and to the key and
	/// rated-match methods, so those strings must match the method names.
	/// </summary>
	[Difference(typeof(IMaterializedView))]
	[ComparisonMethod("TargetSchema", PropertyComparator.Schema)]
	[ComparisonMethod("Query", PropertyComparator.Sql)]
	[ComparisonExclusion("ParallelDegree")]
	[ComparisonExclusion("ParallelInstances")]
	[ComparisonExclusion("Columns")]
	[ComparisonExclusion("Comment")]
	[ComparisonExclusion("StartWith")]
	[ComparisonExclusion("Next")]
	[ComparisonExclusion("ForeignKeyConstraints")]
	[ComparisonExclusion("CheckConstraints")]
	[ComparisonMethod("IndexConstraints", PropertyComparator.Custom, "IsIndexConstraintsDifferent")]
	[ComparisonKey("IndexConstraints", "GetIndexConstraintKey", "GetIndexConstraintRatedMatch")]
	[ComparisonExclusion("IsSegmentDeferred")]
	[ComparisonExclusion("Compression")]
	[ComparisonExclusion("CompressFor")]
	[ComparisonExclusion("Iot")]
	[ComparisonExclusion("TableOrganization")]
	public sealed class MaterializedViewDifference : TableObjectDifference<IMaterializedView>
	{
		#region Constructors

		public MaterializedViewDifference(DatabaseComparison comparison, IMaterializedView source, IMaterializedView target) : base(comparison, source, target)
		{
		}

		#endregion

		#region Ignoring deferred materialized view

		/// <summary>
		/// Set to true by BothComparison when the visible column names differ in count or as sets.
		/// Column order is not considered.
		/// </summary>
		public bool ColumnAliasesDifferent { get; private set; }




		/// <summary>
		/// Only deferred in source
		/// </summary>
		private bool SkipDeferredSegmentDiffrenceCheck
		{
			// True only when the source segment is deferred and the target's is not. Source true
			// with target false gives true, so BothComparison does not flag that case; source
			// false with target true gives false, so that case can be reported.
			get { return ObjectInSource.IsSegmentDeferred && !(ObjectInTarget.IsSegmentDeferred); }
		}

		#endregion








		#region Comparison Methods

		/// <summary>
		/// Custom comparator named in the attributes. It compares ObjectInSource.IndexConstraints
		/// with ObjectInTarget.IndexConstraints, but only when both views' master tables can be
		/// found.
		/// </summary>
		private ComparisonStatus IsIndexConstraintsDifferent(IKeyedCollection<IIndexConstraint> indexConstraints, IKeyedCollection<IIndexConstraint> keyedCollection, ComparisonState state)
		{
			// Returns false only when MasterOwner and MasterName are both null. Otherwise it looks
			// up the owner and name pair in the database's tables, so a null owner with a non-null
			// name still reaches the lookup.
			Func<ISchemaCompareDatabase, IMaterializedView, bool> ownerSchemaExistsInDatabase = (db, v) =>
			{
				if ((v.MasterOwner ?? v.MasterName) == null)
				{
					return false;
				}
				return db.Tables.Contains(v.MasterOwner, v.MasterName);
			};

			// If the master table is missing on either side, no constraint differences are built
			// and the result is Equal, so IndexConstraints stays as CompareProperties left it.
			if (!ownerSchemaExistsInDatabase(Comparison.Source, ObjectInSource) || !ownerSchemaExistsInDatabase(Comparison.Target, ObjectInTarget))
				return ComparisonStatus.Equal;

			// Passes IndexConstraints as the list to fill, a factory for
			// IndexConstraintDifference, and the same key and rated-match functions named in the
			// ComparisonKey attribute; the combined status is returned.
			return Utils.CompareCollections(ObjectInSource.IndexConstraints, ObjectInTarget.IndexConstraints, IndexConstraints, (o1, o2) => new IndexConstraintDifference(Comparison, o1, o2), GetIndexConstraintKey, GetIndexConstraintRatedMatch, state);
		}

		/// <summary>
		/// Called by CompareProperties after the direct flags are set, because it reads
		/// RefreshModeDifferent. It only ever raises s to Different and never lowers it, and some
		/// checks set a flag even when an option leaves s unchanged.
		/// </summary>
		private void BothComparison(ComparisonState state, ref ComparisonStatus s)
		{
			// A differing comment is always recorded in CommentDifferent, but it changes the
			// status only when IgnoreObjectComments is off.
			if (ObjectInSource.Comment != ObjectInTarget.Comment)
			{
				CommentDifferent = true;
				if (!state.Options[Option.IgnoreObjectComments])
					s = ComparisonStatus.Different;
			}

			// Segment deferral counts only when IncludeDeferredSegments is on and
			// SkipDeferredSegmentDiffrenceCheck does not apply. So the only case flagged is a
			// source that is not deferred against a target that is; every other path resets the
			// flag to false.
			if ((state.Options[Option.IncludeDeferredSegments])
				&& !SkipDeferredSegmentDiffrenceCheck
				&& (ObjectInSource.IsSegmentDeferred != ObjectInTarget.IsSegmentDeferred))
			{
				IsSegmentDeferredDifferent = true;
				s = ComparisonStatus.Different;
			}
			else
			{
				IsSegmentDeferredDifferent = false;
			}

			// Compression and CompressFor are compared only when IncludeStorageCompression is on;
			// when it is off, their flags are not touched.
			if ((state.Options[Option.IncludeStorageCompression]) && (ObjectInSource.Compression != ObjectInTarget.Compression))
			{
				CompressionDifferent = true;
				s = ComparisonStatus.Different;
			}

			if ((state.Options[Option.IncludeStorageCompression]) && (ObjectInSource.CompressFor != ObjectInTarget.CompressFor))
			{
				CompressForDifferent = true;
				s = ComparisonStatus.Different;
			}

			// Scheduling values matter only when the source view refreshes at all or the refresh
			// mode itself differs. For example, Never in both views skips Next and StartWith,
			// while Never in the source and another mode in the target compares them, because
			// RefreshModeDifferent is true.
			if (ObjectInSource.RefreshMode != MaterializedViewRefreshMode.Never || RefreshModeDifferent)
			{
				if (ObjectInSource.Next != ObjectInTarget.Next)
				{
					NextDifferent = true;
					s = ComparisonStatus.Different;
				}

				// StartWith can be ignored by an option, whereas Next has no such option.
				if (!state.Options[Option.IgnoreMviewStartWithValue] && ObjectInSource.StartWith != ObjectInTarget.StartWith)
				{
					StartWithDifferent = true;
					s = ComparisonStatus.Different;
				}
			}
			// Only visible column names are used; hidden columns take no part in the alias check.
			var sourceData = ObjectInSource.Columns.Where(c => !c.Hidden).Select(c => c.Name).ToList();
			var targetData = ObjectInTarget.Columns.Where(c => !c.Hidden).Select(c => c.Name).ToList();

			// The count check catches extra columns. When counts match, Except compares distinct
			// names: source [A, B] against target [A, C] yields [B] and flags a difference, while
			// [A, B] against [B, A] does not.
			if (sourceData.Count() != targetData.Count())
			{
				ColumnAliasesDifferent = true;
				s = ComparisonStatus.Different;
			}
			else if (sourceData.Except(targetData).ToArray().Any())
			{
				ColumnAliasesDifferent = true;
				s = ComparisonStatus.Different;
			}


			// Fills Columns with per-column differences over non-hidden columns. Its result is not
			// assigned to s, so column differences affect s only through the comment and in-memory
			// checks below.
			Utils.CompareCollections(ObjectInSource.Columns, ObjectInTarget.Columns, Columns, (o1, o2) => new ColumnDifference(Comparison, o1, o2), c => !c.Hidden, state);

			if (Columns.Any(c => c.CommentDifferent) && !state.Options[Option.IgnoreObjectComments])
			{
				s = ComparisonStatus.Different;
			}

			// Parallel settings are compared only when IgnoreParallel is off; otherwise their
			// flags are not touched.
			if (!state.Options[Option.IgnoreParallel])
			{
				ParallelDegreeDifferent = ObjectInSource.ParallelDegree != ObjectInTarget.ParallelDegree;
				ParallelInstancesDifferent = ObjectInSource.ParallelInstances != ObjectInTarget.ParallelInstances;

				if (ParallelDegreeDifferent || ParallelInstancesDifferent)
				{
					s = ComparisonStatus.Different;
				}
			}

			// Any column whose in-memory settings differ makes the view differ, with no option to
			// ignore it.
			if (Columns.Any(x => x.InMemoryDefaultDifferent || x.InMemoryDifferent || x.InMemoryMemCompressDifferent))
			{
				s = ComparisonStatus.Different;
			}

			// Organization checks are skipped when either view uses deferred build mode. Here only
			// the status changes.
			if (ObjectInSource.BuildMode != MaterializedViewBuildMode.Deferred &&
				ObjectInTarget.BuildMode != MaterializedViewBuildMode.Deferred)
			{
				if (ObjectInSource.Iot != ObjectInTarget.Iot)
				{
					s = ComparisonStatus.Different;
				}

				if (ObjectInSource.TableOrganization != ObjectInTarget.TableOrganization)
				{
					s = ComparisonStatus.Different;
				}
			}
		}

		#endregion

		#region CompareProperties and related methods

		/// <summary>
		/// CompareProperties sets each of these flags by direct equality of the two views; the
		/// one-sided methods set the flags they list to true.
		/// </summary>
		public bool QueryDifferent { get; private set; }
		public bool BuildModeDifferent { get; private set; }
		public bool UpdatableDifferent { get; private set; }
		public bool RewriteEnabledDifferent { get; private set; }
		public bool TrustedConstraintsDifferent { get; private set; }
		public bool DefaultIndexDifferent { get; private set; }
		public bool RefreshModeDifferent { get; private set; }
		public bool RefreshMethodDifferent { get; private set; }
		public bool RefreshKeyDifferent { get; private set; }
		public bool NextDifferent { get; private set; }
		public bool StartWithDifferent { get; private set; }
		public bool WithReducedPrecisionsDifferent { get; private set; }
		public bool EvaluationEditionDifferent { get; private set; }
		public bool UnusableBeforeDifferent { get; private set; }
		public bool UnusableBeginningWithDifferent { get; private set; }
		public bool IsSegmentDeferredDifferent { get; private set; }
		public bool CompressionDifferent { get; private set; }
		public bool CompressForDifferent { get; private set; }
		public bool IotDifferent { get; private set; }
		public bool TableTypeDifferent { get; private set; }
		public bool ObjectTableTypeSchemaDifferent { get; private set; }
		public bool ObjectTableTypeNameDifferent { get; private set; }
		public bool TableOrganizationDifferent { get; private set; }
		/// <summary>
		/// Child difference for the storage clause, built by each compare method with null standing
		/// for the missing side.
		/// </summary>
		public DatabaseObjectStorageDifference Storage { get; private set; }
		public bool CacheDifferent { get; private set; }
		public bool RowDependenciesDifferent { get; private set; }
		public bool ParallelDegreeDifferent { get; private set; }
		public bool ParallelInstancesDifferent { get; private set; }
		/// <summary>
		/// Filled only by BothComparison; stays empty when the view exists on one side only.
		/// </summary>
		public List<ColumnDifference> Columns { get; private set; }
		public bool CommentDifferent { get; private set; }
		/// <summary>
		/// Stays empty when IsIndexConstraintsDifferent finds a master table missing on either
		/// side.
		/// </summary>
		public List<IndexConstraintDifference> IndexConstraints { get; private set; }
		public List<ForeignKeyConstraintDifference> ForeignKeyConstraints { get; private set; }
		public List<CheckConstraintDifference> CheckConstraints { get; private set; }
		public bool InMemoryDifferent { get; private set; }
		public bool InMemoryMemCompressDifferent { get; private set; }
		public bool InMemoryPriorityDifferent { get; private set; }
		public bool InMemoryDistributeDifferent { get; private set; }
		public bool InMemoryDuplicateDifferent { get; private set; }


		#region Comparison Methods

		/// <summary>
		/// Compares a view present on both sides. All lists are recreated on each call, so earlier
		/// results are discarded; storage and index constraints feed the status before the flags
		/// do.
		/// </summary>
		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{

			var status = ComparisonStatus.Equal;

			Storage = new DatabaseObjectStorageDifference(Comparison, ObjectInSource.Storage, ObjectInTarget.Storage);

			Columns = new List<ColumnDifference>();
			IndexConstraints = new List<IndexConstraintDifference>();
			ForeignKeyConstraints = new List<ForeignKeyConstraintDifference>();
			CheckConstraints = new List<CheckConstraintDifference>();

			// The query goes through SqlComparator.PlsqlDifferent together with the owner mapping
			// and state, unlike the direct equality checks around it.
			QueryDifferent = SqlComparator.PlsqlDifferent(ObjectInSource.Query, ObjectInTarget.Query, Comparison.OwnerMapping, state);
			BuildModeDifferent = (ObjectInSource.BuildMode != ObjectInTarget.BuildMode);
			UpdatableDifferent = (ObjectInSource.Updatable != ObjectInTarget.Updatable);
			RewriteEnabledDifferent = (ObjectInSource.RewriteEnabled != ObjectInTarget.RewriteEnabled);
			TrustedConstraintsDifferent = (ObjectInSource.TrustedConstraints != ObjectInTarget.TrustedConstraints);
			DefaultIndexDifferent = (ObjectInSource.DefaultIndex != ObjectInTarget.DefaultIndex);
			RefreshModeDifferent = (ObjectInSource.RefreshMode != ObjectInTarget.RefreshMode);
			RefreshMethodDifferent = (ObjectInSource.RefreshMethod != ObjectInTarget.RefreshMethod);
			RefreshKeyDifferent = (ObjectInSource.RefreshKey != ObjectInTarget.RefreshKey);
			WithReducedPrecisionsDifferent = (ObjectInSource.WithReducedPrecisions != ObjectInTarget.WithReducedPrecisions);
			EvaluationEditionDifferent = ObjectInSource.EvaluationEdition != ObjectInTarget.EvaluationEdition;
			UnusableBeforeDifferent = ObjectInSource.UnusableBefore != ObjectInTarget.UnusableBefore;
			UnusableBeginningWithDifferent = ObjectInSource.UnusableBeginningWith != ObjectInTarget.UnusableBeginningWith;
			TableTypeDifferent = (ObjectInSource.TableType != ObjectInTarget.TableType);
			ObjectTableTypeSchemaDifferent = ObjectInSource.ObjectTableTypeSchema != ObjectInTarget.ObjectTableTypeSchema;
			ObjectTableTypeNameDifferent = ObjectInSource.ObjectTableTypeName != ObjectInTarget.ObjectTableTypeName;
			Storage.Compare(state);
			// Storage must be compared before its status is folded into status.
			Utils.SetParentComparisonStatus(Storage, ref status);
			CacheDifferent = (ObjectInSource.Cache != ObjectInTarget.Cache);
			RowDependenciesDifferent = (ObjectInSource.RowDependencies != ObjectInTarget.RowDependencies);
			Utils.SetParentComparisonStatus(IsIndexConstraintsDifferent(ObjectInSource.IndexConstraints, ObjectInTarget.IndexConstraints, state), ref status);
			InMemoryDifferent = ObjectInSource.InMemory != ObjectInTarget.InMemory;
			InMemoryMemCompressDifferent = ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;
			InMemoryPriorityDifferent = ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority;
			InMemoryDistributeDifferent = ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute;
			InMemoryDuplicateDifferent = ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate;

			// The flags are consulted only while status is still Equal, so a status already set by
			// storage or index constraints is kept as it is.
			if (status == ComparisonStatus.Equal)
			{
				if (QueryDifferent || BuildModeDifferent || UpdatableDifferent || RewriteEnabledDifferent ||
					TrustedConstraintsDifferent || DefaultIndexDifferent || RefreshModeDifferent || RefreshMethodDifferent ||
					RefreshKeyDifferent || WithReducedPrecisionsDifferent || EvaluationEditionDifferent || UnusableBeforeDifferent ||
					UnusableBeginningWithDifferent || TableTypeDifferent || ObjectTableTypeSchemaDifferent ||
					ObjectTableTypeNameDifferent || CacheDifferent || RowDependenciesDifferent ||
					InMemoryDifferent || InMemoryMemCompressDifferent || InMemoryPriorityDifferent ||
					InMemoryDistributeDifferent || InMemoryDuplicateDifferent)
				{
					status = ComparisonStatus.Different;
				}
			}

			// Must run last, because it reads RefreshModeDifferent set above and can only raise
			// status.
			BothComparison(state, ref status);

			return status;
		}

		/// <summary>
		/// Handles a view that exists only in the source. Every flag listed here is set to true,
		/// and Storage gets null for the target. Each source index constraint is recorded with a
		/// null target, while Columns and the other lists are new and empty.
		/// </summary>
		protected override void CompareSourceProperties(ComparisonState state)
		{
			QueryDifferent = true;
			BuildModeDifferent = true;
			UpdatableDifferent = true;
			RewriteEnabledDifferent = true;
			TrustedConstraintsDifferent = true;
			DefaultIndexDifferent = true;
			RefreshModeDifferent = true;
			RefreshMethodDifferent = true;
			RefreshKeyDifferent = true;
			WithReducedPrecisionsDifferent = true;
			EvaluationEditionDifferent = true;
			UnusableBeforeDifferent = true;
			UnusableBeginningWithDifferent = true;
			TableTypeDifferent = true;
			ObjectTableTypeSchemaDifferent = true;
			ObjectTableTypeNameDifferent = true;
			Storage = new DatabaseObjectStorageDifference(Comparison, ObjectInSource.Storage, null);
			CacheDifferent = true;
			RowDependenciesDifferent = true;
			Columns = new List<ColumnDifference>();
			IndexConstraints = new List<IndexConstraintDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInSource.IndexConstraints, IndexConstraints, obj => new IndexConstraintDifference(Comparison, obj, null), state);
			ForeignKeyConstraints = new List<ForeignKeyConstraintDifference>();
			CheckConstraints = new List<CheckConstraintDifference>();
			InMemoryDifferent = true;
			InMemoryMemCompressDifferent = true;
			InMemoryPriorityDifferent = true;
			InMemoryDistributeDifferent = true;
			InMemoryDuplicateDifferent = true;
		}

		/// <summary>
		/// Mirror of CompareSourceProperties for a view found only in the target, with null in the
		/// source position of Storage and of each IndexConstraintDifference.
		/// </summary>
		protected override void CompareTargetProperties(ComparisonState state)
		{
			QueryDifferent = true;
			BuildModeDifferent = true;
			UpdatableDifferent = true;
			RewriteEnabledDifferent = true;
			TrustedConstraintsDifferent = true;
			DefaultIndexDifferent = true;
			RefreshModeDifferent = true;
			RefreshMethodDifferent = true;
			RefreshKeyDifferent = true;
			WithReducedPrecisionsDifferent = true;
			EvaluationEditionDifferent = true;
			UnusableBeforeDifferent = true;
			UnusableBeginningWithDifferent = true;
			TableTypeDifferent = true;
			ObjectTableTypeSchemaDifferent = true;
			ObjectTableTypeNameDifferent = true;
			Storage = new DatabaseObjectStorageDifference(Comparison, null, ObjectInTarget.Storage);
			CacheDifferent = true;
			RowDependenciesDifferent = true;
			Columns = new List<ColumnDifference>();
			IndexConstraints = new List<IndexConstraintDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInTarget.IndexConstraints, IndexConstraints, obj => new IndexConstraintDifference(Comparison, null, obj), state);
			ForeignKeyConstraints = new List<ForeignKeyConstraintDifference>();
			CheckConstraints = new List<CheckConstraintDifference>();
			InMemoryDifferent = true;
			InMemoryMemCompressDifferent = true;
			InMemoryPriorityDifferent = true;
			InMemoryDistributeDifferent = true;
			InMemoryDuplicateDifferent = true;
		}

		#endregion

		#endregion
	}
}
