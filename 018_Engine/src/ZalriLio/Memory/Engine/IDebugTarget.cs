/*
 * Attach takes a process ID and reports success as a bool; IsAttached and Detach cover the rest of
 * the connection state.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public interface IDebugTarget : IDisposable
	{
		bool Attach(int processID);

		bool IsAttached
		{
			get;
		}

		void Detach();
	}
}
