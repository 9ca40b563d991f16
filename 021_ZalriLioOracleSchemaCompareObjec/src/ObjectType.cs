using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The type of object within a database. Not all possible values are supported.
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// The object option is not known
        /// </summary>
        Unknown,
        /// <summary>
        /// Members from here on name the database object type they stand for.
        /// </summary>
        Table,
        View,
        Cluster,
        Index,
        Indextype,
        Job,
        Operator,
        Function,
        /// <summary>
        /// This is a LOB for the purposes of granting object level permission. In object model this object type
        /// corresponds to <see cref="ILob"/>.
        /// </summary>
        Lob,
        LobPartition,
        Procedure,
        Package,
        PackageBody,
        Type,
        Trigger,
        MaterializedView,
        MaterializedViewLog,
        Sequence,
        Synonym,
        PublicSynonym,
        DatabaseLink,
        Queue,
        QueueTable,
        Transformation,
        /// <summary>
        /// A holder object for a collection of object privileges
        /// </summary>
        UserObjectPrivileges,
        /// <summary>
        /// A holder object for a collection of system privileges
        /// </summary>
        UserSystemPrivileges,
        /// <summary>
        /// The clustering defined on a table.
        /// </summary>
        Clustring,
        /// <summary>
        /// A holder object for a collection of roles
        /// </summary>
        UserRolePrivileges,
        /// <summary>
        /// A holder object for a collection of program unit privileges
        /// </summary>
        UserProgUnitPrivileges,
        /// <summary>
        /// A <see cref="IStaticData"/> object.
        /// </summary>
        StaticData,
        /// <summary>
        /// The order sets numeric values; adding a member anywhere but the end shifts every value
        /// after it.
        /// </summary>
        Schedule
    }
}
