/*
 * Compares one clustering definition from a source schema with one from a target schema and
 * records which of its parts differ. When both sides exist, CompareProperties resets the column
 * and join result lists, checks the scalar settings, and pairs up columns and joins so that each
 * pair gets its own child difference, which is compared and then stored. The collection results
 * feed the status through Utils.SetParentComparisonStatus, and a scalar mismatch turns a
 * still-Equal status into Different. CompareSourceProperties and CompareTargetProperties handle a
 * clustering present on only one side by setting every flag and giving each child a null partner.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	/// <summary>
	/// The third argument of each ComparisonMethod attribute names one of the private methods below
	/// as a string, so renaming either method means updating the string here too.
	/// </summary>
	[Difference(typeof(IClustering))]
	[ComparisonMethod("ClusteringColumns", PropertyComparator.Custom, "IsColumnsDifferent")]
	[ComparisonMethod("ClusteringJoins", PropertyComparator.Custom, "IsJoinsDifferent")]
	public class ClusteringDifference : ObjectDifference<IClustering>
	{
		/// <summary>
		/// Constructor <see cref="ClusteringDifference"/> class
		/// </summary>
		/// <param name="comparison">The source-target comparison</param>
		/// <param name="source">Source object</param>
		/// <param name="target">Target object</param>
		public ClusteringDifference(DatabaseComparison comparison, IClustering source, IClustering target) : base(comparison, source, target) { }

		#region IsXDifferent methods

        /// <summary>
        /// Builds a full outer pairing of the two column collections and compares each pair,
        /// returning true when any pair is not Equal. It appends to ClusteringColumns, so that list
        /// must exist before the call.
        /// </summary>
        private bool IsColumnsDifferent(ICollection<IClusteringColumn> collectionA, ICollection<IClusteringColumn> collectionB, ComparisonState state)
        {
            var sourceClusteringColumnFirst = collectionA.FirstOrDefault();
            var targetClusteringColumnFirst = collectionB.FirstOrDefault();

            // An empty collection gives null from FirstOrDefault, so it never counts as
            // single-column.
            var sourceHasSingleColumn = sourceClusteringColumnFirst != null && collectionA.Count == 1;
            var targetHasSingleColumn = targetClusteringColumnFirst != null && collectionB.Count == 1;
            
            // Hack for comparing clustering for command-line generated clusters, where clustering repeats for each column used.
            if (sourceHasSingleColumn && targetHasSingleColumn && sourceClusteringColumnFirst.Position == 1 && targetClusteringColumnFirst.Position == 1 && sourceClusteringColumnFirst.GroupId != targetClusteringColumnFirst.GroupId)
            {
                return false;
            }
            
            // The left join yields each source column with its match or null, and the right join
            // yields each target column with its match or null. Union drops the pairs found by
            // both joins because anonymous types compare by field values. For example, source
            // {A,B} and target {B,C} give (A,null), (B,B) and (null,C). Matching uses the default
            // equality of the column type.
            var columnPairs =
                (from sourceColumn in collectionA
                 join targetColumn in collectionB on sourceColumn equals targetColumn into matchedTargets
                 from matchedTarget in matchedTargets.DefaultIfEmpty()
                 select new { source = sourceColumn, target = matchedTarget })
                .Union(
                 from targetColumn in collectionB
                 join sourceColumn in collectionA on targetColumn equals sourceColumn into matchedSources
                 from matchedSource in matchedSources.DefaultIfEmpty()
                 select new { source = matchedSource, target = targetColumn });

			bool isDifferent = false; //Considering that the objects are equal by default
			foreach (var pair in columnPairs)
			{
				// Every pair, including one with a null side, gets its own difference object,
				// which is compared with the shared state before it is stored.
				var difference = new ClusteringColumnDifference(((IDifference)this).Comparison, pair.source, pair.target);
				difference.Compare(state);
				ClusteringColumns.Add(difference);
				// The loop goes on after the first mismatch so that every pair is still recorded
				// in ClusteringColumns.
				if (difference.ComparisonStatus != ComparisonStatus.Equal)
				{
					isDifferent = true;
				}
			}
			return isDifferent;
		}

        /// <summary>
        /// Uses the same outer pairing as IsColumnsDifferent, applied to joins, with no single-item
        /// shortcut. Results are appended to ClusteringJoins, which must already exist.
        /// </summary>
        private bool IsJoinsDifferent(ICollection<IClusteringJoin> collectionA, ICollection<IClusteringJoin> collectionB, ComparisonState state)
        {
            var clusteringJoinPairs =
                (from sourceClusteringJoin in collectionA
                 join targetClusteringJoin in collectionB on sourceClusteringJoin equals targetClusteringJoin into matchedTargets
                 from matchedTarget in matchedTargets.DefaultIfEmpty()
                 select new { source = sourceClusteringJoin, target = matchedTarget })
                .Union(
                 from targetClusteringJoin in collectionB
                 join sourceClusteringJoin in collectionA on targetClusteringJoin equals sourceClusteringJoin into matchedSources
                 from matchedSource in matchedSources.DefaultIfEmpty()
                 select new { source = matchedSource, target = targetClusteringJoin });

            bool isDifferent = false; //Considering that the objects are equal by default
            foreach (var pair in clusteringJoinPairs)
            {
                var difference = new ClusteringJoinsDifference(((IDifference)this).Comparison, pair.source, pair.target);
                difference.Compare(state);
                ClusteringJoins.Add(difference);
                if (difference.ComparisonStatus != ComparisonStatus.Equal)
                {
                    isDifferent = true;
                }
            }
            return isDifferent;
        }

        #endregion //IsXDifferent methods

        #region Properties

        /// <summary>
        /// Indicates whether ClusteringType is differente between compared objects
        /// </summary>
        public bool ClusteringTypeDifferent { get; private set; }

        /// <summary>
		/// Contains the difference of ClusteringColumns in compared objects
		/// </summary>
        public List<ClusteringColumnDifference> ClusteringColumns { get; private set; }

        /// <summary>
        /// Indicates whether OnLoad is differente between compared objects
        /// </summary>
        public bool OnLoadDifferent { get; private set; }

        /// <summary>
        /// Indicates whether OnDataMovement is differente between compared objects
        /// </summary>
        public bool OnDataMovementDifferent { get; private set; }

        /// <summary>
		/// Contains the difference of ClusteringJoins in compared objects
		/// </summary>
        public List<ClusteringJoinsDifference> ClusteringJoins { get; private set; }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Compares the current <see cref="Difference"/>.
        /// </summary>
        /// <param name="state">The comparison state to update while comparing.</param>
        /// <returns>The ComparisonStatus state of <see cref="Difference"/> object.</returns>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // Default status is equal
            ComparisonStatus status = ComparisonStatus.Equal;

            // Both lists are recreated before the collection checks run, because those methods add
            // to them and a repeated comparison must start empty.
            ClusteringColumns = new List<ClusteringColumnDifference>();

            ClusteringJoins = new List<ClusteringJoinsDifference>();

            // Compared with != on the values as exposed by the interface.
            ClusteringTypeDifferent = ObjectInSource.ClusteringType != ObjectInTarget.ClusteringType;

            Utils.SetParentComparisonStatus(IsColumnsDifferent(ObjectInSource.ClusteringColumns, ObjectInTarget.ClusteringColumns, state), ref status);
            OnLoadDifferent = ObjectInSource.OnLoad != ObjectInTarget.OnLoad;

            OnDataMovementDifferent = ObjectInSource.OnDataMovement != ObjectInTarget.OnDataMovement;

            Utils.SetParentComparisonStatus(IsJoinsDifferent(ObjectInSource.ClusteringJoins, ObjectInTarget.ClusteringJoins, state), ref status);

            // Scalar mismatches raise the status only when the collection checks left it Equal, so
            // any status they set is kept.
            if (status == ComparisonStatus.Equal 
				&& (ClusteringTypeDifferent || OnLoadDifferent || OnDataMovementDifferent))
				status = ComparisonStatus.Different;
			return status;
		}

        /// <summary>
        /// Runs when the clustering exists only in the source. Every scalar flag is set to true,
        /// and each column and join is wrapped with a null target; Utils.CompareOnlyInOneCollection
        /// fills the lists.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            ClusteringTypeDifferent = true;
            ClusteringColumns = new List<ClusteringColumnDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.ClusteringColumns, ClusteringColumns, obj => { return new ClusteringColumnDifference(((IDifference)this).Comparison, obj, null); }, state);

            OnLoadDifferent = true;

            OnDataMovementDifferent = true;

            // The join list is rebuilt here just as the column list is above, so neither keeps
            // entries from an earlier run.
            ClusteringJoins = new List<ClusteringJoinsDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.ClusteringJoins, ClusteringJoins, obj => { return new ClusteringJoinsDifference(((IDifference)this).Comparison, obj, null); }, state);

        }

        /// <summary>
        /// Mirrors CompareSourceProperties for a clustering that exists only in the target,
        /// building each child difference with a null source instead.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            ClusteringTypeDifferent = true;
            ClusteringColumns = new List<ClusteringColumnDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.ClusteringColumns, ClusteringColumns, obj => { return new ClusteringColumnDifference(((IDifference)this).Comparison, null, obj); }, state);

            OnLoadDifferent = true;

            OnDataMovementDifferent = true;

            ClusteringJoins = new List<ClusteringJoinsDifference>();
            // Target joins are wrapped with a null source, matching the column handling above.
            Utils.CompareOnlyInOneCollection(ObjectInTarget.ClusteringJoins, ClusteringJoins, obj => { return new ClusteringJoinsDifference(((IDifference)this).Comparison, null, obj); }, state);

        }
        #endregion Methods

    }
}
