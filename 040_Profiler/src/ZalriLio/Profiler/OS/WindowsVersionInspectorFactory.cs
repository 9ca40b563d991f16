namespace ZalriLio.Profiler.OS
{
	/// <summary>
	/// Creates <see cref="IWindowsVersionInspector"/>s.
	/// </summary>
	public class WindowsVersionInspectorFactory : AbstractWindowsVersionInspectorFactory
	{
		/// <summary>
		/// Returns a new <see cref="IWindowsVersionInspector"/> on each invocation.
		/// </summary>
		public override IWindowsVersionInspector CreateWindowsVersionInspector()
		{
			// A new inspector is built on every call; no instance is cached or shared between
			// callers.
			return new WindowsVersionInspector();
		}
	}
}
