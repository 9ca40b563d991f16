/*
 * Represents a Windows Server 2003 system that is always flagged as a server OS, with bitness from
 * the caller; its text is the edition's display name followed by the base version text in
 * parentheses.
 */
using ZalriLio.Profiler.OS;

internal class WindowsServer2003OsVersion : WindowsOsVersionBase, IWindowsServer2003Version
{
	private readonly WindowsServer2003Edition _edition;

	public WindowsServer2003OsVersion(int majorVersion, int minorVersion, int bitness,
	                                  WindowsServer2003Edition edition)
		: base(majorVersion, minorVersion, bitness, true)
	{
		_edition = edition;
	}

	public WindowsServer2003Edition Edition
	{
		get { return _edition; }
	}

	public override string ToString()
	{
		return string.Format("{0} ({1})", WindowsServer2003EditionHelper.ToString(Edition), base.ToString());
	}
}
