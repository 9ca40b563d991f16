namespace ZalriLio.Profiler.Util
{
	/// <summary>
	/// Application types
	/// </summary>
	public enum AppType
	{
		Desktop =0,
		Web,
		WebDev,
		COMPlus,
		Service
	}
}
