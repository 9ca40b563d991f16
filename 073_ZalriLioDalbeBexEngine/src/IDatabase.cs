using System.Collections.Generic;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.Dependencies;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A registered database schema as the comparison and deployment code reads it.
    /// </summary>
    public interface IDatabase : IVersionedDatabase, DatabaseCollaborators.IDatabaseObjects
    {
        bool CaseSensitive { get; }

        DatabaseSource DatabaseSource { get; }
        string ScriptFolderPath { get; }

        IMetadata Metadata { get; }

        Tables Tables { get; }

        Views Views { get; }

        Functions Functions { get; }

        DatabaseObjectCollection<SecurityPolicy> SecurityPolicies { get; }

        DependenciesGraph DependenciesGraph { get; }

        ICollection<IDatabaseObject> GetObjectCollectionByType(ObjectType type);

        StatusEventHandler Status { get; set; }

        Differences CompareWith(Database targetDatabase, Options? optionsParam = null, DalbeBexOwnerMappings ownerMappings = null, DalbeBexTableMappings tableMappings = null);
    }

    /// <summary>
    /// A database whose SQL Server version, and so the features it supports, is known.
    /// </summary>
    public interface IVersionedDatabase
    {
        SqlVersion SqlServerVersionInfo { get; }

        IFeatureChecker SupportedFeatures { get; }
    }

    /// <summary>
    /// An object that can own others: a user, a role or a schema.
    /// </summary>
    public interface IOwner : IDatabaseObject
    {
    }

    public static class DatabaseExtensions
    {
        /// <summary>
        /// The features the database supports, by its version (or compatibility level).
        /// </summary>
        public static IFeatureChecker GetSupportedFeatures(this IVersionedDatabase database)
        {
            return database.SupportedFeatures;
        }

        /// <summary>
        /// The item of metadata of type T recorded when the database was registered, or the
        /// default of T.
        /// </summary>
        public static T GetMetadata<T>(this IDatabase database)
        {
            return database.Metadata.GetMetadata<T>();
        }
    }
}
