using _DTE = EnvDTE._DTE;
using System;

namespace ZalriLio.Profiler.VSLaunch {
	/// <summary>
	/// Launch an instance of Visual Studio with a
	/// particular file.
	/// </summary>
	public interface IVisualStudioLauncher : IComparable<IVisualStudioLauncher>, IComparable {
		/// <summary>
		/// Version numbers exposed separately so launchers can be ordered through IComparable.
		/// </summary>
		int MajorVersionNumber { get; }
		int MinorVersionNumber { get; }
		string DisplayName { get; }
		string InstallDirectory { get; }
		string RunningObjectName { get; }
		/// <summary>
		/// Automation object for the editor instance that opens the file; its type is declared
		/// elsewhere.
		/// </summary>
		_DTE VSInstance { get; }
		string WindowCaption { get; }
		/// <summary>
		/// Opens sourceFile and moves to lineNumber in this editor instance.
		/// </summary>
		void Launch(string sourceFile, int lineNumber);
	}
}
