namespace Reflector.CodeModel.Memory
{
	/// <summary>
	/// Flag bits an event declaration keeps, as the Event table row holds them (ECMA-335 II.23.1.4).
	/// </summary>
	internal enum EventFlags : ushort
	{
		SpecialName = 0x0200,
		RuntimeSpecialName = 0x0400,
	}
}
