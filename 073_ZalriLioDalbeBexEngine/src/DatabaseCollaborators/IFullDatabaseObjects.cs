/*
 * Declares the same collection properties and name-and-type lookup as IDatabaseObjects, adds
 * TotalObjectCount and leaves out SecurityPolicies. It does not derive from IDatabaseObjects, so a
 * type implementing one cannot be used where the other is expected unless it implements both.
 */
namespace ZalriLio.DalbeBex.Engine.DatabaseCollaborators
{
    using System.Diagnostics;

    public interface IFullDatabaseObjects
    {
        ExtendedProperties ExtendedProperties { [DebuggerStepThrough] get; }
        IDatabaseObject GetDatabaseObject(string name, ObjectType type);
        /// <summary>
        /// A single count across all kinds of object, so callers need not sum the collections
        /// themselves.
        /// </summary>
        int TotalObjectCount { get; }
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
        ServiceBindings ServiceBindings { get; }
        Certificates Certificates { get; }
        SymmetricKeys SymmetricKeys { get; }
        AsymmetricKeys AsymmetricKeys { get; }
        FullTextCatalogs FullTextCatalogs { get; }
        SearchPropertyLists SearchPropertyLists { get; }
        Sequences Sequences { get; }
        FullTextStoplists FullTextStoplists { get;  }
    }
}
