namespace ZalriLio.Profiler.OS
{
	/// <summary>
	/// Creates <see cref="IWindowsVersionInspector"/>s.
	/// </summary>
	public abstract class AbstractWindowsVersionInspectorFactory : IWindowsVersionInspectorFactory
	{
		/// <summary>
		/// Returns a new <see cref="IWindowsVersionInspector"/> on each invocation
		/// </summary>
		public abstract IWindowsVersionInspector CreateWindowsVersionInspector();
	}
}
