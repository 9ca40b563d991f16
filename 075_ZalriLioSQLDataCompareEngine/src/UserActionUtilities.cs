/*
 * Builds identifier strings for pairs of mapped objects by joining the fully qualified names of
 * both sides with a colon. A null side is written as the text "null", so a mapping present only on
 * the first side gives "A:null". Table, field and key mappings all share this format.
 */
using System.ComponentModel;

namespace ZalriLio.SQLDataCompare.Engine
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class UserActionUtilities
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static string GetFQN(string one, string two)
        {
            return one + ":" + two;
        }

        static string GetSchemaFQN(ZalriLio.DalbeBex.Engine.IDatabaseObject one,
                                   ZalriLio.DalbeBex.Engine.IDatabaseObject two)
        {
            // Nulls are checked per side only. The public methods dereference their mapping
            // argument, so a null mapping throws NullReferenceException.
            return GetFQN(one == null ? "null" : one.FullyQualifiedName,
                          two == null ? "null" : two.FullyQualifiedName);
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string GetTableMappingFQN(ZalriLio.DalbeBex.Engine.Mapping<ZalriLio.DalbeBex.Engine.ViewTableSuperClass> t)
        {
            return GetSchemaFQN(t.Obj1, t.Obj2);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string GetFieldMappingFQN(ZalriLio.DalbeBex.Engine.Mapping<ZalriLio.DalbeBex.Engine.Model.IndexField> fm)
        {
            return GetSchemaFQN(fm.Obj1, fm.Obj2);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string GetKeyFQN(ZalriLio.DalbeBex.Engine.Mapping<ZalriLio.DalbeBex.Engine.RelationalIndex> im)
        {
            return GetSchemaFQN(im.Obj1, im.Obj2);
        }
    }
}
