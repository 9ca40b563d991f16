using System.Data;
using ZalriLio.Legacy.Serialization;
using ZalriLio.SQLDataGenerator.Engine.Generators;

namespace ZalriLio.SQLDataGenerator.Engine.TableSources
{
    /// <summary>
    /// An interface which can be implemented to enable the engine to mapped other data sources.
    /// </summary>
    public interface ITableDataSource : IZalriLioSerializable, IErrorsAndWarnings
    {
        /// <summary>
        /// The way the engine will refer to the Table Data Source, generally this will not accept
        /// any special characters or spaces.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets an ITableSchema which defines the schema of the Data Source.
        /// </summary>
        ITableSchema TableSchema { get; }

        /// <summary>
        /// The count of rows, this can return null if an estimation of the number of rows
        /// will be too costly to calculate (e.g. CSV files)
        /// </summary>
        long? Count { get; }

        /// <summary>
        /// Refresh the tables schema
        /// </summary>
        /// <returns>
        /// A boolean, true if the schema it refreshed otherwise false.
        /// </returns>
        bool RefreshSchema();

        /// <summary>
        /// Return an ExecuteReader for the Data Source
        /// </summary>
        /// <param name="rowCountHint">A rough idea of the number of rows to return, this isn't
        /// required to be accurate. This is used when 'TOP' is used on SQL mapped tables</param>
        /// <returns>An IDataReader that when called returns the schema in the mapped data.</returns>
        IDataReader ExecuteReader(long rowCountHint);
    }
}
