/*
 * Stores the version numbers, bitness and server flag that the per-edition Windows version classes
 * share, all fixed at construction; the subclasses wrap this class's ToString text in parentheses
 * after their edition name.
 */
using System.Text;
using ZalriLio.Profiler.OS;

internal abstract class WindowsOsVersionBase : IWindowsOsVersion
{
	private readonly int _majorVersion;
	private readonly int _minorVersion;
	private readonly int _bitness;
	private readonly bool _isServerOS;

	/// <summary>
	/// Creates an instance.
	/// </summary>
	/// <param name="bitness">Should be less than 32 if bitness is unknown</param>
	protected WindowsOsVersionBase(int majorVersion, int minorVersion, int bitness, bool isServerOS)
	{
		_majorVersion = majorVersion;
		_minorVersion = minorVersion;
		_bitness = bitness;
		_isServerOS = isServerOS;
	}

	public int MajorVersion
	{
		get { return _majorVersion; }
	}

	public int MinorVersion
	{
		get { return _minorVersion; }
	}

	public bool IsBitnessKnown
	{
		// Any value under 32 counts as unknown, so a bitness of 0 or 16 yields false.
		get { return (Bitness >= 32); }
	}

	/// <summary>
	/// 32 or 64 where 0 means unknown
	/// </summary>
	public int Bitness
	{
		get { return _bitness; }
	}

	public bool IsServerOS
	{
		get { return _isServerOS; }
	}

	public override string ToString()
	{
		// For major 5, minor 1, bitness 64 and a server OS this builds "5.1 64-bit Server", while
		// a bitness of 0 gives "5.1 Unknown bitness".
		var result = new StringBuilder();
		result.Append(MajorVersion);
		result.Append('.');
		result.Append(MinorVersion);
		result.Append(' ');
		result.Append(IsBitnessKnown ? string.Format("{0}-bit", Bitness) : "Unknown bitness");
		if (IsServerOS)
		{
			result.Append(" Server");
		}

		return result.ToString();
	}
}
