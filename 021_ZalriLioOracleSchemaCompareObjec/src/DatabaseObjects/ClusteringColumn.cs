using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    /// <summary>
    /// One column of a clustering dimension. Equality and hashing use Position alone, so two
    /// columns at the same position compare equal even when their names differ.
    /// </summary>
    public class ClusteringColumn : IClusteringColumn
    {
        public ClusteringColumn(ITable parent)
        {
            Parent = parent;
        }

        #region IClusteringColumn Members

        /// <summary>
        /// The table which hosts the clustering column to which this instance belongs.
        /// </summary>
        public ITable Parent { get; }

        /// <summary>
        /// Schema name of the column in the dimension column
        /// </summary>
        public string SchemaName { get; internal set; }

        /// <summary>
        /// Table name of the column in the dimension column
        /// </summary>
        public string TableName { get; internal set; }

        /// <summary>
        /// Column name of the column in the specified table of the dimension clause
        /// </summary>
        public string ColumnName { get; internal set; }

        /// <summary>
        /// Sequential Position of the column in the dimension
        /// </summary>
        public int Position { get; internal set; }

        /// <summary>
        /// Defines the group this particular column is part of.
        /// -1 means "break here" and it isn't assigned to any group.
        /// </summary>
        public int GroupId { get; set; }
        #endregion

        /// <summary>
        /// This is kept consistent with Equals, which also compares only Position.
        /// </summary>
        public override int GetHashCode()
        {
            return Position.GetHashCode();
        }

        public bool Equals(IClusteringColumn other)
        {
            if (other == null)
            {
                return false;
            }

            // Positions are compared as boxed ints through object.Equals, which compares their
            // values.
            return ReferenceEquals(this, other) || Equals(Position, other.Position);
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

            // The exact-type check means a subclass instance never equals a ClusteringColumn, even
            // with the same Position.
            return obj.GetType() == typeof(ClusteringColumn) && Equals((IClusteringColumn)obj);
        }
    }
}
