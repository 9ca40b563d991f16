namespace ZalriLio.Memory.Engine
{
	/// <summary>
	/// A raw 64-bit value read from a page table entry, such as a physical address.
	/// </summary>
	public struct AddressValue
	{
		private ulong value;

		public AddressValue(long value)
		{
			this.value = (ulong)value;
		}

		public AddressValue(ulong value)
		{
			this.value = value;
		}

		public static ulong ToUInt64(AddressValue address)
		{
			return address.value;
		}

		public override string ToString()
		{
			return string.Format("0x{0}", value.ToString("X16"));
		}
	}
}
