/*
 * Represents a Windows XP system that is never flagged as a server, with bitness from the caller,
 * shown as the edition name followed by the base version text in parentheses.
 */
using ZalriLio.Profiler.OS;

internal class WindowsXpOsVersion : WindowsOsVersionBase, IWindowsXPVersion
{
	private readonly WindowsXPEdition _edition;

	public WindowsXpOsVersion(int majorVersion, int minorVersion, int bitness, WindowsXPEdition edition)
		: base(majorVersion, minorVersion, bitness, false)
	{
		_edition = edition;
	}

	public WindowsXPEdition Edition
	{
		get { return _edition; }
	}

	public override string ToString()
	{
		return string.Format("{0} ({1})", WindowsXPEditionHelper.ToString(Edition), base.ToString());
	}
}
