/*
 * Records which table and column names differ between a clustering join in the source schema and
 * its counterpart in the target. When both sides exist, CompareProperties sets one flag per name
 * pair and reports Different if any flag is set. When only one side exists, the one-sided
 * overrides mark all four name flags as different.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IClusteringJoin))]
    [ComparisonExclusion("Owner1")]
    [ComparisonExclusion("Owner2")]
    public class ClusteringJoinsDifference : ObjectDifference<IClusteringJoin>
    {
        public ClusteringJoinsDifference(DatabaseComparison comparison, IClusteringJoin source, IClusteringJoin target) : base(comparison, source, target) { }

        public bool Owner1Different { get; private set; }
        public bool TableName1Different { get; private set; }
        public bool ColumnName1Different { get; private set; }
        public bool Owner2Different { get; private set; }
        public bool TableName2Different { get; private set; }
        public bool ColumnName2Different { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var comp = ComparisonStatus.Equal;

            // Each flag is a plain inequality test between the two sides. The owner properties are
            // excluded by the class attributes and are not compared here.
            TableName1Different = ObjectInSource.TableName1 != ObjectInTarget.TableName1;
            ColumnName1Different = ObjectInSource.ColumnName1 != ObjectInTarget.ColumnName1;
            TableName2Different = ObjectInSource.TableName2 != ObjectInTarget.TableName2;
            ColumnName2Different = ObjectInSource.ColumnName2 != ObjectInTarget.ColumnName2;

            if (comp == ComparisonStatus.Equal)
            {
                if (TableName1Different || ColumnName1Different || TableName2Different || ColumnName2Different)
                    comp = ComparisonStatus.Different;
            }

            return comp;
        }

        /// <summary>
        /// Only the source object exists, so every compared name counts as different. The
        /// target-only override below does the same from the other side.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            TableName1Different = true;
            ColumnName1Different = true;
            TableName2Different = true;
            ColumnName2Different = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            TableName1Different = true;
            ColumnName1Different = true;
            TableName2Different = true;
            ColumnName2Different = true;
        }
    }
}
