using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Profiler.Engine.Performance
{
	/// <summary>
	/// Represents a thread within the profiled process.
	/// </summary>
	public sealed class ThreadInfo
	{
		private readonly ulong threadId;
		private string name = "New_CLR_Thread";
		private ProfiledMethodInfos methodCalls = new ProfiledMethodInfos();
		private CallChain callChain = new CallChain();
		private Stack callStack = new Stack();
		private Dictionary<ulong, int> functionsCalled = new Dictionary<ulong, int>();
		private ThreadState state = new ThreadState(-1,-1,-1);

		public ThreadInfo(ulong id, string name)
		{
			this.threadId = id;
			// A null name keeps the placeholder, which Description turns into "CLR thread <id>".
			if (name!=null)
				this.name = name;
		}

		/// <summary>
		/// Name of the thread. Since not all threads can be named
		/// (according to the profiling API) - this returns
		/// 'CLR thread xx' if the name is not set.
		/// </summary>
		public string Description
		{
			get
			{
				if (name=="New_CLR_Thread")
					return string.Format("CLR thread {0}",threadId);
				else
					return name;
			}
		}

		/// <summary>
		/// The ID of the thread within the OS.
		/// </summary>
		public ulong ID
		{
			get{return threadId;}
		}

		/// <summary>
		/// The state of the thread, records the last valid point that the thread
		/// was in, could be used to resume from a pause.
		/// </summary>
		public ThreadState State
		{
			get{return state;}
		}

		/// <summary>
		/// Method calls table for this thread, identical structure to the one found
		/// in <see cref="PerformanceResults"/> but contains timings for this thread
		/// only.
		/// </summary>
		public ProfiledMethodInfos ProfiledMethodInfos
		{
			get{return methodCalls;}
			set{methodCalls = value;}
		}

		/// <summary>
		/// Call chain object for the methods called by this thread.
		/// Contains identical structure to the one returned in <see cref="PerformanceResults"/>
		/// </summary>
		public CallChain CallChain
		{
			get{return callChain;}
			set{callChain = value;}
		}

		/// <summary>
		/// Call stack of methods. Entering a method pushes data onto the stack,
		/// exiting a method pops it from the stack. This occurs as each 
		/// method is entered and exited, so is used to record exact methods on
		/// a per-thread basis.
		/// </summary>
		public Stack CallStack
		{
			get{return callStack;}
		}

		/// <summary>
		/// Dictionary mapping function ID's to invoke counts.
		/// </summary>
		public Dictionary<ulong, int> FunctionCount
		{
			get{return functionsCalled;}
		}

		public void CloseCallStack(ulong exitTime)
		{
		}

		internal string Name
		{
			get { return name; }
			set { name = value; }
		}
	}

	/// <summary>
	/// Hashtable keyed on thread ID, mapping to <see cref="ThreadInfo"/>.
	/// Contains special override of <see cref="ThreadInfos.Add"/> that checks for
	/// duplicate thread names.
	/// </summary>
	public sealed class ThreadInfos : System.Collections.Generic.Dictionary<ulong,ThreadInfo>
	{
		/// <summary>
		/// Hashtable for duplicate thread name checking
		/// </summary>
		private Hashtable threadNames = new Hashtable();

		internal ThreadInfos()
		{

		}

		/// <summary>
		/// Overload of the hashtable Add() method, to add the thread info
		/// in the old way, but also check at the same time for threads with
		/// duplicate names. Thread names are made unique by appending a number
		/// to the end. This fixes problems with the GUI TreeView control which
		/// requires unique names within a node to allow user selection.
		/// </summary>
		/// <param name="value">Info about the thread to be added</param>
		public void Add(ThreadInfo value)
		{
			Add(value.ID, value);
		}

		public void Add(ulong key, ThreadInfo value)
		{
			base.Add(key, value);
			CheckDuplicateThreadNames(value);
		}
	
		/// <summary>
		/// Run when a <see cref="ThreadInfo"/> object is added to the
		/// hashtable, checks for duplicates and handles renaming.
		/// The thread names table is also updated.
		/// </summary>
		/// <param name="info"></param>
		private void CheckDuplicateThreadNames(ThreadInfo info)
		{
			// ignore the default name...
			if (info.Name == "New_CLR_Thread")
			{
				return;
			}

			// Only the first thread with a name is recorded under the plain name; the numbered
			// copies are recorded under separate keys.
			if (threadNames[info.Name]!=null)	// key exists
			{
				// create a unique name by appending 2, 3...
				int count=2;

				while(true)
				{
					string uniqueName = string.Format( "{0} ({1})", info.Name, count );
					// This key is stored alongside the display name, so the display name is also
					// checked against real thread names that already end in " (2)".
					string uniqueKey = string.Format("{0}¬_¬_¬_¬{1}", info.Name, count);

					if (threadNames[uniqueKey] == null && threadNames[uniqueName] == null)
					{
						info.Name = uniqueName;
						threadNames[uniqueKey] = true;
						threadNames[uniqueName] = true;
						return;
					}
					count++;
				}
			}
			else
			{
				threadNames[info.Name]=true;
			}
		}

		/// <summary>
		/// Both tables are cleared together so later names do not count as duplicates of threads
		/// that are gone.
		/// </summary>
		internal void Reset()
		{
			threadNames.Clear();
			this.Clear();
		}
	}
}
