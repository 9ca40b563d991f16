using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    /// <summary>
    /// A join between two dimension columns. Identity comes from the two table and column names,
    /// and the owners are ignored.
    /// </summary>
    public class ClusteringJoin : IClusteringJoin
    {
        public ClusteringJoin(ITable parent)
        {
            Parent = parent;
        }

        #region IClusteringJoin Members

        /// <summary>
        /// The table which hosts the dimension column which this instance belongs.
        /// </summary>
        public ITable Parent { get; }

        /// <summary>
        /// Schema name of the dimension1 for dimension join
        /// </summary>
        public string Owner1 { get; internal set; }

        /// <summary>
        /// Table name of the dimension1 for dimension join
        /// </summary>
        public string TableName1 { get; internal set; }

        /// <summary>
        /// Column name of the dimension1 for dimension join
        /// </summary>
        public string ColumnName1 { get; internal set; }

        /// <summary>
        /// schema name of the dimension2 for dimension join
        /// </summary>
        public string Owner2 { get; internal set; }

        /// <summary>
        /// Table name of the dimension2 for dimension join
        /// </summary>
        public string TableName2 { get; internal set; }

        /// <summary>
        /// Column name of the dimension2 for dimension join
        /// </summary>
        public string ColumnName2 { get; internal set; }

        #endregion

        /// <summary>
        /// This throws if any of the four names is null. The sum of the hashes may overflow, which
        /// wraps silently in an unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            return TableName1.GetHashCode() + ColumnName1.GetHashCode() +
                TableName2.GetHashCode() + ColumnName2.GetHashCode();
        }

        public bool Equals(IClusteringJoin other)
        {
        if (other == null)
        {
            return false;
        }

        // The names are compared one by one, so different splits of the same text do not count
        // as equal. For example, "AB"+"C" does not match "A"+"BC".
        return ReferenceEquals(this, other) || (Equals(TableName1, other.TableName1) && Equals(ColumnName1, other.ColumnName1) &&
                   Equals(TableName2, other.TableName2) && Equals(ColumnName2, other.ColumnName2));
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj.GetType() == typeof(ClusteringJoin) && Equals((IClusteringJoin)obj);
        }
    }
}
