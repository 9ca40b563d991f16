using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    /// <summary>
    /// Describes how a table object is clustered. Both OnLoad and OnDataMovement start out true, so
    /// a reader must clear them explicitly when the database reports them off.
    /// </summary>
    public class Clustering : IClustering
    {
        public Clustering(ITableObject tableObject)
        {
            Parent = tableObject;
            OnLoad = DEFAULT_ONLOAD;
            OnDataMovement = DEFAULT_ONDATAMOVEMENT;
        }

        #region IClustering Members

        /// <summary>
        /// The object which this clustering instance belongs to
        /// </summary>
        public ITableObject Parent { get; set; }

        /// <summary>
        /// Clustering strategy for the given ITableObject
        /// </summary>
        public ClusteringType ClusteringType { get; set; }

        /// <summary>
        /// True if clustering applied on load engine, false otherwise
        /// (s/if unsorted data, and the cluster is ordered, data loaded will be placed
        /// in the right spot in the structure.)
        /// </summary>
        public bool OnLoad { get; set; }

        /// <summary>
        /// True if Data switches within an object is relevant for b-tree querying, false otherwise
        /// (s/if listing by object, the data will be ordered by object)
        /// </summary>
        public bool OnDataMovement { get; set; }

        /// <summary>
        /// A collection of clustering columns of "Multidimensional" clustering type
        /// </summary>
        public ICollection<IClusteringColumn> ClusteringColumns { get; } = new List<IClusteringColumn>();

        /// <summary>
        /// A collection of clusterign join of "Multidimensional" clustering type
        /// </summary>
        public ICollection<IClusteringJoin> ClusteringJoins { get; } = new List<IClusteringJoin>();

        #endregion

        /// <summary>
        /// These are the values the constructor applies before any database values are read in.
        /// </summary>
        private const bool DEFAULT_ONLOAD = true;
        private const bool DEFAULT_ONDATAMOVEMENT = true;

    }
}
