using System;
using System.IO;
using System.Text;
using Xunit;
using ZalriLio.BackupReader;

namespace Backend.Tests
{
    /// <summary>
    /// The backup reader's own connection: which files it takes for SQL Server backups.
    /// </summary>
    public class BackupReaderTests
    {
        [Fact]
        public void AFileThatIsNotABackupIsRefusedAndAMissingFileIsNamed()
        {
            string notABackup = Path.GetTempFileName();
            try
            {
                File.WriteAllText(notABackup, "not a backup, just some text");
                var connection = new BackupConnection { ConnectionString = "AttachFilename=" + notABackup };
                var refused = Assert.Throws<BackupReaderException>(() => connection.GetBackupSets());
                Assert.Contains(notABackup, refused.Message);

                string missing = notABackup + ".missing";
                connection = new BackupConnection { ConnectionString = "AttachFilename=" + missing };
                Assert.Contains(missing, Assert.Throws<BackupReaderException>(() => connection.GetBackupSets()).Message);
            }
            finally
            {
                File.Delete(notABackup);
            }
        }

        [Fact]
        public void ATapeWithNoBackupSetListsNoBackupSets()
        {
            // An MTF TAPE descriptor block: its first stream (at offset 96) is the SPAD that ends
            // the block, and nothing follows.
            var tape = new byte[300];
            Encoding.ASCII.GetBytes("TAPE").CopyTo(tape, 0);
            BitConverter.GetBytes((ushort)96).CopyTo(tape, 8);   // offset to first event
            BitConverter.GetBytes((ushort)1).CopyTo(tape, 64);   // soft filemark block size (x 512)
            Encoding.ASCII.GetBytes("SPAD").CopyTo(tape, 96);
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, tape);
                var connection = new BackupConnection { ConnectionString = "AttachFilename=" + file };
                Assert.Empty(connection.GetBackupSets());

                // A TAPE block whose soft filemark size is 0 is refused.
                BitConverter.GetBytes((ushort)0).CopyTo(tape, 64);
                File.WriteAllBytes(file, tape);
                Assert.Throws<ArgumentOutOfRangeException>(() => connection.GetBackupSets());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SqlVariantValuesDecodeFromTheirStoredBytes()
        {
            // base type, version, the type's properties, then the value as SQL Server stores it
            Assert.Equal(42, new SqlVariant(new byte[] { 56, 1, 42, 0, 0, 0 }, 0, 0).NativeObject);
            var nvarchar = new byte[] { 231, 1, 10, 0, 0x08, 0xD0, 0, 0, (byte)'h', 0, (byte)'i', 0 };
            Assert.Equal("hi", new SqlVariant(nvarchar, 0, 0).NativeObject);
            // decimal(5,2): a sign byte, then 12345 little-endian
            Assert.Equal(123.45m, new SqlVariant(new byte[] { 106, 1, 5, 2, 1, 0x39, 0x30, 0, 0 }, 0, 0).NativeObject);
            // datetime: 1/300 s since midnight, then days since 1900-01-01
            var datetime = new byte[10];
            datetime[0] = 61;
            datetime[1] = 1;
            BitConverter.GetBytes(12 * 3600 * 300).CopyTo(datetime, 2);
            BitConverter.GetBytes(36524).CopyTo(datetime, 6);
            Assert.Equal(new DateTime(2000, 1, 1, 12, 0, 0), new SqlVariant(datetime, 0, 0).NativeObject);
        }
    }
}
