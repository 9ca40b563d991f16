/*
 * Gives typed access to a database's object collections, one read-only property per kind of
 * object, and a lookup of a single object by name and ObjectType. Callers read a whole kind
 * through its property, or fetch one object directly through GetDatabaseObject.
 */
namespace ZalriLio.DalbeBex.Engine.DatabaseCollaborators
{
    using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
    using System.Diagnostics;

    public interface IDatabaseObjects
    {
        /// <summary>
        /// DebuggerStepThrough on these getters makes the debugger step over their bodies; the
        /// getters from Synonyms onward lack it, so stepping enters them.
        /// </summary>
        ExtendedProperties ExtendedProperties { [DebuggerStepThrough] get; }
        Tables Tables { [DebuggerStepThrough] get; }
        StoredProcedures StoredProcedures { [DebuggerStepThrough] get; }
        Views Views { [DebuggerStepThrough] get; }
        Defaults Defaults { [DebuggerStepThrough] get; }
        UserDefinedTypes UserDefinedTypes { [DebuggerStepThrough] get; }
        Rules Rules { [DebuggerStepThrough] get; }
        Functions Functions { [DebuggerStepThrough] get; }
        Users Users { [DebuggerStepThrough] get; }
        DdlTriggers DdlTriggers { [DebuggerStepThrough] get; }
        Roles Roles { [DebuggerStepThrough] get; }
        Schemas Schemas { [DebuggerStepThrough] get; }
        ClrAssemblies Assemblies { [DebuggerStepThrough] get; }
        MessageTypes MessageTypes { [DebuggerStepThrough] get; }
        Synonyms Synonyms { get; }
        EventNotifications EventNotifications { get; }
        Routes Routes { get; }
        Queues Queues { get; }
        Contracts Contracts { get; }
        Services Services { get; }
        XmlSchemaCollections XmlSchemaCollections { get; }
        PartitionSchemes PartitionSchemes { get; }
        PartitionFunctions PartitionFunctions { get; }
        ServiceBindings ServiceBindings { get;  }
        Certificates Certificates { get; }
        SymmetricKeys SymmetricKeys { get; }
        AsymmetricKeys AsymmetricKeys { get; }
        FullTextCatalogs FullTextCatalogs { get; }
        SearchPropertyLists SearchPropertyLists { get; }
        Sequences Sequences { get; }
        FullTextStoplists FullTextStoplists { get; }

        /// <summary>
        /// Security policies come as a generic DatabaseObjectCollection rather than as a dedicated
        /// collection type like the other kinds.
        /// </summary>
        DatabaseObjectCollection<SecurityPolicy> SecurityPolicies { get; }

        /// <summary>
        /// Both the name and the ObjectType are needed to pick the object.
        /// </summary>
        IDatabaseObject GetDatabaseObject(string name, ObjectType type);
    }
}
