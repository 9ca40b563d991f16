namespace Reflector.CodeModel.Assembly
{
	/// <summary>
	/// Element type codes of metadata signatures, constants and custom attribute blobs
	/// (ECMA-335 II.23.1.16); the reader casts the byte or compressed integer it reads to this.
	/// </summary>
	internal enum ElementType
	{
		End = 0x00,
		Void = 0x01,
		Boolean = 0x02,
		Char = 0x03,
		SByte = 0x04,
		Byte = 0x05,
		Int16 = 0x06,
		UInt16 = 0x07,
		Int32 = 0x08,
		UInt32 = 0x09,
		Int64 = 0x0a,
		UInt64 = 0x0b,
		Single = 0x0c,
		Double = 0x0d,
		String = 0x0e,
		Pointer = 0x0f,
		ByReference = 0x10,
		ValueType = 0x11,
		Class = 0x12,
		TypeParameter = 0x13,
		Array = 0x14,
		GenericTypeInstance = 0x15,
		TypedReference = 0x16,
		IntPtr = 0x18,
		UIntPtr = 0x19,
		FunctionPointer = 0x1b,
		Object = 0x1c,
		SzArray = 0x1d,
		MethodParameter = 0x1e,
		RequiredModifier = 0x1f,
		OptionalModifier = 0x20,
		Sentinel = 0x41,
		Pinned = 0x45,
		Type = 0x50,
		TaggedObject = 0x51,
		Enumeration = 0x55,
	}
}
