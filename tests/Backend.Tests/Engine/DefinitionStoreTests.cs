using System.IO;
using Xunit;
using ZalriLio.DalbeBex.Engine;

namespace Backend.Tests.Engine
{
    /// <summary>
    /// Registering a database keeps each object's definition text in the database's blob store,
    /// and saving a snapshot writes that store out; the definitions, and which of them could not
    /// be decrypted, must come back unchanged when the snapshot is read.
    /// </summary>
    public class DefinitionStoreTests
    {
        [Fact]
        public void DefinitionsAndTheirEncryptionSurviveASnapshotRoundTrip()
        {
            const string view = "CREATE VIEW [dbo].[Totals] AS SELECT SUM(Amount) AS Total FROM [dbo].[Orders]";
            const string encrypted = "-- Text was encrypted";
            var stream = new MemoryStream();
            using (var store = new SerializableBlobStore())
            {
                store.StoreBlob(7, view);
                store.StoreBlob(9, encrypted, false);
                store.Serialize(new NullableBinaryWriter(stream));
            }

            stream.Position = 0;
            using (var loaded = new SerializableBlobStore(new NullableBinaryReader(stream)))
            {
                Assert.Equal(view, loaded.GetBlob(7));
                Assert.True(loaded.Decryptable(7));
                Assert.Equal(encrypted, loaded.GetBlob(9));
                Assert.False(loaded.Decryptable(9));
                Assert.False(loaded.ContainsID(8));
            }
        }
    }
}
