/// <summary>
/// An empty internal class with only a public no-argument constructor.
/// </summary>
internal class ZalriLio_ObfuscationIndicator_Obfuscated
{
	public ZalriLio_ObfuscationIndicator_Obfuscated()
	{
	}
}
