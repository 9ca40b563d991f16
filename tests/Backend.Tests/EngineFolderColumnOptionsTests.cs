using System.IO;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace Backend.Tests
{
    /// <summary>Column options (014's column definition arguments) as 073's folder reader takes them.</summary>
    public class EngineFolderColumnOptionsTests
    {
        [Fact]
        public void ACollatedRowGuidAndSparseColumnReadFromAFolderKeepTheirOptions()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "People.sql"),
                    "CREATE TABLE dbo.People (name NVARCHAR(50) COLLATE Latin1_General_CS_AS NOT NULL,\n" +
                    "  tag UNIQUEIDENTIFIER ROWGUIDCOL NULL, note INT SPARSE NULL, twice AS (LEN(name) * 2) PERSISTED)\nGO\n");

                var database = new Database();
                database.Register(folder, new ScriptDatabaseInformation());

                var table = database.Tables["dbo", "People"];
                Assert.Equal("Latin1_General_CS_AS", table.Fields["name"].Collation);
                Assert.False(table.Fields["name"].AllowNulls);
                Assert.True(table.Fields["tag"].RowGUIDCol);
                Assert.True(table.Fields["note"].Sparse);
                Assert.False(table.Fields["tag"].Sparse);
                Assert.True(table.Fields["twice"].Persisted);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
