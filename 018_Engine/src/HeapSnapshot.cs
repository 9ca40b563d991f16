using ZalriLio.Memory.Engine;
using System;
using System.Collections;

/// <summary>
/// The heap list is fixed at the moment Attach takes the snapshot. Enumerating again walks that
/// same snapshot.
/// </summary>
public class HeapSnapshot : HeapSnapshotBase, IEnumerable, IDebugTarget, IDisposable
{
	#region IDebugTarget Members

	bool _isDisposed = false;
	bool _isAttached = false;
	int _processID = 0;
	IntPtr _snapshot = IntPtr.Zero;

	public bool Attach(int processID)
	{
		if (_isAttached) return false;

		_isAttached = true;
		_processID = processID;
		
		RefreshHeapList();
		
		return true;
	}

	public bool IsAttached
	{
		get
		{
			return _isAttached;
		}
	}

	/// <summary>
	/// Only the attach state is cleared. The snapshot handle stays open until Dispose.
	/// </summary>
	public void Detach()
	{
		if (!_isAttached) return;

		_isAttached = false;
		_processID = 0;
	}

	/// <summary>
	/// Each enumeration starts a new walk over the current snapshot handle.
	/// </summary>
	public System.Collections.IEnumerator GetEnumerator()
	{
		return new HeapListEnumerator(_snapshot);
	}
	#endregion

	#region IDisposable Members

	public void Dispose()
	{
		ReleaseResources(true);
	}

	/// <summary>
	/// The handle is closed only when disposing. The flag makes repeat calls no-ops.
	/// </summary>
	protected void ReleaseResources(bool disposing)
	{
		if(!_isDisposed)
		{
			if(disposing)
			{
				RemoveHeapList();
			}

			_isDisposed = true;
		}
	}

	#endregion

	#region Worker Methods

	void RefreshHeapList()
	{
		RemoveHeapList();
		// Flag 1 is TH32CS_SNAPHEAPLIST. Any earlier snapshot is closed first so handles don't
		// accumulate.
		_snapshot = ToolhelpNative.CreateToolhelp32Snapshot(1, _processID);
	}

	void RemoveHeapList()
	{
		if (_snapshot != IntPtr.Zero)
		{
			ToolhelpNative.CloseHandle(_snapshot);
			_snapshot = IntPtr.Zero;
		}
	}


	#endregion

	#region Enumerator inner class
	
	private class HeapListEnumerator : IEnumerator
	{
		#region IEnumerator Members
								
		public void Reset()
		{
			_current = -1;
		}
		
		public object Current
		{
			get
			{
				if (_current == -1) throw new InvalidOperationException();
				// Each read builds a new HeapListEntry from a copy of the current list entry.
				return new HeapListEntry(_snapshot, _entry);
			}
		}
		
		/// <summary>
		/// The first call uses Heap32ListFirst and later calls use Heap32ListNext. A zero return
		/// ends the walk.
		/// </summary>
		public bool MoveNext()
		{
			if (_current == -1)
			{
				if (ToolhelpNative.Heap32ListFirst(_snapshot, ref _entry) == 0)
					return false;
			}
            else if (ToolhelpNative.Heap32ListNext(_snapshot, ref _entry) == 0)
				return false;
			
			_current++;
			return true;
		}
		
		#endregion

		#region Con/Destruction
					
		public HeapListEnumerator(IntPtr snapshot) 
		{
			_entry = new ToolhelpNative.HeapList32();
			// The size must equal the marshalled struct size before Heap32ListFirst is called.
			_entry.size = (IntPtr)System.Runtime.InteropServices.Marshal.SizeOf(typeof(ToolhelpNative.HeapList32));
			_snapshot = snapshot;
		}
		
		#endregion
					
		#region Fields
		
		IntPtr _snapshot;
		int _current = -1;
		ToolhelpNative.HeapList32 _entry; 
		
		#endregion
	}

	#endregion

}
