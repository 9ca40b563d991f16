/*
 * A source column: its name, a check whether it converts to a field, and the conversion itself.
 */
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.TableSources
{
    public interface IColumn
    {
        string Name { get; }
        bool CanConvertTo(SDGField field);
        object Convert(SDGField field, object value);
    }
}
