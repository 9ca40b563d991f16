namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// General data about an object that is stored explicitly. This is either a table
    /// (such as an Index-Organized Table) or a materialized view.
    /// </summary>
    public interface ITableStoredObject : ITableObject, IHasComment
    {
        /// <summary>
        /// Whether this is a table or an object table. Object tables work somewhat similarly to
        /// SQL Server types, in that each object in the table expands to provide multiple
        /// columns in a query.
        /// </summary>
	    [Comparison(ComparisonType.Parent)]
        TableType TableType { get; }

        /// <summary>
        /// If this is an <see cref="ZalriLio.Oracle.SchemaCompare.ObjectModel.TableType.Object"/>, specifies the schema of the type used as the row type. Will 
        /// be <c>null</c> otherwise.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string ObjectTableTypeSchema { get; }

        /// <summary>
        /// If this is an <see cref="ZalriLio.Oracle.SchemaCompare.ObjectModel.TableType.Object"/>, specifies the name of the type used as the row type. Will 
        /// be <c>null</c> otherwise.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        string ObjectTableTypeName { get; }
        
        /// <summary>
        /// Indicates if the table is either a heap - <see cref="ZalriLio.Oracle.SchemaCompare.ObjectModel.TableOrganization.Heap"/>, <see cref="ZalriLio.Oracle.SchemaCompare.ObjectModel.TableOrganization.External"/>,
        /// or an Index-Organized table - <see cref="ZalriLio.Oracle.SchemaCompare.ObjectModel.TableOrganization.Index"/>
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        TableOrganization TableOrganization { get; }

        /// <summary>
        /// Various details about the storage of this table. Includes elements like the tablespace this table
        /// is assigned to.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        IDatabaseObjectStorage Storage { get; }

        /// <summary>
        /// This option only applies to tables whose rows are stored in the database buffer cache.
        /// Whether to put all blocks retrieved for the table in the most recently used end of the least recently used (LRU) list (<c>true</c>) 
        /// or the least recently used end of the LRU list (<c>false</c>) when performing a full table scan. Default is <c>false</c>
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool Cache { get; }

        /// <summary>
        /// Whether dependency tracking should be at the row or column level, if set to <c>true</c> then row dependency tracking is used, if
        /// <c>false</c> then column tracking is used. Defaults to <c>false</c>
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool RowDependencies { get; }

        /// <summary>
        /// The degree of paralellism to use while creating this object. If this value is equal to <see cref="ParallelInstances"/> then this
        /// object is set to default parallelism. <c>null</c> indicates no parallelism.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        short? ParallelDegree { get; }

        /// <summary>
        /// The number of instances this operation should use in a Real Application Cluster (RAC). If this value is equal to <see cref="ParallelDegree"/> then 
        /// this operation will use default parallelism. <c>null</c> indicates no parallelism.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        short? ParallelInstances { get; }
    }
}
