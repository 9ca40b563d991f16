/*
 * Holds a Windows 6 version whose bitness and server flag come from the caller, and renders it as
 * the edition name followed by the base version text in parentheses.
 */
using ZalriLio.Profiler.OS;

internal class Windows6OsVersion : WindowsOsVersionBase, IWindows6Version
{
	private readonly Windows6Edition _edition;

	public Windows6OsVersion(int majorVersion, int minorVersion, int bitness, bool isServerOS, Windows6Edition edition)
		: base(majorVersion, minorVersion, bitness, isServerOS)
	{
		_edition = edition;
	}

	public Windows6Edition Edition
	{
		get { return _edition; }
	}

	public override string ToString()
	{
		return string.Format("{0} ({1})", Windows6EditionHelper.ToString(Edition), base.ToString());
	}
}
