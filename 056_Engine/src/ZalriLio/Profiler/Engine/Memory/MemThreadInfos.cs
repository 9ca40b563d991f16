using System;
using System.Collections;

namespace ZalriLio.Profiler.Engine.Memory
{
	/// <summary>
	/// This class represents a collection of <see cref="MemThreadInfo"/> objects.
	/// </summary>
	/// <remarks>
	/// This class and its children have members that can not be listed here. Please refer to the "Members of the 
	/// ZalriLio.Profiler.Engine.Memory Namespace" page for more documentation about the available methods and 
	/// properties of this class.
	/// </remarks>
    public sealed class MemThreadInfos : BaseInfos
	{
		#region Constructor
		internal MemThreadInfos()
		{
		}
		#endregion

		internal void InitializeSize(int size)
		{
			Items = new Hashtable(size);
		}

		#region Internal properties/methods
		/// <summary>
		/// Duplicate thread ids are ignored and the first one is kept.
		/// </summary>
		internal void Add(MemThreadInfo threadInfo)
		{
			if (! this.Items.ContainsKey(threadInfo.ThreadId))
			{
				this.Items.Add(threadInfo.ThreadId, threadInfo);
			}
		}

		internal MemThreadInfo GetThreadInfo(uint threadId)
		{
			// The internal lookup returns a new, unstored placeholder on a miss, while the public
			// indexer returns null.
			MemThreadInfo threadInfo = (MemThreadInfo) Items[threadId];
			if (threadInfo == null)
			{
				threadInfo = MemThreadInfo.Create(threadId);
			}
			return threadInfo;
		}
		#endregion

		#region Public properties/methods

		/// Indexer
		public MemThreadInfo this[UInt32 threadId]
		{
			get
			{
                return (MemThreadInfo)Items[threadId];
			}
		}
		#endregion

	}
}
