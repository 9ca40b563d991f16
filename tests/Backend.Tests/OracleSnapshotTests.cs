using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Xunit;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer;

namespace Backend.Tests
{
    /// <summary>
    /// A schema snapshot written with DatabaseSerializer, read back, and its
    /// schemas listed; a file of another format is refused.
    /// </summary>
    public class OracleSnapshotTests : IDisposable
    {
        private readonly string m_File = Path.Combine(Path.GetTempPath(), "snap-" + Guid.NewGuid().ToString("N") + ".onp");

        public void Dispose()
        {
            if (File.Exists(m_File))
                File.Delete(m_File);
        }

        [Fact]
        public void SnapshotIsWrittenReadBackAndListsItsSchemas()
        {
            var database = new SchemaCompareDatabase(new DatabaseIdentifierScriptsFolder(Path.GetTempPath(), false));
            var table = new Table("HR", "EMP", database);
            table.Columns.Add(new Column(table, "ID", 1) { Datatype = new Number(10, 0) });
            table.Columns.Add(new Column(table, "NAME", 2) { Datatype = new Character(OracleType.Varchar2, 20, false) });
            database.Tables.Add(table);
            database.Schemas.Add(new KeyValuePair<string, bool>("HR", true));

            new DatabaseSerializer().Write(m_File, database);

            Assert.Equal(new[] { "HR" }, DatabaseSerializer.GetSchemas(m_File));
            var read = new SchemaCompareDatabase(DatabaseSerializer.GetDatabaseIdentifier(m_File));
            new DatabaseSerializer().Read(m_File, read, null);
            Assert.True(read.Populated);
            var emp = read.Tables["HR", "EMP"];
            Assert.Equal(new[] { "ID", "NAME" }, emp.Columns.Select(c => c.Name).ToArray());
        }

        [Fact]
        public void SnapshotWrittenToAStreamIsReadBackFromIt()
        {
            var database = new SchemaCompareDatabase(new DatabaseIdentifierScriptsFolder(Path.GetTempPath(), false));
            database.Tables.Add(new Table("HR", "EMP", database));
            var stream = new MemoryStream();

            new DatabaseSerializer().Write(stream, database);
            stream.Position = 0;

            var read = new DatabaseSerializer().Read(stream, null);
            Assert.True(read.Populated);
            Assert.True(read.Tables.Contains("HR", "EMP"));
        }

        [Fact]
        public void QueueWithoutItsQueueTableIsWrittenAndReadBack()
        {
            var database = new SchemaCompareDatabase(new DatabaseIdentifierScriptsFolder(Path.GetTempPath(), false));
            database.Queues.Add(new Queue("HR", "ORDERS_Q", database) { Retention = 0 });

            new DatabaseSerializer().Write(m_File, database);

            var read = new SchemaCompareDatabase(DatabaseSerializer.GetDatabaseIdentifier(m_File));
            new DatabaseSerializer().Read(m_File, read, null);
            Assert.Null(read.Queues["HR", "ORDERS_Q"].QueueTable);
        }

        [Fact]
        public void DatabaseAndSchemaTriggersAreReadBackWithTheirOnClauseUnchanged()
        {
            var database = new SchemaCompareDatabase(new DatabaseIdentifierScriptsFolder(Path.GetTempPath(), false));
            const string onDatabase = "TRIGGER hr.logon_trg AFTER LOGON ON DATABASE BEGIN NULL; END;";
            const string onSchema = "TRIGGER hr.ddl_trg AFTER CREATE ON SCHEMA BEGIN NULL; END;";
            database.Triggers.Add(new Trigger("HR", "LOGON_TRG", database) { BaseObjectSchema = "HR", BaseObjectType = "DATABASE", TextID = database.TextStore.AddText(onDatabase) });
            database.Triggers.Add(new Trigger("HR", "DDL_TRG", database) { BaseObjectSchema = "HR", BaseObjectType = "SCHEMA", TextID = database.TextStore.AddText(onSchema) });

            new DatabaseSerializer().Write(m_File, database);

            var read = new SchemaCompareDatabase(DatabaseSerializer.GetDatabaseIdentifier(m_File));
            new DatabaseSerializer().Read(m_File, read, null);
            Assert.Equal(onDatabase, read.Triggers["HR", "LOGON_TRG"].Text);
            Assert.Equal(onSchema, read.Triggers["HR", "DDL_TRG"].Text);
        }

        [Fact]
        public void FileOfAnotherFormatIsRefused()
        {
            // Gzipped XML of the right root, but without the database version and object count.
            using (var gzip = new GZipStream(File.Create(m_File), CompressionMode.Compress))
            {
                var xml = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><oracleCompareDatabase version=\"2\"/>");
                gzip.Write(xml, 0, xml.Length);
            }

            var db = new SchemaCompareDatabase(DatabaseSerializer.GetDatabaseIdentifier(m_File));
            var e = Assert.Throws<SerializationException>(() => new DatabaseSerializer().Read(m_File, db, null));
            Assert.Contains("not a valid snapshot file", e.Message);
            Assert.False(db.Populated);
        }
    }
}
