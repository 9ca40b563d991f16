/*
 * Beyond attaching, the engine holds a symbol path and runs text commands whose output arrives
 * through the TextOut event. It has flags for silence, echoing, verbose symbol loading and process
 * suspension, and returns CLR and process heap usage.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public interface IDebuggerEngine : IDebugTarget, IDisposable
	{
		string SymbolPath
		{
			get;
			set;
		}

		event TextOutEventHandler TextOut;

		string SetTextOutMarker();

		string ClearTextOutMarker();

		bool Silent
		{
			get;
			set;
		}

		bool SilentAttachDetach
		{
			get;
			set;
		}

		bool EchoToConsole
		{
			get;
			set;
		}

		bool VerboseSymbolLoad
		{
			get;
			set;
		}

		bool SuspendProcess
		{
			get;
			set;
		}

		void Execute(string command);

		IClrMemoryUsage GetCLRMemoryUsage();

		HeapSnapshotBase GetProcessHeapMemoryUsage(bool detailed);
	}
}
