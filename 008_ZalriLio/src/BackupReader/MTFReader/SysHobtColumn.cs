/*
 * Holds one column's physical storage description within a hobt, filled from a metadata record in
 * one of two layouts. The record constructor reads each attribute from its own ordinal.
 * FromKatmaiRecord instead unpacks fields packed into shared integers and derives length,
 * precision and scale from the type code, using a caller-supplied table of type defaults. Offsets,
 * bit positions and null bits are kept as separate leaf and intermediate-level values.
 */
using System;
using System.Data;
using ZalriLio.BackupReader.Collation;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader
{
    class SysHobtColumn
    {
        public SysHobtColumn()
        { }

        /// <summary>
        /// Reads fifteen columns by ordinal, 0 to 14, in the fixed order below.
        /// </summary>
        public SysHobtColumn(IDataRecord record)
        {
            hobtid = (UInt64)record.GetInt64(0);
            hobtColumnID = record.GetInt32(1);
            status = record.GetInt32(2);
            ordkey = record.GetInt32(3);
            xtype = record.GetInt32(4);
            length = record.GetInt32(5);
            prec = record.GetByte(6);
            scale = record.GetByte(7);
            // A null collation gives 0; a string value is resolved by collation name, and any
            // other value is read as an integer ID.
            if (record.IsDBNull(8))
                collationID = 0;
            else
                collationID = record[8].GetType() == typeof(String) ? Collations.GetCollationIdFromName(record.GetString(8)) : record.GetInt32(8);
            offsetLeaf = record.GetInt32(9);
            offsetInt = record.GetInt32(10);
            bitPosInt = record.GetByte(11);
            bitPosLeaf = record.GetByte(12);
            nullBitLeaf = record.GetInt32(13);
            nullBitInt = record.GetInt32(14);
        }

        /// <summary>
        /// defaultTypeInformation is indexed by type code, so it must hold an entry at every
        /// fixed-size or variable-size type code that can appear.
        /// </summary>
        public static SysHobtColumn FromKatmaiRecord(System.Data.IDataRecord r, MTFReader.SQL2008AndLater.TypeInformation[] defaultTypeInformation)
        {
            SysHobtColumn hc = new SysHobtColumn();

            hc.hobtid = (UInt64)r.GetInt64(0);
            hc.hobtColumnID = r.GetInt32(1);
            hc.status = r.GetInt32(2);
            hc.ordkey = r.GetInt32(3);

            // The leaf offset is the low 16 bits and the intermediate offset the high 16; the
            // Int16 casts sign-extend, so 0x00080004 gives offsetLeaf 4 and offsetInt 8.
            int offsets = r.GetInt32(4);
            hc.offsetLeaf = (Int16)(offsets & 0xFFFF);
            hc.offsetInt = (Int16)(offsets >> 16);

            // Only the low byte is used, and the same bit position is stored for both leaf and
            // intermediate levels.
            int bits = r.GetInt32(5) & 0xFFFF;
            hc.bitPosLeaf = (byte)(bits & 0xFF);
            hc.bitPosInt = hc.bitPosLeaf;

            int nullbits = r.GetInt32(6);
            // Packed the same way as the offsets: leaf in the low half, intermediate in the high
            // half.
            hc.nullBitLeaf = (Int16)(nullbits & 0xFFFF);
            hc.nullBitInt = (Int16)(nullbits >> 16);

            int xtypelenprecscale = r.GetInt32(7);
            // The low byte is the type code; the next 16 bits hold length, precision or scale
            // depending on the type, and bits from 24 up are dropped by the Int16 cast.
            hc.xtype = xtypelenprecscale & 0xFF;
            Int16 lenPrecScale = (Int16)(xtypelenprecscale >> 8);

            // These zeros remain for any type the switch does not handle and for the large-object
            // types at its end.
            hc.length = 0;
            hc.prec = 0;
            hc.scale = 0;

            // The packed field is read according to the type: ignored, taken as scale, taken as
            // length, or split into precision and scale.
            switch ((BackupSqlType)hc.xtype)
            {
                case BackupSqlType.uniqueidentifier:
                case BackupSqlType.date:
                case BackupSqlType.TinyInt:
                case BackupSqlType.int2:
                case BackupSqlType.int4:
                case BackupSqlType.smalldatetime:
                case BackupSqlType.float4:
                case BackupSqlType.money:
                case BackupSqlType.datetime:
                case BackupSqlType.float8:
                case BackupSqlType.bit:
                case BackupSqlType.smallmoney:
                case BackupSqlType.int8:
                case BackupSqlType.timestamp:
                    // fixed-size unscaled types
                    hc.length = defaultTypeInformation[hc.xtype].length;
                    hc.prec = defaultTypeInformation[hc.xtype].prec;
                    hc.scale = defaultTypeInformation[hc.xtype].scale;
                    break;

                case BackupSqlType.time:
                    // scaled time type
                    hc.scale = (byte)lenPrecScale;

                    switch (lenPrecScale)
                    {
                        case 0:
                            hc.length = 3;
                            hc.prec = 8;
                            break;

                        case 1:
                            hc.length = 3;
                            hc.prec = 10;
                            break;

                        case 2:
                            hc.length = 3;
                            hc.prec = 11;
                            break;

                        case 3:
                            hc.length = 4;
                            hc.prec = 12;
                            break;

                        case 4:
                            hc.length = 4;
                            hc.prec = 13;
                            break;

                        case 5:
                            hc.length = 5;
                            hc.prec = 14;
                            break;

                        case 6:
                            hc.length = 5;
                            hc.prec = 15;
                            break;

                        case 7:
                            hc.length = 5;
                            hc.prec = 16;
                            break;

                        default:
                            break;
                    }

                    break;

                case BackupSqlType.varbinary:
                case BackupSqlType.varchar:
                case BackupSqlType.binary:
                case BackupSqlType.@char:
                case BackupSqlType.nvarchar:
                case BackupSqlType.nchar:
                case BackupSqlType.ClrUdt:
                    // variable size, doesn't require special storage
                    hc.length = lenPrecScale;

                    hc.prec = defaultTypeInformation[hc.xtype].prec;
                    hc.scale = defaultTypeInformation[hc.xtype].scale;
                    break;

                case BackupSqlType.datetime2:
                    // scaled datetime2 type
                    hc.scale = (byte)lenPrecScale;

                    switch (lenPrecScale)
                    {
                        case 0:
                            hc.length = 6;
                            hc.prec = 19;
                            break;

                        case 1:
                            hc.length = 6;
                            hc.prec = 21;
                            break;

                        case 2:
                            hc.length = 6;
                            hc.prec = 22;
                            break;

                        case 3:
                            hc.length = 7;
                            hc.prec = 23;
                            break;

                        case 4:
                            hc.length = 7;
                            hc.prec = 24;
                            break;

                        case 5:
                            hc.length = 8;
                            hc.prec = 25;
                            break;

                        case 6:
                            hc.length = 8;
                            hc.prec = 26;
                            break;

                        case 7:
                            hc.length = 8;
                            hc.prec = 27;
                            break;

                        default:
                            break;
                    }

                    break;

                case BackupSqlType.datetimeoffset:
                    // scaled datetimeoffset type
                    hc.scale = (byte)lenPrecScale;

                    switch (lenPrecScale)
                    {
                        case 0:
                            hc.length = 8;
                            hc.prec = 26;
                            break;

                        case 1:
                            hc.length = 8;
                            hc.prec = 28;
                            break;

                        case 2:
                            hc.length = 8;
                            hc.prec = 29;
                            break;

                        case 3:
                            hc.length = 9;
                            hc.prec = 30;
                            break;

                        case 4:
                            hc.length = 9;
                            hc.prec = 31;
                            break;

                        case 5:
                            hc.length = 10;
                            hc.prec = 32;
                            break;

                        case 6:
                            hc.length = 10;
                            hc.prec = 33;
                            break;

                        case 7:
                            hc.length = 10;
                            hc.prec = 34;
                            break;

                        default:
                            break;
                    }

                    break;

                case BackupSqlType.@decimal:
                case BackupSqlType.numeric:
                    // Scale is the high byte and precision the low byte; for example, 0x0212 gives
                    // scale 2 and precision 18, so length is 9 because 18 is at least 10.
                    hc.scale = (byte)((lenPrecScale & 0xFF00) >> 8);
                    hc.prec = (byte)(lenPrecScale & 0xFF);

                    // Storage length grows in steps with precision: 5 up to 9 digits, 9 up to 19,
                    // 13 up to 28, and 17 from 29.
                    if (hc.prec >= 29)
                        hc.length = (byte)17;
                    else if (hc.prec >= 20)
                        hc.length = (byte)13;
                    else if (hc.prec >= 10)
                        hc.length = (byte)9;
                    else
                        hc.length = (byte)5;
                    break;

                case BackupSqlType.image:
                case BackupSqlType.text:
                case BackupSqlType.sql_variant:
                case BackupSqlType.ntext:
                case BackupSqlType.xml:
                    // Large-object and variant types keep length, precision and scale at 0.
                    break;
            }

            // Unlike the record constructor, this path reads the collation directly as an integer
            // from column 8.
            hc.collationID = r.GetInt32(8);
            return hc;
        }

        public UInt64 hobtid;
        public int hobtColumnID;
        public int status;
        public int ordkey;
        public int xtype;
        public int length;
        public byte prec;
        public byte scale;
        public int collationID;
        /// <summary>
        /// Row offsets for leaf pages and for intermediate index pages respectively.
        /// </summary>
        public int offsetLeaf;
        public int offsetInt;
        /// <summary>
        /// Bit positions at leaf and intermediate level; FromKatmaiRecord sets both to the same
        /// value.
        /// </summary>
        public byte bitPosLeaf;
        public byte bitPosInt;
        /// <summary>
        /// Null bitmap positions for leaf and intermediate rows.
        /// </summary>
        public int nullBitLeaf;
        public int nullBitInt;
    }
}
