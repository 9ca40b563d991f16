using System.IO;
using System.Text;
using Xunit;
using ZalriLio.LogRescue.Scripting;
using ZalriLio.Shared.ComponentModel;

namespace Backend.Tests
{
    /// <summary>
    /// LogRecovery's own code that builds today (the jobs' forms and engine do not yet: see the
    /// logrec report).
    /// </summary>
    public class LogRecoveryTests
    {
        /// <summary>
        /// A backup file's or project's password is saved as the DES-encrypted
        /// Unicode bytes written as a T-SQL binary literal (BackupFile/RecoveryProject's Password
        /// element), never as plain text, and loading reverses it.
        /// </summary>
        [Fact]
        public void SavedPasswordIsEncryptedBinaryTextAndLoadsBack()
        {
            byte[] encrypted = DesStringCipher.Encrypt("s3cret'pw", Encoding.Unicode);
            string stored = SqlValueHelper.ToSQLBinary(encrypted, 0, encrypted.Length, true);

            Assert.StartsWith("0x", stored);
            Assert.DoesNotContain("s3cret", stored);
            Assert.Equal("s3cret'pw", DesStringCipher.Decrypt(SqlValueHelper.FromSQLBinary(stored), Encoding.Unicode));
        }

        /// <summary>
        /// The undo script's summary: warnings are numbered from 1 in the order added and counted
        /// per severity, the new lowest severity Infolog included.
        /// </summary>
        [Fact]
        public void WarningsAreNumberedFromOneAndCountedBySeverity()
        {
            Warnings warnings = new Warnings();
            warnings.AddWarning("dbo.T", "a", WarningSeverity.High);
            Warning last = warnings.AddWarning("dbo.T", "b", WarningSeverity.Infolog);
            warnings.AddWarning("dbo.U", "c", WarningSeverity.High);

            Assert.Equal(2, last.ID);
            Assert.Equal(2, warnings.GetCount(WarningSeverity.High));
            Assert.Equal(1, warnings.GetCount(WarningSeverity.Infolog));
            Assert.Equal(0, warnings.GetCount(WarningSeverity.ShowStopper));
        }

        /// <summary>
        /// The grid selection: rows inserted above the selected interval move it down, and an
        /// index outside the list is refused.
        /// </summary>
        [Fact]
        public void InsertedRowsAboveMoveTheSelectionAndOutOfRangeIsRefused()
        {
            SingleIntervalListSelectionModel selection = new SingleIntervalListSelectionModel(10);
            selection.SetSelectionInterval(4, 6);

            selection.InsertIndexInterval(2, 3, true);

            Assert.Equal(7, selection.MinSelectionIndex);
            Assert.Equal(9, selection.MaxSelectionIndex);
            Assert.Throws<System.IndexOutOfRangeException>(() => selection.SetSelectionInterval(0, 13));
        }

        /// <summary>
        /// A log backup file must start with the tape header "TAPE"; a file that
        /// is not one, or is too short to hold it, is refused.
        /// </summary>
        [Fact]
        public void OnlyAFileStartingWithTheTapeHeaderIsALogBackup()
        {
            string backup = Path.GetTempFileName();
            string other = Path.GetTempFileName();
            string tiny = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(backup, Encoding.ASCII.GetBytes("TAPE and the rest of the media header"));
                File.WriteAllText(other, "SELECT 1 -- a script, not a backup");
                File.WriteAllBytes(tiny, Encoding.ASCII.GetBytes("TAP"));

                Assert.True(ZalriLio.LogRescue.UI.RescueUtilities.IsValidLogFile(backup));
                Assert.False(ZalriLio.LogRescue.UI.RescueUtilities.IsValidLogFile(other));
                Assert.False(ZalriLio.LogRescue.UI.RescueUtilities.IsValidLogFile(tiny));
            }
            finally
            {
                File.Delete(backup);
                File.Delete(other);
                File.Delete(tiny);
            }
        }

        /// <summary>
        /// The undo script: a real column is declared as plain "real", which takes no size in T-SQL
        /// (only float does), so the generated table script runs.
        /// </summary>
        [Fact]
        public void RealColumnIsScriptedWithoutASize()
        {
            var field = new ZalriLio.LogRescue.Engine.LogEntrySummary.Field("price", null, 1.5f, false);
            field.BaseDataTypeValue = ZalriLio.LogRescue.Engine.SqlDataTypeExtract.BaseSqlDataTypes.Real;

            Assert.Equal("real", SqlValueHelper.GetBaseDataTypeString(field));
        }

        /// <summary>
        /// The value comparison: a stream that hands out its bytes in short reads (as
        /// a blob or network stream does) is read whole and in order.
        /// </summary>
        [Fact]
        public void StreamReadInShortPiecesIsReadWholeAndInOrder()
        {
            byte[] data = new byte[3000];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)(i * 7);

            byte[] read = ZalriLio.LogRescue.UI.StreamHelpers.ReadAllBytes(new ShortReadStream(data));

            Assert.Equal(data, read);
        }

        private sealed class ShortReadStream : MemoryStream
        {
            public ShortReadStream(byte[] data) : base(data) { }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return base.Read(buffer, offset, System.Math.Min(count, 100));
            }
        }
    }
}
