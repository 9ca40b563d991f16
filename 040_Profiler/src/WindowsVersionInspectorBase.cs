/*
 * Abstract base that leaves GetWindowsOsVersion to subclasses and adds no behavior.
 */
using ZalriLio.Profiler.OS;

abstract class WindowsVersionInspectorBase : IWindowsVersionInspector
{
	public abstract IWindowsOsVersion GetWindowsOsVersion();
}
