using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;
using ZalriLio.BackupReader;
using ZalriLio.BackupReader.MTFReader;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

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

        private sealed class FullBackupHeader : ZalriLio.BackupReader.SqbReader.SqbHeader
        {
            public double BackupEnd => 0;
            public double BackupStart => 0;
            public string FirstLsn => "";
            public string CheckpointLsn => "";
            public string LastLsn => "";
            public string Server => "srv";
            public string Database => "db";
            public byte BackupType => 1;
            public long Size => 0;
            public byte GroupCount => 1;
            public byte GroupIndex => 1;
        }

        [Fact]
        public void TheConnectionStringCanChangeAfterABackupSetIsSelected()
        {
            var tape = new byte[300];
            Encoding.ASCII.GetBytes("TAPE").CopyTo(tape, 0);
            BitConverter.GetBytes((ushort)96).CopyTo(tape, 8);
            BitConverter.GetBytes((ushort)1).CopyTo(tape, 64);
            Encoding.ASCII.GetBytes("SPAD").CopyTo(tape, 96);
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, tape);
                using (var connection = new BackupConnection { ConnectionString = "AttachFilename=" + file })
                {
                    connection.UseBackupSet(new BackupSet(new FullBackupHeader()));

                    connection.ConnectionString = "AttachFilename=" + file + ".other";
                    Assert.Equal("AttachFilename=" + file + ".other", connection.ConnectionString);
                }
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

        [Fact]
        public void ATapeHeaderTakesItsStripeInformationFromTheRaidStream()
        {
            // TAPE block whose streams are RAID (a stripe of 2, this is number 1), another stream
            // and the SPAD that ends it, then an SSET block.
            var tape = new byte[576];
            Encoding.ASCII.GetBytes("TAPE").CopyTo(tape, 0);
            BitConverter.GetBytes((ushort)96).CopyTo(tape, 8);
            BitConverter.GetBytes((ushort)1).CopyTo(tape, 64);
            Encoding.ASCII.GetBytes("RAID").CopyTo(tape, 96);
            BitConverter.GetBytes(32L).CopyTo(tape, 104);
            BitConverter.GetBytes(1u).CopyTo(tape, 118 + 16);     // RAID type
            BitConverter.GetBytes((ushort)2).CopyTo(tape, 118 + 20); // device count
            BitConverter.GetBytes(1u).CopyTo(tape, 118 + 24);     // sequence number
            Encoding.ASCII.GetBytes("TSMP").CopyTo(tape, 152);
            Encoding.ASCII.GetBytes("SPAD").CopyTo(tape, 176);
            Encoding.ASCII.GetBytes("SSET").CopyTo(tape, 200);
            BitConverter.GetBytes((ushort)120).CopyTo(tape, 208);
            Encoding.ASCII.GetBytes("SPAD").CopyTo(tape, 320);

            ulong size;
            var mtf = new ZalriLio.BackupReader.LogRescue.MTF.MTFFile(new MemoryStream(tape), null, out size, false, "stripe1.bak");
            Assert.NotNull(mtf.LastDatabaseBackup);
            Assert.Equal(1u, mtf.LastDatabaseBackup.RAIDInformation.m_RaidType);
            Assert.Equal(2, mtf.LastDatabaseBackup.RAIDInformation.m_DeviceCount);
        }

        [Fact]
        public void MergedPartitionsKeepRowsWithEqualKeys()
        {
            var partitions = new[] { new List<int> { 1, 3 }, new List<int> { 1, 2 }, new List<int> { 2 } };
            var merged = new MergedEnumerator<int>(partitions.Select(p => (IEnumerator<int>)p.GetEnumerator()).ToList());
            var rows = new List<int>();
            while (merged.MoveNext())
            {
                rows.Add(merged.Current);
            }
            Assert.Equal(new[] { 1, 1, 2, 2, 3 }, rows);
        }

        [Fact]
        public void NullDateAndDatetime2ColumnsReadAsNull()
        {
            var schema = new TableSchema(new HobtSchema[0],
                new ITableColumn[] { new TableColumn(BackupSqlType.sqlDate, "d", 1), new TableColumn(BackupSqlType.sqlDatetime2, "d2", 2) },
                new Dictionary<int, int>(), 2);
            var reader = new BackupDataReader(new IRow[] { new NullRow() }, schema, new[] { "*" });
            Assert.True(reader.Read());
            Assert.Null(reader.GetSqlDate(0));
            Assert.Null(reader.GetSqlDateTime2(1));
        }

        private sealed class NullRow : IRow
        {
            public IList<ZalriLio.BackupReader.MTFReader.Value> Values { get; } = new ZalriLio.BackupReader.MTFReader.Value[2];
        }

        [Fact]
        public void StoredXmlKeepsInvariantNumbersAndEscapesQuotesInAttributes()
        {
            // <a b='x"y'>say "hi" 1.5</a> in SQL Server's stored XML form
            var xml = new MemoryStream();
            xml.Write(new byte[] { 0xDF, 0xFF, 0x1, 0xB0, 0x4 }, 0, 5);
            foreach (string name in new[] { "a", "b" })
            {
                xml.WriteByte(0xF0);
                xml.WriteByte((byte)name.Length);
                byte[] chars = Encoding.Unicode.GetBytes(name);
                xml.Write(chars, 0, chars.Length);
            }
            xml.Write(new byte[] { 0xEF, 0, 0, 1, 0xEF, 0, 0, 2, 0xF8, 1, 0xF6, 2 }, 0, 12);
            foreach (string text in new[] { "x\"y", "say \"hi\" " })
            {
                xml.WriteByte(0x11);
                xml.WriteByte((byte)text.Length);
                byte[] chars = Encoding.Unicode.GetBytes(text);
                xml.Write(chars, 0, chars.Length);
                if (text == "x\"y")
                {
                    xml.WriteByte(0xF5);
                }
            }
            xml.WriteByte(0x04);
            xml.Write(BitConverter.GetBytes(1.5), 0, 8);
            xml.WriteByte(0xF7);
            xml.Position = 0;

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var output = new MemoryStream();
                ZalriLio.BackupReader.MTFReader.Xml.Parser.Parse(xml, output);
                Assert.Equal("<a b=\"x&quot;y\">say \"hi\" 1.5</a>", Encoding.Unicode.GetString(output.ToArray()));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
