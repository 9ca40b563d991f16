using System;
using System.IO;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    /// <summary>
    /// Writes a database as a snapshot, member by member in the order Database.LoadFromStream reads
    /// them. A snapshot for mappings ("DALBEBEXMAPPINGS") leaves out the dependencies and the blob
    /// stores, which the mappings copy shares with its original.
    /// </summary>
    internal static class DatabaseFromSnapshot
    {
        internal static void SaveToDisk(Database database, string fileName, bool reportProgress, bool forMappings)
        {
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                SaveToStream(database, stream, reportProgress, forMappings, 13.33f);
            }
        }

        internal static void SaveToStream(Database database, Stream stream, bool reportProgress, bool forMappings, float version)
        {
            if (reportProgress)
                database.OnStatus(new StatusEventArgs("Saving to snapshot file", 0));

            var writer = new NullableBinaryWriter(stream);
            writer.Write(forMappings ? "DALBEBEXMAPPINGS" : "DALBEBEX");
            writer.Write(version);
            writer.Write(DateTime.Now.ToOADate());
            writer.Write(database.GetMetadata<DatabaseName>()?.Name);
            writer.Write(database.GetMetadata<ServerName>()?.Name);

            var versionInfo = database.SqlServerVersionInfo;
            writer.Write(versionInfo.CompatibilityLevel / 10);
            writer.Write(versionInfo.IsAzure ? 1 : 0);
            writer.Write(0); // engine edition
            writer.Write(versionInfo.Build.ToString());

            var sourceControlInfo = database.SourceControlInfo;
            writer.Write(sourceControlInfo.Version != null);
            if (sourceControlInfo.Version != null)
                writer.Write(sourceControlInfo.Version);
            writer.Write(sourceControlInfo.ScriptFolderLocation?.Xml);
            writer.Write(sourceControlInfo.MigrationsV1FolderLocation?.Xml);

            WriteMember(writer, database.Tables, TablesToSnapshot.Serialize);
            WriteMember(writer, database.Functions, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Defaults, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Rules, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Users, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Roles, (c, w) => c.Serialize(w));
            WriteMember(writer, database.UserDefinedTypes, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Views, (c, w) => c.Serialize(w));
            WriteMember(writer, database.StoredProcedures, (c, w) => c.Serialize(w));
            if (!forMappings)
                WriteMember(writer, database.DependenciesBuilder, (c, w) => c.Serialize(w));
            WriteMember(writer, database.ExtendedProperties, (c, w) => c.Serialize(w));

            writer.Write(database.FullTextEnabled);
            writer.Write(database.RemoteDataArchiveEnabled);
            WriteMember(writer, database.FullTextCatalogs, (c, w) => c.Serialize(w));
            writer.Write(database.CaseSensitive);

            if (!forMappings)
            {
                WriteMember(writer, database.Comments as SerializableBlobStore, (c, w) => c.Serialize(w));
                WriteMember(writer, database.AssemblyData as SerializableBlobStore, (c, w) => c.Serialize(w));
                WriteMember(writer, database.XMLSchemaData as SerializableBlobStore, (c, w) => c.Serialize(w));
            }
            WriteMember(writer, database.Assemblies, (c, w) => c.Serialize(w));
            WriteMember(writer, database.ClrAssemblyDependenciesBuilder, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Synonyms, (c, w) => c.Serialize(w));
            WriteMember(writer, database.XmlSchemaCollections, (c, w) => c.Serialize(w));
            WriteMember(writer, database.MessageTypes, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Contracts, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Queues, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Services, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Routes, (c, w) => c.Serialize(w));
            WriteMember(writer, database.EventNotifications, (c, w) => c.Serialize(w));
            WriteMember(writer, database.PartitionFunctions, (c, w) => c.Serialize(w));
            WriteMember(writer, database.PartitionSchemes, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Schemas, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Triggers, (c, w) => c.Serialize(w));
            WriteMember(writer, database.DdlTriggers, (c, w) => c.Serialize(w));
            WriteMember(writer, database.ServiceBindings, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Certificates, (c, w) => c.Serialize(w));
            WriteMember(writer, database.SymmetricKeys, (c, w) => c.Serialize(w));
            WriteMember(writer, database.AsymmetricKeys, (c, w) => c.Serialize(w));
            WriteMember(writer, database.FullTextStoplists, (c, w) => c.Serialize(w));
            WriteMember(writer, database.Sequences, (c, w) => c.Serialize(w));
            WriteMember(writer, database.SearchPropertyLists, (c, w) => c.Serialize(w));
            database.SecurityPolicies.Serialize(writer);
            writer.Flush();
        }

        /// <summary>
        /// A member that is not there is written as the single 0xFFFF character LoadMember looks for.
        /// </summary>
        private static void WriteMember<T>(NullableBinaryWriter writer, T member, Action<T, NullableBinaryWriter> write) where T : class
        {
            if (member == null)
                writer.Write('\uFFFF');
            else
                write(member, writer);
        }
    }
}
