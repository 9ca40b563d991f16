namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// Describes the windows version, including the major/minor version, bitness,
    /// and general edition type.
    /// </summary>
	public interface IWindowsOsVersion
	{
		int MajorVersion { get; }
		int MinorVersion { get; }
		bool IsBitnessKnown { get; }
		int Bitness { get; }
        bool IsServerOS { get; }
	}
}
