/*
 * Defines value types for log positions and transaction IDs. LogSequenceNumber orders positions by
 * file sequence number, then block offset, then slot. It can be built from 10 raw bytes, a
 * colon-separated hex string or a decimal digit string. TransactionID holds a 16-bit part and a
 * 32-bit part read from 6 raw bytes.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Numerics;

namespace ZalriLio.LogRescue.Engine.SqlLogDataTypes
{
	/// <summary>
	/// The explicit offsets put the file sequence number at bytes 0–3, the block offset at 4–7 and
	/// the slot at 8–9, the same order the raw constructor reads.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
    public struct LogSequenceNumber : IComparable
	{
        /// <summary>
        /// Reads the three fields in the machine's byte order straight from the array at offset. At
        /// least 10 bytes must remain past offset, or ArgumentException is thrown.
        /// </summary>
        public unsafe LogSequenceNumber(ref byte[] rawLSN, ushort offset)
		{
			if (rawLSN.Length - offset < 10)
			{
				throw new ArgumentException("LSN - Incorrect LSN record size!");
			}
			fixed (byte* ptr = rawLSN)
			{
				m_FileSequenceNumber = *(uint*)(ptr + offset);
				m_BlockOffset = *(uint*)(ptr + offset + 4);
				m_SlotID = *(ushort*)(ptr + offset + 8);
			}
		}

		public LogSequenceNumber(uint fileSequenceNumber, uint blockOffset, ushort slotID)
		{
			m_FileSequenceNumber = fileSequenceNumber;
			m_BlockOffset = blockOffset;
			m_SlotID = slotID;
		}

		/// <summary>
		/// Expects three hex fields: "0000001A:00000100:0001" gives 26, 256 and 1. With fewer than
		/// three fields the array index throws, and non-hex text makes Parse throw.
		/// </summary>
		public LogSequenceNumber(string lsnString)
		{
			string[] array = lsnString.Split(new char[1]
			{
				':'
			}, 3);
			m_FileSequenceNumber = uint.Parse(array[0], NumberStyles.HexNumber);
			m_BlockOffset = uint.Parse(array[1], NumberStyles.HexNumber);
			m_SlotID = ushort.Parse(array[2], NumberStyles.HexNumber);
		}

		public uint FileSequenceNumber
		{
			get
			{
				return m_FileSequenceNumber;
			}
			set
			{
				m_FileSequenceNumber = value;
			}
		}

		public uint BlockOffset
		{
			get
			{
				return m_BlockOffset;
			}
			set
			{
				m_BlockOffset = value;
			}
		}

		public ushort SlotID
		{
			get
			{
				return m_SlotID;
			}
			set
			{
				m_SlotID = value;
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Unboxes without a type check, so an object of another type makes the cast throw.
			LogSequenceNumber logSequenceNumber = (LogSequenceNumber)obj;
			return logSequenceNumber.m_FileSequenceNumber == m_FileSequenceNumber && logSequenceNumber.m_BlockOffset == m_BlockOffset && logSequenceNumber.m_SlotID == m_SlotID;
		}

		/// Compare an instance of this object to another instance of this object
		/// <returns>Integer represening the lsn difference: 0 - they are the same, negative - this object is before the paramer, positive - this object is after  the parameter</returns>
		public int CompareTo(Object obj)
		{
            LogSequenceNumber lsn = (LogSequenceNumber) obj;

            // do a "hierarchical" compare
            long returnValue = m_FileSequenceNumber - lsn.FileSequenceNumber;
            if (returnValue == 0)
            {
                returnValue = m_BlockOffset - lsn.m_BlockOffset;
                if (returnValue == 0)
                {
                    returnValue = m_SlotID - lsn.m_SlotID;
                }
            }
            // return the differnce as an int (hence a 32-bit number)
            return  (int) returnValue;
		}

		public int TypedCompareTo(LogSequenceNumber lsn)
		{
            // do a "hierarchical" compare
            long returnValue = m_FileSequenceNumber - lsn.FileSequenceNumber;
            if (returnValue == 0)
            {
                returnValue = m_BlockOffset - lsn.m_BlockOffset;
                if (returnValue == 0)
                {
                    returnValue = m_SlotID - lsn.m_SlotID;
                }
            }
            // return the differnce as an int (hence a 32-bit number)
            return  (int) returnValue;
		}

		public static bool operator ==(LogSequenceNumber a, LogSequenceNumber b)
		{
			return (a.TypedCompareTo(b) == 0);
		}

        /// <summary>
        /// Applies the same field order as TypedCompareTo, but keeps each difference as an int.
        /// </summary>
        public static bool operator >(LogSequenceNumber a, LogSequenceNumber b)
		{
            int returnValue = (int) (a.m_FileSequenceNumber - b.FileSequenceNumber);
            if (returnValue == 0)
            {
                returnValue = (int)(a.m_BlockOffset - b.m_BlockOffset);
                if (returnValue == 0)
                {
                    returnValue = a.m_SlotID - b.m_SlotID;
                }
            }
            return returnValue > 0;
		}
        
        public static bool operator <(LogSequenceNumber a, LogSequenceNumber b)
		{
			return (a.TypedCompareTo(b) < 0);
		}

		public static bool operator !=(LogSequenceNumber a, LogSequenceNumber b)
		{
			return a.TypedCompareTo(b) != 0;
		}

		/// <summary>
		/// Equal LSNs give equal hashes because this reads only the three fields that Equals
		/// compares.
		/// </summary>
		public override int GetHashCode()
		{
            return (int) (
                        (int)Math.Pow(3, (double)m_FileSequenceNumber)  ^ (m_BlockOffset) ^ (m_SlotID * 3)
                        );
		}

		/// <summary>
		/// Prints zero-padded decimal: (26, 256, 1) becomes "00000026:00000256:0001". The string
		/// constructor reads hex instead.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0:d8}:{1:d8}:{2:d4}", m_FileSequenceNumber, m_BlockOffset, m_SlotID);
		}

		/// <summary>
		/// Splits a decimal digit string from the right. The last 5 digits are the slot, the 10
		/// before them the block offset, and the rest the file sequence number. So
		/// "26000000025600001" gives 26, 256 and 1.
		/// </summary>
		public static LogSequenceNumber ParseSqbFormat(string value)
		{
			if (value.Length < 15)
			{
				return NULL_LSN;
            }
                uint fileSequenceNumber = uint.Parse(value.Substring(0, value.Length - 15));
            uint blockOffset = uint.Parse(value.Substring(value.Length - 15, 10));
            ushort slotID = ushort.Parse(value.Substring(value.Length - 5, 5));
            return new LogSequenceNumber(fileSequenceNumber, blockOffset, slotID);
		}
        
		/// <summary>
		/// The all-zero LSN, also returned by ParseSqbFormat for input shorter than 15 characters.
		/// </summary>
		internal static readonly LogSequenceNumber NULL_LSN = new LogSequenceNumber(0u, 0u, 0);

		[FieldOffset(0)]
		private uint m_FileSequenceNumber;

		[FieldOffset(4)]
		private uint m_BlockOffset;

		[FieldOffset(8)]
		private ushort m_SlotID;
	}

	/// <summary>
	/// The layout puts Part2 at bytes 0–3 and Part1 at bytes 4–5, matching what the raw constructor
	/// reads.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
    public struct TransactionID : IComparable
	{
		[FieldOffset(0)]
		private uint m_Part2;

		[FieldOffset(4)]
		private ushort m_Part1;

		internal static readonly TransactionID NULL_TRANSACTION = new TransactionID(0, 0u);

        /// <summary>
        /// Reads a 6-byte ID at offset: the uint at offset goes into Part2 and the ushort at offset
        /// + 4 into Part1. A null array, or fewer than 6 bytes past offset, throws
        /// ArgumentException.
        /// </summary>
        public unsafe TransactionID(byte[] rawTID, ushort offset)
		{
			if (rawTID == null || offset < 0 || offset > rawTID.Length - 6)
			{
				throw new ArgumentException("Invalid Transaction initilaization parameter.");
            }
            if (rawTID.Length - offset < 6)
            {
                throw new ArgumentException("Invalid Transaction ID size.");
            }
            fixed (byte* ptr = rawTID)
            {
                m_Part1 = *(ushort*)(ptr + offset + 4);
                m_Part2 = *(uint*)(ptr + offset);
            }
		}

		public TransactionID(ushort part1, uint part2)
		{
			m_Part1 = part1;
			m_Part2 = part2;
		}

        public ushort Part1
        {
            get { return m_Part1; }
            set { m_Part1 = value; }
        }

        public uint Part2
        {
            get { return m_Part2; }
            set { m_Part2 = value; }
        }

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Unboxes without a type check. Two IDs are equal when both parts match, and == and !=
			// rely on this.
			TransactionID transactionID = (TransactionID)obj;
			return transactionID.m_Part1 == m_Part1 && transactionID.m_Part2 == m_Part2;
		}

        /// Compare an instance of this object to another instance of this object
		/// <returns>Integer represening the lsn difference
        /// 0 - they are the same, negative - this object is before the paramer, positive - this object is after  the parameter
        /// </returns>
		public int CompareTo(Object obj)
		{
			TransactionID transactionID = (TransactionID)obj;
			// Part1 is a ushort, so this difference is exact.
			int result = m_Part1 - transactionID.Part1;
            // this is intended to be part1 as the short part, part 2 as the int part, then compare part2, then part1.
            if (result == 0)
            {
                // Comparing two unsigned ints can overflow, so the return value is a signed int anyway.
                result = (int)(m_Part2 - transactionID.Part2);
            }
            return result;
		}

		public static bool operator ==(TransactionID a, TransactionID b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(TransactionID a, TransactionID b)
		{
			return !a.Equals(b);
		}

		public override int GetHashCode()
		{
			return (int)(m_Part2 * 7 ^ (m_Part1 * 3));
		}

		public override string ToString()
		{
			// Prints Part1, then Part2, in hex: Part1 1 and Part2 42 give "0001:0000002A".
			return string.Format("{0:X4}:{1:X8}", m_Part1, m_Part2);
		}
	}
}
