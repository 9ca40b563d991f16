namespace Reflector.CodeModel.Assembly
{
	/// <summary>
	/// IL opcode values as the method body reader stores them: one-byte codes as they are, two-byte
	/// codes as 0xFE00 plus the second byte.
	/// </summary>
	internal enum ILCode
	{
		Box = 0x008C,
		Call = 0x0028,
		Calli = 0x0029,
		Callvirt = 0x006F,
		Castclass = 0x0074,
		Constrained = 0xFE16,
		Cpobj = 0x0070,
		Initobj = 0xFE15,
		Isinst = 0x0075,
		Jmp = 0x0027,
		Ldelem = 0x00A3,
		Ldelema = 0x008F,
		Ldfld = 0x007B,
		Ldflda = 0x007C,
		Ldftn = 0xFE06,
		Ldobj = 0x0071,
		Ldsfld = 0x007E,
		Ldsflda = 0x007F,
		Ldtoken = 0x00D0,
		Ldvirtftn = 0xFE07,
		Mkrefany = 0x00C6,
		Newarr = 0x008D,
		Newobj = 0x0073,
		Refanyval = 0x00C2,
		Sizeof = 0xFE1C,
		Stelem = 0x00A4,
		Stfld = 0x007D,
		Stobj = 0x0081,
		Stsfld = 0x0080,
		Unbox = 0x0079,
		Unbox_Any = 0x00A5,
	}
}
