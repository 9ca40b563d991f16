using System.Reflection;

namespace ZalriLio.Profiler.Application
{
	/// <summary>
	/// Provides static methods for finding this application's name.
	/// </summary>
	public static class AppNameFinder
	{
		/// <summary>
		/// Gets the name of the application with its version appended
		/// </summary>
		/// <value>The name of the application, with its version number appended</value>
		public static string AppName
		{
			get
			{
				// GetEntryAssembly returns null when the process was not started from a managed
				// executable, and then the name has no version suffix.
				Assembly entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly == null)
				{
					return AppNameMinusVersion;
				}
				else
				{
					// Only the major version is appended. For example, title "Profiler" with
					// version 5.2.1 gives "Profiler 5".
					return AppNameMinusVersion + " " + entryAssembly.GetName().Version.Major;
				}
			}
		}
		/// <summary>
		/// Gets the name of the application, no version number appended
		/// </summary>
		/// <value>The name of the application</value>
		public static string AppNameMinusVersion
		{
			get
			{
				Assembly entryAssembly = Assembly.GetEntryAssembly();
				if (entryAssembly == null)
				{
					return "Null Application";
				}
				else
				{
					// The entry assembly must carry an AssemblyTitleAttribute; without one the [0]
					// index throws IndexOutOfRangeException.
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)
					entryAssembly.GetCustomAttributes(
						typeof(AssemblyTitleAttribute), true)[0];
					return titleAttribute.Title;
				}
			}
		}
	}
}
