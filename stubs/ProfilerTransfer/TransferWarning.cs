// Stand-in for the profiler transfer library's TransferWarning: an error event from the profiler
// core that the window shows as a warning and profiling goes on (the other errors stop it).
using System;

namespace ZalriLio.Profiler.Transfer
{
	public class TransferWarning : Exception
	{
		public TransferWarning(string message) : base(message) { }
	}
}
