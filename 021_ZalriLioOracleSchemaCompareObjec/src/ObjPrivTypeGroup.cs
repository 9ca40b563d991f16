namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The various types of database object, used to determine what qualifier to provide for an object
    /// privilege. 
    /// </summary>
    public enum ObjPrivTypeGroup
    {
        /// <summary>
        /// Unknown option.
        /// </summary>
        Error,
        /// <summary>
        /// A grant on a resource consumer group.
        /// </summary>
        ConsumerGroup,
        /// <summary>
        /// A grant on a directory object.
        /// </summary>
        Directory,
        /// <summary>
        /// A grant on an edition.
        /// </summary>
        Edition,
        /// <summary>
        /// A grant on an evaluation context object, as defined by DBMS_RULE_ADM.
        /// </summary>
        EvaluationContext,
        /// <summary>
        /// Members after EvaluationContext are named after the object type the grant applies to.
        /// </summary>
        Function,
        Index,
        Indextype,
        JavaClass,
        JavaResource,
        JobClass,
        Library,
        MaterializedView,
        Operator,
        Package,
        PackageBody,
        Procedure,
        Program,
        Queue,
        Sequence,
        Table,
        TablePartition,
        Type,
        TypeBody,
        User,
        /// <summary>
        /// The order of members sets their numeric values, so insert new members only at the end if
        /// values are stored or compared as numbers.
        /// </summary>
        View,
        /// <summary>
        /// A grant on a schema object of no more specific group.
        /// </summary>
        Object
    }
}
