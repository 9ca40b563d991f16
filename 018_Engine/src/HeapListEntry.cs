using ZalriLio.Memory.Engine;
using System;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// One heap from a Tool Help heap list. Its blocks are walked lazily by process and heap ID.
/// </summary>
internal class HeapListEntry : IHeapDescriptor
{
	#region Con/Destruction

	public HeapListEntry(IntPtr snapshot, ToolhelpNative.HeapList32 entry) 
	{
		_entry = entry;
		// Heap32First takes the process and heap IDs, not the snapshot handle, so blocks are read
		// from the live process.
		_heapBlocks = new HeapEntryCollection(snapshot, entry.processId, entry.heapId);
	}
	
	#endregion
	
	#region IHeapDescriptor Members

	public bool IsDefault
	{
		get
		{
			// Bit 1 is HF32_DEFAULT and bit 2 is HF32_SHARED in the Tool Help heap list flags.
			return (_entry.flags & 1) == 1;
		}
	}

	public bool IsShared
	{
		get
		{
			return (_entry.flags & 2) == 2;
		}
	}

	public IHeapEntries Entries
	{
		get
		{
			return _heapBlocks;
		}
	}

	#endregion

	#region Fields
	
	ToolhelpNative.HeapList32 _entry;
	HeapEntryCollection _heapBlocks; 

	#endregion
	
	#region HeapBlocks inner class

	internal class HeapEntryCollection : IHeapEntries, IEnumerable
	{
		#region IEnumerable Members

		/// <summary>
		/// Every enumeration gets its own struct and walk state, starting again from Heap32First.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new HeapEntryEnumerator(_snapshot, _processID, _heapID);
		}

		#endregion

		#region Con/Destruction

		public HeapEntryCollection(IntPtr snapshot, int processID, IntPtr heapID)
		{
			_snapshot = snapshot;
			_processID = processID;
			_heapID = heapID;
		}
		
		#endregion

		#region Info inner class

		internal class HeapEntryEnumerator : IEnumerator
		{
			#region IEnumerator Members

			public void Reset()
			{
				// The next MoveNext then restarts from the first block.
				_current = -1;
			}

			public object Current
			{
				get
				{
					// Reading before the first successful MoveNext throws. Each read wraps a copy
					// of the current struct.
					if (_current == -1) throw new InvalidOperationException();
					return new HeapEntry(_info);
				}
			}

			/// <summary>
			/// The first call uses Heap32First; later calls use Heap32Next on the same struct,
			/// which carries the walk position. A zero return ends the walk.
			/// </summary>
			public bool MoveNext()
			{
				int next = 0;
				if (_current == -1)
					next = ToolhelpNative.Heap32First(ref _info, _processID, _heapID);
                else
					next = ToolhelpNative.Heap32Next(ref _info);
				if (next == 0) return false;
				_current++;
				return true;
			}

			#endregion

			#region Con/Destruction

			public HeapEntryEnumerator(IntPtr snapshot, int processID, IntPtr heapID)
			{
				_info = new ToolhelpNative.HeapEntry32();
				// Tool Help requires the size field set to the struct's marshalled size before the
				// first call.
				_info.size = (IntPtr)Marshal.SizeOf(typeof(ToolhelpNative.HeapEntry32));
				_snapshot = snapshot;
				_processID = processID;
				_heapID = heapID;
			}
			
			#endregion

			#region Fields

			IntPtr _snapshot;
			int _current = -1;
			int _processID;
			IntPtr _heapID;
			ToolhelpNative.HeapEntry32 _info; 

			#endregion
		}
		
		#endregion

		#region Fields
		
		IntPtr _snapshot;
		int _processID;
		IntPtr _heapID;
		
		#endregion
	}
	
	#endregion
}
