/*
 * Declares the Linear and Interleaved clustering types and a read-only cluster contract covering
 * key size, hash settings, the single-table flag and storage.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public enum ClusteringType
    {
        Linear,
        Interleaved,
    }

    public interface ICluster : ITableObject
    {
        int? KeySize { get; }
        bool HashCluster { get; }
        decimal HashKeys { get; }
        bool SingleTable { get; }
        string HashExpression { get; }
        IDatabaseObjectStorage Storage { get; }
    }
}
