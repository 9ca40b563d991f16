/*
 * Decodes one 32-byte key descriptor from a SQL 2000 sysindexes keys blob and exposes it as an
 * index key column. The constructor reads each stored field at a fixed offset. ColNum starts at -1
 * and BaseOrdKey at 0 until IndexProvider.GetKeys assigns them after construction. Status bits
 * drive the BaseKey, DuplicateKey and Descending flags. Leaf and non-leaf levels share one offset
 * and one null bit position, and the null bit position is taken from ColNum.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.SQL2000
{
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    internal class CKeyInfo : IIndexKeyColumn
    {
        /// <summary>
        /// Stride of one descriptor in the keys blob: GetKeys allocates keyCount * SIZE bytes and
        /// decodes key i at SIZE * i, so the third key (i = 2) starts at byte 64.
        /// </summary>
        public const int SIZE = 32;

        /// <summary>
        /// Bit values within m_sStatus; BaseKey, DuplicateKey and Descending test the same values
        /// written as literals.
        /// </summary>
        public const short BASE_KEY = 0x1;
        public const short DUPLICATE_KEY = 0x2;
        public const short DESCENDING_KEY = 0x4;

        public byte m_vtType;
        public short m_sUsrtype;
        public UInt16 m_cbLen;
        public byte m_bPrec;
        public byte m_bScale;
        public int m_Collation;
        public short m_sColid;
        public short m_sOffset;
        public short m_sBaseOffset;
        public short m_sBkmkOffset;
        public byte m_bBaseBitPos;
        public byte m_bBkmkBitPos;
        public short m_sStatus;
        private int m_ColNum;
        private int m_BaseOrdKey;

        public CKeyInfo ( byte [] bytes, int offset )
        {
            // Bytes 1, 12 to 15, 20 to 23 and 31 are not read. Only the single byte at offset 30
            // goes into m_sStatus, so the flags come from its low eight bits.
            this.m_vtType = bytes [offset];
            this.m_sUsrtype = BitConverter.ToInt16 ( bytes, offset + 2 );
            this.m_cbLen = BitConverter.ToUInt16 ( bytes, offset + 4 );
            this.m_bPrec = bytes [offset + 6];
            this.m_bScale = bytes [offset + 7];
            this.m_Collation = BitConverter.ToInt32 ( bytes, offset + 8 );
            this.m_sColid = BitConverter.ToInt16 ( bytes, offset + 16 );
            this.m_sOffset = BitConverter.ToInt16 ( bytes, offset + 18 );
            this.m_sBaseOffset = BitConverter.ToInt16 ( bytes, offset + 24 );
            this.m_sBkmkOffset = BitConverter.ToInt16 ( bytes, offset + 26 );
            this.m_bBaseBitPos = bytes [offset + 28];
            this.m_bBkmkBitPos = bytes [offset + 29];
            this.m_sStatus = bytes [offset + 30];
            // -1 marks an unassigned column number, and NullBitPosition returns it unchanged until
            // a caller sets ColNum. GetKeys sets it to the 1-based key position.
            this.m_ColNum = -1;
        }

        /// <summary>
        /// Used only by Clone, which fills the fields through its object initializer.
        /// </summary>
        private CKeyInfo ()
        {
        }

        /// <summary>
        /// Always false for this format; assigning any value, even false, throws.
        /// </summary>
        public override bool RowCompressed
        {
            get
            {
                return false;
            }
            set
            {
                throw new InvalidOperationException ( "RowCompression is a feature of SqlServer 2008 and above." );
            }
        }

        /// <summary>
        /// Copies all fifteen fields, including the assigned ColNum and BaseOrdKey, so the copy can
        /// be renumbered without touching this instance.
        /// </summary>
        public override IIndexKeyColumn Clone()
        {
            return new CKeyInfo
            {
                m_bBaseBitPos = m_bBaseBitPos,
                m_bBkmkBitPos = m_bBkmkBitPos,
                m_cbLen = m_cbLen,
                m_Collation = m_Collation,
                m_ColNum = m_ColNum,
                m_sBaseOffset = m_sBaseOffset,
                m_sBkmkOffset = m_sBkmkOffset,
                m_sColid = m_sColid,
                m_sOffset = m_sOffset,
                m_sStatus = m_sStatus,
                m_sUsrtype = m_sUsrtype,
                m_vtType = m_vtType,
                m_bPrec = m_bPrec,
                m_bScale = m_bScale,
                m_BaseOrdKey = m_BaseOrdKey
            };
        }
        
        public override bool Descending
        {
            get
            {
                // Example: status 0x05 makes Descending and BaseKey true and DuplicateKey false.
                return ( m_sStatus & 0x04 ) > 0;
            }
        }

        public override bool BaseKey
        {
            get
            {
                return ( m_sStatus & 0x01 ) > 0;
            }
        }

        public override bool DuplicateKey
        {
            get
            {
                return ( m_sStatus & 0x02 ) > 0;
            }
        }

        /// <summary>
        /// GetKeys calls this while de-duplicating, so a dropped duplicate's flag is kept on the
        /// surviving key.
        /// </summary>
        public void SetDuplicateKey( bool value )
        {
            if (value)
            {
                m_sStatus |= 0x02;
            }
            else
            {
                // Clears only bit 0x02 and leaves the base and descending bits as they were.
                m_sStatus &= ~0x02;
            }
        }

        public override int Xoffset
        {
            get
            {
                return m_sOffset;
            }
            // The offset is fixed by the descriptor, so the setter accepts only the current value
            // as a no-op; any other value throws.
            set
            {
                if ( m_sOffset != value )
                    throw new ApplicationException ( "Not expecting SQL 2000 key to change offset" );
            }
        }
        public override int Length
        {
            get
            {
                return m_cbLen;
            }
        }
        /// <summary>
        /// The table column id from the descriptor. GetKeys uses it to match a key to the clustered
        /// index and to find repeated columns.
        /// </summary>
        public override int BaseColNum
        {
            get
            {
                return m_sColid;
            }
        }
        public override int ColNum
        {
            get
            {
                return m_ColNum;
            }
            set
            {
                m_ColNum = value;
            }
        }

        public override BackupSqlType Xtype
        {
            get
            {
                // The type byte is cast straight to BackupSqlType.
                return (BackupSqlType)m_vtType;
            }
        }
        /// <summary>
        /// The descriptor carries no name, so this is always null.
        /// </summary>
        public override string Name
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Both level offsets resolve to the same stored offset, so GetOffset returns one value
        /// whichever level is asked for.
        /// </summary>
        public override int OffsetLeaf
        {
            get
            {
                return Xoffset;
            }
        }
        public override int OffsetInt
        {
            get
            {
                return Xoffset;
            }
        }
        public override int GetOffset ( bool leafLevel )
        {
            return leafLevel ? OffsetLeaf : OffsetInt;
        }

        public override byte Precision
        {
            get
            {
                return m_bPrec;
            }
        }
        public override byte Scale
        {
            get
            {
                return m_bScale;
            }
        }
        /// <summary>
        /// Returns the bookmark bit position; the base bit position is stored but not exposed here.
        /// </summary>
        public override byte BitPos
        {
            get
            {
                return m_bBkmkBitPos;
            }
        }

        /// <summary>
        /// With ColNum used as the bit position, the leaf and non-leaf properties below both report
        /// it. The key with ColNum 2 therefore uses bit 2 at every level.
        /// </summary>
        public override int NullBitPosition
        {
            get
            {
                return ColNum;
            }
            set
            {
                // Ignored, SQL 2000 uses col number for bit position
            }
        }
        public override int NullBitPosLeaf
        {
            get
            {
                return NullBitPosition;
            }
        }
        public override int NullBitPosInt
        {
            get
            {
                return NullBitPosition;
            }
        }

        public override int CollationID
        {
            get
            {
                return m_Collation;
            }
        }

        /// <summary>
        /// Zero until SetBaseOrdKey is called. GetKeys sets it before returning the key, to the
        /// key's ordinal within the clustered index or to a fallback.
        /// </summary>
        public override int BaseOrdKey
        {
            get
            {
                return m_BaseOrdKey;
            }
        }

        public void SetBaseOrdKey ( int baseOrdKey )
        {
            m_BaseOrdKey = baseOrdKey;
        }

    }
}
