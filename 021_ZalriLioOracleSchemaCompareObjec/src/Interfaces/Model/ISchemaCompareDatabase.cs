using ZalriLio.Oracle.Common.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A database model (live, snapshot or scripts folder) as the comparison reads it: its
    /// identity and version from IOracleDatabase. The object collections its callers read
    /// (Tables, Views, Indexes, Dependencies...) are still to be added with the collection classes
    /// they are typed by.
    /// </summary>
    public interface ISchemaCompareDatabase : IOracleDatabase
    {
    }
}
