/*
 * Compares one clustering column between a source and a target schema, recording whether its table
 * name, column name, position and group id differ and reporting Different if any does. The
 * source-only and target-only hooks mark all four as different without comparing values.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IClusteringColumn))]
    [ComparisonExclusion("SchemaName")]
    public class ClusteringColumnDifference : ObjectDifference<IClusteringColumn>
    {
        public ClusteringColumnDifference(DatabaseComparison comparison, IClusteringColumn source, IClusteringColumn target)
            : base(comparison, source, target)
        {
        }

        public bool SchemaNameDifferent { get; private set; }
        public bool TableNameDifferent { get; private set; }
        public bool ColumnNameDifferent { get; private set; }
        public bool PositionDifferent { get; private set; }
        public bool GroupIdDifferent { get; private set; }

        /// <summary>
        /// Table and column names are compared with the != operator, position and group id with ==,
        /// each giving one flag. For example, the same column at position 2 in the source and 3 in
        /// the target sets only PositionDifferent and makes the result Different.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var result = ComparisonStatus.Equal;
            TableNameDifferent = ObjectInSource.TableName != ObjectInTarget.TableName;
            ColumnNameDifferent = ObjectInSource.ColumnName != ObjectInTarget.ColumnName;
            PositionDifferent = !(ObjectInSource.Position == ObjectInTarget.Position);
            GroupIdDifferent = !(ObjectInSource.GroupId == ObjectInTarget.GroupId);
            if (result == ComparisonStatus.Equal)
            {
                if (TableNameDifferent)
                {
                    result = ComparisonStatus.Different;
                }

                if (ColumnNameDifferent)
                {
                    result = ComparisonStatus.Different;
                }

                if (PositionDifferent)
                {
                    result = ComparisonStatus.Different;
                }

                if (GroupIdDifferent)
                {
                    result = ComparisonStatus.Different;
                }
            }

            return result;
        }
        /// <summary>
        /// Sets the four flags to true without reading either object; SchemaNameDifferent is left
        /// as it is.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            TableNameDifferent = true;
            ColumnNameDifferent = true;
            PositionDifferent = true;
            GroupIdDifferent = true;
        }

        /// <summary>
        /// Mirrors CompareSourceProperties for the target side.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            TableNameDifferent = true;
            ColumnNameDifferent = true;
            PositionDifferent = true;
            GroupIdDifferent = true;
        }
    }
}
