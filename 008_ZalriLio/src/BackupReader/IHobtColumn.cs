using BackupSqlType = ZalriLio.Shared.SQL.BackupReaderInterfaces.BackupSqlType;

namespace ZalriLio.BackupReader
{
    using MTFReader;

    /// <summary>
    /// Column as stored in a heap or B-tree, carrying the layout data needed to decode a record.
    /// </summary>
    internal interface IHobtColumn : IColumn
    {
        /// <summary>
        /// For the std records, the column offset (?)
        /// For the index records, the key ordinal (key number).
        /// </summary>
        int Xoffset { get; }
        
        /// <summary>
        /// Offset depends on whether the record is on a leaf or a non-leaf page.
        /// </summary>
        int GetOffset(bool leaf);

        /// <summary>
        /// Type dependent. For most column data types, this represents the columns storage length in bytes.
        /// The column's storage length is defined for all fixed-length and any variable-length columns.
        /// More specifically, for certain types, e.g. text, numeric, decimal, binary etc., the length of the column differs from the storage length.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Column precision (digits of precision that can be stored).
        /// Used by some data types like: numeric, timestamp)
        /// Uninitialized for other matters
        /// </summary>
        byte Precision { get; }
        
        /// <summary>
        /// Digits after the decimal point for types that use a scale.
        /// </summary>
        byte Scale { get; }

        /// <summary>
        /// Column bit position in bit vector
        /// If Column Length==0 represents the variable length field number.
        /// </summary>
        byte BitPos { get; }

        /// <summary>
        /// Bit position of column in NULL_BITMAP, that has NullBitMap offset 2, max *8.
        /// Nullable fixed width data type columns use the null bitmap. As an example, if your row has seven nullable fixed width columns the null bitmap will have a bit allocated for each of these columns in the null bitmap. Variable width columns, too, use the bitmap. Again, as an example, if your row has four fixed length columns, one of which is not nullable and three nullable variable length columns, the bitmap will be 1 byte in length, and contain three bits, one for each of the nullable variable length columns.
        /// </summary>
        // NOTE: SQL says that bit positions in the bitmap from 0 to 7 represent first position in the 1st byte in the bit vector and position 8 to 15 in the 2nd position in the 2nd byte in the bit vector. But actually not - the bit positions are counter from the last to first for each byte.
        int NullBitPosition { get; }
        
        /// <summary>
        /// Used to choose the text encoding and comparison rules for character data.
        /// </summary>
        int CollationID { get; }

        /// <summary>
        /// Row compressed data
        /// </summary>
        bool RowCompressed { get; set; }

        /// <summary>
        /// Value to substitute when the column is absent from a stored record. The flag selects the
        /// variable-width form.
        /// </summary>
        Value GetDefaultValue(bool variableWidth);
     }
}
