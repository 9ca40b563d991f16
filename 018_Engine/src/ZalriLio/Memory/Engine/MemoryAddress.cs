/*
 * Holds a raw address as an unsigned 64-bit value so that 32-bit and 64-bit targets share one
 * type. Constructors and From factories convert signed inputs with a bit-preserving cast, and
 * comparisons work on the unsigned value. The paging helpers take page size and user space bounds
 * from an IMemoryConfiguration. Narrowing to IntPtr or int checks the high 32 bits only when the
 * current process is 32-bit.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public struct MemoryAddress
	{
		/// <summary>
		/// The only state; comparison, hashing and arithmetic all act on it as unsigned.
		/// </summary>
		private ulong value;

		public MemoryAddress(IntPtr ptr)
		{
			value = (ulong)ptr.ToInt64();
		}

		/// <summary>
		/// A negative int is sign-extended, so -1 yields the all-ones 64-bit value rather than
		/// 0xFFFFFFFF; the uint overload zero-extends instead.
		/// </summary>
		public MemoryAddress(int ptr)
		{
			value = (ulong)ptr;
		}

		public MemoryAddress(uint ptr)
		{
			value = (ulong)ptr;
		}

		public MemoryAddress(ulong ptr)
		{
			value = ptr;
		}

		public MemoryAddress(long ptr)
		{
			value = (ulong)ptr;
		}

		public static MemoryAddress FromInt32(int address)
		{
			return new MemoryAddress(address);
		}

		public static MemoryAddress FromUInt32(uint address)
		{
			return new MemoryAddress(address);
		}

		public static MemoryAddress FromIntPtr(nint address)
		{
			return new MemoryAddress(address);
		}

		public static MemoryAddress FromUInt64(ulong address)
		{
			return new MemoryAddress(address);
		}

		public static ulong ToUInt64(MemoryAddress address)
		{
			return address.value;
		}

		public static MemoryAddress FromInt64(long address)
		{
			return new MemoryAddress(address);
		}

		public static bool IsLessThan(MemoryAddress left, MemoryAddress right)
		{
			return left.value < right.value;
		}

		public static bool IsGreaterThan(MemoryAddress left, MemoryAddress right)
		{
			return left.value > right.value;
		}

		public static bool IsEqual(MemoryAddress left, MemoryAddress right)
		{
			return left.value == right.value;
		}

		public static bool IsNotEqual(MemoryAddress left, MemoryAddress right)
		{
			return left.value != right.value;
		}

		/// <summary>
		/// Subtracts as unsigned and then casts, so the result wraps to a signed delta: left 0x1000
		/// and right 0x3000 give -0x2000.
		/// </summary>
		public static long Difference(MemoryAddress left, MemoryAddress right)
		{
			return (long)(ToUInt64(left) - ToUInt64(right));
		}

		public override bool Equals(object obj)
		{
			if (!(obj is MemoryAddress))
			{
				return false;
			}
			MemoryAddress other = (MemoryAddress)obj;
			return value == other.value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public static bool IsLessThanOrEqual(MemoryAddress left, MemoryAddress right)
		{
			return left.value <= right.value;
		}

		public static bool IsGreaterThanOrEqual(MemoryAddress left, MemoryAddress right)
		{
			return left.value >= right.value;
		}

		/// <summary>
		/// Picks one of two format specifiers depending on whether the current process uses 4-byte
		/// pointers.
		/// </summary>
		public override unsafe string ToString()
		{
			if (sizeof(nint) == 4)
			{
				return string.Format(StringDecoder.Decode("ᒙᓡᓤᒙᓦ"), value.ToString(StringDecoder.Decode("ᓁᒡ")));
			}
			return string.Format(StringDecoder.Decode("ᒙᓡᓤᒙᓦ"), value.ToString(StringDecoder.Decode("ᓁᒚᒟ")));
		}

		/// <summary>
		/// Returns the last address inside the range, not one past it: base 0x1000 with extent
		/// 0x100 gives 0x10FF. An extent of zero is treated as one, so the result is the base
		/// itself, and a negative extent throws.
		/// </summary>
		public MemoryAddress GetEndAddress(long extent)
		{
			if (extent < 0)
			{
				throw new ArgumentException(TextWrapper.ToText(TextWrapper.FromText(StringDecoder.Decode("ᒮᓡᓝᓎᓗᓝᒉᓘᓏᒉᓊᓗᒉᓊᓍᓍᓛᓎᓜᓜᒉᓛᓊᓗᓐᓎᒉᓖᓞᓜᓝᒉᓋᓎᒉᓐᓛᓎᓊᓝᓎᓛᒉᓝᓑᓊᓗᒉᓘᓛᒉᓎᓚᓞᓊᓕᒉᓝᓘᒉᓣᓎᓛᓘᒗ"))));
			}
			return Offset((((extent > 0) ? extent : 1) - 1));
		}

		/// <summary>
		/// Positive offsets add and zero or negative offsets subtract the magnitude, so both wrap
		/// modulo 2^64 unless overflow checking is enabled.
		/// </summary>
		public MemoryAddress Offset(long offset)
		{
			if (offset > 0)
			{
				return new MemoryAddress(value + (ulong)offset);
			}
			return new MemoryAddress(value - (ulong)(-offset));
		}

		/// <summary>
		/// In a 32-bit process, an address with any high bit set throws OverflowException.
		/// Otherwise the low 32 bits pass through int, so 0xFFFFFFFF becomes an IntPtr of -1.
		/// </summary>
		public unsafe nint ToIntPtr()
		{
			if (sizeof(nint) == 4)
			{
				if (IsHighAddress())
				{
					throw new OverflowException();
				}
				return (IntPtr)(int)value;
			}
			return (IntPtr)(long)value;
		}

		/// <summary>
		/// Both branches keep only the low 32 bits; only the 32-bit process branch rejects high
		/// addresses first.
		/// </summary>
		public unsafe int ToInt32()
		{
			if (sizeof(nint) == 4)
			{
				if (IsHighAddress())
				{
					throw new OverflowException();
				}
				return (int)value;
			}
			return (int)value;
		}

		/// <summary>
		/// True when any of the upper 32 bits is set: 0x100000000 is high and 0xFFFFFFFF is low.
		/// </summary>
		public bool IsHighAddress()
		{
			return (value & 0xFFFFFFFF00000000uL) != 0L;
		}

		public bool IsLowAddress()
		{
			return !IsHighAddress();
		}

		/// <summary>
		/// Adds one page without aligning first: 0x1234 with 0x1000-byte pages gives 0x2234.
		/// </summary>
		public MemoryAddress NextPage(IMemoryConfiguration configuration)
		{
			return new MemoryAddress(value + (ulong)configuration.PageSize);
		}

		/// <summary>
		/// Takes the value modulo PageSize, so a page size of zero throws DivideByZeroException.
		/// </summary>
		public bool IsPageAligned(IMemoryConfiguration configuration)
		{
			return value % (ulong)(long)configuration.PageSize == 0;
		}

		/// <summary>
		/// Rounds down to the page start: 0x1234 with 0x1000-byte pages gives 0x1000.
		/// </summary>
		public MemoryAddress AlignDown(IMemoryConfiguration configuration)
		{
			ulong pageSize = (ulong)configuration.PageSize;
			if (IsPageAligned(configuration))
			{
				return new MemoryAddress(value);
			}
			return new MemoryAddress(value - value % pageSize);
		}

		/// <summary>
		/// Rounds up to the next boundary: 0x1234 gives 0x2000, while an already aligned 0x2000 is
		/// returned unchanged.
		/// </summary>
		public MemoryAddress AlignUp(IMemoryConfiguration configuration)
		{
			return IsPageAligned(configuration) ? this : this.AlignDown(configuration).Offset((long)configuration.PageSize);
		}

		/// <summary>
		/// Both bounds are inclusive, so the upper bound itself counts as user space.
		/// </summary>
		public bool IsInUserAddressSpace(IMemoryConfiguration configuration)
		{
			if (value < ToUInt64(configuration.UserAddressSpaceLowerBound))
			{
				return false;
			}
			if (value > ToUInt64(configuration.UserAddressSpaceUpperBound))
			{
				return false;
			}
			return true;
		}
	}
}
