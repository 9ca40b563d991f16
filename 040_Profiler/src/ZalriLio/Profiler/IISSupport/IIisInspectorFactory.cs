namespace ZalriLio.Profiler.IISSupport
{
	/// <summary>
	/// This factory object wraps up some switching logic that can be used to determine the correct inspector
	/// mechanism.
	/// </summary>
	public interface IIisInspectorFactory
	{
        /// <summary>
        /// Creates an IIS inspector that will operate based on the information provided by the operating system.
        /// </summary>
		IIisInspector CreateIisInspector();
	}
}
