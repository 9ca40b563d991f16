/*
 * A selective XML index path, comparable through ISqlComparable and identified by PathId and
 * PathName, which GetSql renders and Serialize writes.
 */
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine.Model.XmlIndexes.Selective
{
    public interface ISelectiveXmlIndexPath : ISqlComparable
    {
        int PathId { get; }
        string PathName { get; }

        string GetSql();

        void Serialize(NullableBinaryWriter writer);
    }
}
