/*
 * Object privilege target kinds; UserObjectPrivileges keeps My, Others and Inner, dropping Error.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public enum EOPrType
    {
        Error = 0,
        My = 1,
        Others = 2,
        Inner = 3
    }
}
