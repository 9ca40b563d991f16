/*
 * True only when the key points at its own table and each field name equals the referenced field
 * name at the same position, so (a,b) referencing (b,a) gives false.
 */
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys;
using ZalriLio.DalbeBex.Engine;
using System.Linq;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    public static class ForeignKeyUtils
    {
        public static bool IsSelfReferencingKey(Table table, ForeignKey foreignKey)
        {
            return
                table.FullyQualifiedName == foreignKey.ReferencedTable.FullyQualifiedName &&
                !foreignKey.Fields.Where((t, i) => t.Name != foreignKey.ReferencedFields[i].Name).Any();
        }
    }
}
