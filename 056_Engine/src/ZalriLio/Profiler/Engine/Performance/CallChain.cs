using System.Collections.Generic;

namespace ZalriLio.Profiler.Engine.Performance
{
	/// <summary>
	/// One caller-to-callee link the profiler recorded for a thread.
	/// </summary>
	public sealed class CallChainItem
	{
		private readonly ulong calledMethodId;
		private readonly ulong callingMethodId;
		private readonly bool inlined;

		public CallChainItem(ulong calledMethodId, ulong callingMethodId, bool inlined)
		{
			this.calledMethodId = calledMethodId;
			this.callingMethodId = callingMethodId;
			this.inlined = inlined;
		}

		public ulong CalledMethodID
		{
			get { return calledMethodId; }
		}

		public ulong CallingMethodID
		{
			get { return callingMethodId; }
		}

		/// <summary>True when the JIT inlined the called method into its caller.</summary>
		public bool Inlined
		{
			get { return inlined; }
		}
	}

	/// <summary>
	/// The call links of a thread, in the order they were read.
	/// </summary>
	public sealed class CallChain : List<CallChainItem>
	{
	}
}
