/*
 * Read-only clustering description for a table object, with a clustering type, column and join
 * collections, and on-load and on-data-movement flags.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public interface IClustering
    {
        /// <summary>
        /// Only the owning table is tagged ComparisonType.None, the two collections are tagged
        /// Class, and the rest are tagged Parent.
        /// </summary>
        [Comparison(ComparisonType.None)] ITableObject Parent { get; }
        [Comparison(ComparisonType.Parent)] ClusteringType ClusteringType { get; }
        [Comparison(ComparisonType.Class)] ICollection<IClusteringColumn> ClusteringColumns { get; }
        [Comparison(ComparisonType.Parent)] bool OnLoad { get; }
        [Comparison(ComparisonType.Parent)] bool OnDataMovement { get; }
        [Comparison(ComparisonType.Class)] ICollection<IClusteringJoin> ClusteringJoins { get; }
    }
}
