/*
 * Groups a process list, a memory configuration and a virtual memory view behind one attachable,
 * disposable debug target.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public interface IDebugSession : IDebugTarget, IDisposable
	{
		IProcessList RunningProcesses
		{
			get;
		}

		IMemoryConfiguration MemoryConfiguration
		{
			get;
		}

		IVirtualMemory VirtualMemory
		{
			get;
		}
	}
}
