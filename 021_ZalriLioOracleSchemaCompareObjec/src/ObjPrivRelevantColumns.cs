using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Details about the view columns which are relevant for privileges. Used to help determine
    /// how to parse privilege values in a query result.
    /// </summary>
    [Flags]
    public enum ObjPrivRelevantColumns
    {
        /// <summary>
        /// Flags, so several columns can be combined; None means no relevant column.
        /// </summary>
        None = 0x0000,
        Grantee = 0x0001,
        Owner = 0x0002,
        ObjectName = 0x0004,
        All = Grantee | Owner | ObjectName,
    }
}
