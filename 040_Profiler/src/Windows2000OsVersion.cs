/*
 * Describes a Windows 2000 system, always as 32-bit, and prefixes the base version text with the
 * edition's display name.
 */
using ZalriLio.Profiler.OS;

internal class Windows2000OsVersion : WindowsOsVersionBase, IWindows2000Version
{
	private readonly Windows2000Edition _edition;

	/// <summary>
	/// Every edition except Professional and Unknown is treated as a server, so an Unknown edition
	/// reports a non-server OS.
	/// </summary>
	public Windows2000OsVersion(int majorVersion, int minorVersion, Windows2000Edition edition)
		: base(majorVersion, minorVersion, 32, edition != Windows2000Edition.Professional && edition != Windows2000Edition.Unknown)
	{
		_edition = edition;
	}

	public Windows2000Edition Edition
	{
		get { return _edition; }
	}

	public override string ToString()
	{
		return string.Format("{0} ({1})", Windows2000EditionHelper.ToString(Edition), base.ToString());
	}

}
