namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The kind of program unit a role is granted to, read by SKE from its OBJECT_TYPE name
    /// (FUNCTION, PACKAGE, PROCEDURE); the first value stands for a name it does not know.
    /// </summary>
    public enum ProgUnitPrivilegeType
    {
        Error,
        Function,
        Package,
        Procedure,
    }
}
