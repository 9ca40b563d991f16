/*
 * Describes a serializable data source by server and database name, with writability, validity,
 * cloning and change-of-source checks.
 */
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.Shared.SQL
{
    public interface IDataSource : IZalriLioSerializable
    {
        string ServerName { get; set; }
        string DatabaseName { get; set; }
        bool IsWriteable { get; }
        bool IsDifferentSource(IDataSource newDataSource);
        IDataSource Clone();
        bool IsValid { get; }
    }
}
