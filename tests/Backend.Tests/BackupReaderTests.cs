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
    }
}
