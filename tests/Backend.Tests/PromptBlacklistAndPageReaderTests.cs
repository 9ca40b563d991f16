using System;
using System.IO;
using System.Xml;
using ZalriLio.SqlPrompt.Engine.Cache;
using ZalriLio.SqlPrompt.PageReader;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// The metadata cache's blacklist, saved as XML and loaded back.
    /// </summary>
    public class PromptBlacklistTests
    {
        [Fact]
        public void BlacklistIsSavedAndLoadedBack()
        {
            var blacklist = new BlacklistedDatabases();
            blacklist.BlacklistDatabase("SRV1", "Sales");
            blacklist.BlacklistServer("SRV2");

            var loaded = new BlacklistedDatabases(XmlReader.Create(new StringReader(blacklist.ToXml())));

            Assert.True(loaded.IsBlacklisted("srv1", "SALES"));
            Assert.False(loaded.IsBlacklisted("SRV1", "Orders"));
            Assert.True(loaded.IsBlacklisted("SRV2", "anything"));

            loaded.PermitDatabase("SRV1", "Sales");
            Assert.False(loaded.HasBlacklistedDatabases("SRV1"));
        }

        [Fact]
        public void AnEmptyServerNameIsRefused()
        {
            var blacklist = new BlacklistedDatabases();
            Assert.Throws<ArgumentException>(() => blacklist.BlacklistDatabase("", "Sales"));
        }
    }

    /// <summary>
    /// The page reader on pages built in memory (no server): a leaf page's key search and blob slots.
    /// </summary>
    public class PromptPageReaderTests
    {
        private static void PutUInt16(byte[] page, int offset, int value)
        {
            Array.Copy(BitConverter.GetBytes((ushort)value), 0, page, offset, 2);
        }

        /// <summary>
        /// A level-1 page whose slots hold rows with one int key column at offset 4.
        /// </summary>
        private static byte[] LeafPageWithKeys(params int[] keys)
        {
            var page = new byte[8192];
            page[1] = 1;
            PutUInt16(page, 22, keys.Length);
            for (int i = 0; i < keys.Length; i++)
            {
                int row = 96 + i * 16;
                page[row] = 0x10;
                PutUInt16(page, row + 2, 8);
                Array.Copy(BitConverter.GetBytes(keys[i]), 0, page, row + 4, 4);
                PutUInt16(page, row + 8, 1);
                PutUInt16(page, 8190 - 2 * i, row);
            }
            return page;
        }

        private static readonly SqlPageReader.ColumnInfo KeyColumn = new SqlPageReader.ColumnInfo
        {
            ColumnId = 1, NullBit = 1, Offset = 4, Length = 4, TypeId = 56
        };

        private static byte[] FindKey(byte[] page, int key)
        {
            var value = new ColumnValue(BitConverter.GetBytes(key), KeyColumn, false);
            return new LeafPage(null, page).FindIndexKey(new[] { KeyColumn }, new[] { value });
        }

        [Fact]
        public void LeafPageFindsTheRowHoldingAKey()
        {
            var page = LeafPageWithKeys(10, 20, 30, 40);

            Assert.Equal(30, BitConverter.ToInt32(FindKey(page, 30), 4));
            Assert.Null(FindKey(page, 25));
            Assert.Null(FindKey(page, 50));
        }

        [Fact]
        public void InteriorPageMatchesSearchColumnsGivenInAnotherOrder()
        {
            var first = new SqlPageReader.ColumnInfo { ColumnId = 1, Offset = 4, Length = 4, TypeId = 56 };
            var second = new SqlPageReader.ColumnInfo { ColumnId = 2, Offset = 8, Length = 4, TypeId = 56 };
            var keys = new[] { first, second };
            var page = new InteriorPage(null, new AllocationUnitRef(0), new byte[8192], keys, keys);
            var row = new byte[16];
            Array.Copy(BitConverter.GetBytes(10), 0, row, 4, 4);
            Array.Copy(BitConverter.GetBytes(20), 0, row, 8, 4);

            var values = new[] { new ColumnValue(BitConverter.GetBytes(20), second, false), new ColumnValue(BitConverter.GetBytes(10), first, false) };

            Assert.Equal(0, page.CompareKey(row, keys, new[] { second, first }, values));
        }

        [Fact]
        public void AnEmptyVariableValueIsNotReadAsNull()
        {
            // Status 0x20, fixed data ending at 4, one column in the null map, one variable column
            // whose end offset (11) is where its data would start.
            var row = new byte[16];
            row[0] = 0x20;
            PutUInt16(row, 2, 4);
            PutUInt16(row, 4, 1);
            PutUInt16(row, 7, 1);
            PutUInt16(row, 9, 11);
            var column = new SqlPageReader.ColumnInfo { ColumnId = 1, NullBit = 1, Offset = -1, TypeId = 167 };

            Assert.Empty(SqlPageReader.ReadColumnValue(row, null, column).GetData());

            row[6] = 1;
            Assert.Null(SqlPageReader.ReadColumnValue(row, null, column));
        }

        [Fact]
        public void BlobSlotsAreReadInlineAndAnUnknownNodeTypeIsRefused()
        {
            var page = new byte[8192];
            PutUInt16(page, 22, 2);
            PutUInt16(page, 8190, 96);
            PutUInt16(page, 96 + 12, 0);
            PutUInt16(page, 96 + 14, 3);
            page[116] = (byte)'a'; page[117] = (byte)'b'; page[118] = (byte)'c';
            PutUInt16(page, 8188, 200);
            PutUInt16(page, 200 + 12, 7);

            var reader = new BlobReader(null, page);

            Assert.Equal(new[] { (byte)'a', (byte)'b', (byte)'c' }, reader.ReadBlob(0));
            Assert.Throws<PageReadException>(() => reader.ReadBlob(1));
        }
    }
}
