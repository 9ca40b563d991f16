/*
 * Says whether a selective XML index path is given as XQuery or SQL.
 */
namespace ZalriLio.DalbeBex.Engine.Model.XmlIndexes.Selective
{
    internal enum SelectiveXmlIndexPathType
    {
        Xquery,
        Sql
    }
}
