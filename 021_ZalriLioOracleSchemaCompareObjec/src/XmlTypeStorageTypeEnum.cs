/*
 * Clob or BinaryXml XML storage; Clob is the zero default.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public enum XmlTypeStorageTypeEnum
    {
        Clob, 
        BinaryXml,
    }
}
