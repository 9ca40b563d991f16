// Stands in for the profiler's data-transfer assembly: the licence level the user interface and
// the engine pass to the native profiler. The engine and the user interface of different
// versions name the same levels differently; the names below that share a value are one level.
namespace ZalriLio.Profiler.Transfer
{
	public enum LicenseType
	{
		/// <summary>No usable licence: profiling is refused.</summary>
		Unlicensed = 0,
		NoLicense = Unlicensed,
		/// <summary>A trial that is still running: everything is allowed.</summary>
		Evaluation = 1,
		Trial = Evaluation,
		TrialLicense = Evaluation,
		/// <summary>The standard edition: performance profiling without the professional features.</summary>
		Standard = 2,
		FreeLicense = Standard,
		PersonalEdition = Standard,
		Professional = 3,
		/// <summary>A trial that has ended, or an activation that was withdrawn.</summary>
		Expired = 4,
		Deactivated = Expired
	}
}
