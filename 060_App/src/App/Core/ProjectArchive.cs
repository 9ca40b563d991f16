/*
 * Wraps a COM compound file through hand-declared IStorage and IEnumSTATSTG interfaces. Create and
 * Open call the ole32 entry points, turn a failing HRESULT into an IOException carrying the system
 * message, and wrap the native storage. Instances then open child streams as ComStream and child
 * storages as further ProjectArchive objects. They also list their elements as a
 * StorageElementCollection and commit, revert, rename or delete. Instance members throw
 * ObjectDisposedException once Dispose has released the storage, and instanceCount tracks the
 * wrappers still alive.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace App.Core
{
	internal class ProjectArchive : IDisposable
	{
		/// <summary>
		/// COM dispatches by declaration order, so these members must stay in IStorage's slot order
		/// whatever their names. The first and third slots create a stream or storage; the second
		/// and fourth open an existing one. Failing HRESULTs surface as COMException because no
		/// member preserves its signature.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("0000000B-0000-0000-C000-000000000046")]
		private interface INativeStorage
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			IStream OpenStream([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.U4)] int mode, [In][MarshalAs(UnmanagedType.U4)] int reserved1, [In][MarshalAs(UnmanagedType.U4)] int reserved2);

			[return: MarshalAs(UnmanagedType.Interface)]
			IStream OpenStreamRaw([In][MarshalAs(UnmanagedType.BStr)] string name, nint reserved1, [In][MarshalAs(UnmanagedType.U4)] int mode, [In][MarshalAs(UnmanagedType.U4)] int reserved2);

			[return: MarshalAs(UnmanagedType.Interface)]
			INativeStorage OpenSubStorage([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.U4)] int mode, [In][MarshalAs(UnmanagedType.U4)] int reserved1, [In][MarshalAs(UnmanagedType.U4)] int reserved2);

			[return: MarshalAs(UnmanagedType.Interface)]
			INativeStorage OpenSubStorageRaw([In][MarshalAs(UnmanagedType.BStr)] string name, nint priority, [In][MarshalAs(UnmanagedType.U4)] int mode, nint exclude, [In][MarshalAs(UnmanagedType.U4)] int reserved);

			void CopyTo(int excludeCount, [In][MarshalAs(UnmanagedType.LPArray)] Guid[] excludeIids, nint excludeNames, [In][MarshalAs(UnmanagedType.Interface)] INativeStorage destination);

			void MoveElement([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.Interface)] INativeStorage destination, [In][MarshalAs(UnmanagedType.BStr)] string newName, [In][MarshalAs(UnmanagedType.U4)] int flags);

			void Commit(int commitFlags);

			void Revert();

			void EnumElements([In][MarshalAs(UnmanagedType.U4)] int reserved1, nint reserved2, [In][MarshalAs(UnmanagedType.U4)] int reserved3, [MarshalAs(UnmanagedType.Interface)] out object enumerator);

			void DestroyElement([In][MarshalAs(UnmanagedType.BStr)] string name);

			void RenameNativeElement([In][MarshalAs(UnmanagedType.BStr)] string oldName, [In][MarshalAs(UnmanagedType.BStr)] string newName);

			void SetElementTimes([In][MarshalAs(UnmanagedType.BStr)] string name, [In] ElementPair creationTime, [In] ElementPair accessTime, [In] ElementPair modificationTime);

			void SetClass([In] ref Guid clsid);

			void SetStateBits(int stateBits, int mask);

			void Stat(out STATSTG stat, int statFlag);
		}

		/// <summary>
		/// Next reports S_FALSE, not an error, when fewer elements remain, so callers stop on the
		/// fetched count rather than on an exception.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("0000000d-0000-0000-C000-000000000046")]
		public interface IStatStgEnumerator
		{
			void Next([In][MarshalAs(UnmanagedType.U4)] int count, out STATSTG element, ref uint fetched);

			void Skip([In][MarshalAs(UnmanagedType.U4)] int count);

			void Reset();

			void Clone([Out][MarshalAs(UnmanagedType.LPArray)] IStatStgEnumerator[] clones);
		}

		/// <summary>
		/// Two 32-bit fields laid out like a FILETIME, matching the SetElementTimes slot.
		/// </summary>
		private struct ElementPair
		{
			public readonly int First;

			public readonly int Second;
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		internal static extern int FormatMessage(int flags, nint source, int messageId, int languageId, StringBuilder buffer, int size, nint arguments);

		[DllImport("ole32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
		private static extern int StgOpenStorage(string name, nint priority, int mode, nint exclude, int reserved, [In, Out] ref INativeStorage storage);

		[DllImport("ole32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
		private static extern int StgCreateDocfile(string name, int mode, int reserved, [In, Out] ref INativeStorage storage);

		private const int StgmDirect = 0;

		private const int StgmSimple = 134217728;

		private const int StgmRead = 0;

		private const int StgmWrite = 1;

		private const int StgmReadWrite = 2;

		private const int StgmShareDenyNone = 64;

		private const int StgmShareDenyRead = 48;

		private const int StgmShareDenyWrite = 32;

		private const int StgmShareExclusive = 16;

		private const int StgmPriority = 262144;

		private const int StgmDeleteOnRelease = 67108864;

		private const int StgmCreate = 4096;

		private const int StgmConvert = 131072;

		private const int StgmFailIfThere = 0;

		private const int StgmNoScratch = 1048576;

		private const int StgmNoSnapshot = 2097152;

		private const int StgmDirectSwmr = 4194304;

		/// <summary>
		/// StgmCreate | StgmShareExclusive | StgmReadWrite, that is 4096 + 16 + 2; creating
		/// replaces an existing element of the same name.
		/// </summary>
		private const int CreateReadWriteExclusive = 4114;

		/// <summary>
		/// StgmShareExclusive | StgmReadWrite, that is 16 + 2, which opens only what already
		/// exists.
		/// </summary>
		private const int ReadWriteExclusive = 18;

		private static readonly ResourceStrings resourceStrings;

		/// <summary>
		/// Counts live wrappers: raised in the constructor and lowered once in Dispose.
		/// </summary>
		private static int instanceCount;

		private INativeStorage storage;

		public Guid Clsid
		{
			get
			{
				return GetStat().Clsid;
			}
			set
			{
				EnsureNotDisposed();
				storage.SetClass(ref value);
			}
		}

		public int State
		{
			get
			{
				return GetStat().State;
			}
			set
			{
				EnsureNotDisposed();
				// The mask int.MaxValue covers every bit except the sign bit, so bit 31 of the
				// state is never changed here.
				storage.SetStateBits(value, int.MaxValue);
			}
		}

		static ProjectArchive()
		{
			// Localized messages, used for the file-not-found text in Open.
			resourceStrings = AppHost.CreateResourceStrings("ComStorage");
		}

		private ProjectArchive(INativeStorage pStorage)
		{
			storage = pStorage;
			Interlocked.Increment(ref instanceCount);
		}

		public void Dispose()
		{
			if (storage != null)
			{
				// Releases until the runtime wrapper's count reaches zero so the native storage is
				// freed now. Nulling the field makes a second Dispose do nothing.
				while (Marshal.ReleaseComObject(storage) != 0)
				{
				}
				storage = null;
				GC.SuppressFinalize(this);
				Interlocked.Decrement(ref instanceCount);
			}
		}

		public void CommitAndDispose()
		{
			EnsureNotDisposed();
			// Commit comes first here; plain Dispose releases without committing.
			storage.Commit(0);
			Dispose();
		}

		public StorageElementCollection EnumerateElements()
		{
			EnsureNotDisposed();
			storage.EnumElements(0, IntPtr.Zero, 0, out var ppunk);
			IStatStgEnumerator obj = (IStatStgEnumerator)ppunk;
			ArrayList arrayList = new ArrayList();
			STATSTG[] array;
			uint pceltFetched;
			// Fetches one STATSTG per call, with the fetched count preset to 1, and stops at the
			// first call that returns none. The enumerator is then released fully.
			do
			{
				array = new STATSTG[1];
				pceltFetched = 1u;
				obj.Next(1, out array[0], ref pceltFetched);
				if (pceltFetched == 1)
				{
					arrayList.Add(array[0]);
				}
			}
			while (pceltFetched == 1);
			StorageElementCollection result = StorageElementCollection.FromStatStgList(arrayList);
			while (Marshal.ReleaseComObject(obj) != 0)
			{
			}
			return result;
		}

		public bool HasStream(string name)
		{
			foreach (StorageElement element in EnumerateElements())
			{
				// Kind is the raw STATSTG type cast to OperationState, so this matches the type
				// value that Running carries. Each call runs a full enumeration.
				if (element.Name == name && element.Kind == OperationState.Running)
				{
					return true;
				}
			}
			return false;
		}

		public bool HasStorage(string name)
		{
			foreach (StorageElement element in EnumerateElements())
			{
				if (element.Name == name && element.Kind == OperationState.Started)
				{
					return true;
				}
			}
			return false;
		}

		public Stream OpenStream(string name)
		{
			EnsureNotDisposed();
			// Uses the creating slot with create, read-write and exclusive mode, so an existing
			// stream of this name is replaced by an empty one.
			return new ComStream(storage.OpenStream(name, CreateReadWriteExclusive, 0, 0));
		}

		public ProjectArchive OpenSubStorage(string name)
		{
			EnsureNotDisposed();
			return Wrap(storage.OpenSubStorage(name, CreateReadWriteExclusive, 0, 0));
		}

		public Stream OpenStreamWrite(string name)
		{
			EnsureNotDisposed();
			// Uses the opening slot, so the stream must already exist; otherwise the COM call
			// throws.
			return new ComStream(storage.OpenStreamRaw(name, IntPtr.Zero, ReadWriteExclusive, 0));
		}

		public ProjectArchive OpenSubStorageWrite(string name)
		{
			EnsureNotDisposed();
			// Same as OpenStreamWrite, but for a child storage.
			return Wrap(storage.OpenSubStorageRaw(name, IntPtr.Zero, ReadWriteExclusive, IntPtr.Zero, 0));
		}

		public void DeleteElement(string name)
		{
			EnsureNotDisposed();
			storage.DestroyElement(name);
		}

		public void RenameElement(string oldName, string newName)
		{
			EnsureNotDisposed();
			storage.RenameNativeElement(oldName, newName);
		}

		public StorageElement GetStat()
		{
			EnsureNotDisposed();
			STATSTG a = default(STATSTG);
			// Flag 0 asks for the name too, unlike ComStream.Length.
			storage.Stat(out a, 0);
			return StorageElement.FromStatStg(a);
		}

		public void SetMode(int stateBits, int mask)
		{
			EnsureNotDisposed();
			storage.SetStateBits(stateBits, mask);
		}

		public void Commit()
		{
			EnsureNotDisposed();
			storage.Commit(0);
		}

		public void Revert()
		{
			EnsureNotDisposed();
			storage.Revert();
		}

		private static bool IsFailure(int hresult)
		{
			// A set top bit means failure: 0 and 1 pass, and any negative HRESULT fails.
			return (hresult & 0x80000000u) != 0;
		}

		private void EnsureNotDisposed()
		{
			if (storage == null)
			{
				throw new ObjectDisposedException("ComStorage");
			}
		}

		private static ProjectArchive Wrap(INativeStorage nativeStorage)
		{
			return new ProjectArchive(nativeStorage);
		}

		public static ProjectArchive Create(string path)
		{
			return OpenOrCreate(path, create: true);
		}

		public static ProjectArchive Open(string path)
		{
			// Checked first so a missing file gives a localized FileNotFoundException instead of
			// an IOException from the HRESULT.
			if (!File.Exists(path))
			{
				throw new FileNotFoundException(string.Format(resourceStrings["FileXNotFound"], path), path);
			}
			return OpenOrCreate(path, create: false);
		}

		private static ProjectArchive OpenOrCreate(string path, bool create)
		{
			INativeStorage nativeStorage = null;
			GCHandle gCHandle = GCHandle.Alloc(nativeStorage, GCHandleType.Pinned);
			ProjectArchive archive = null;
			try
			{
				// Creating uses CreateReadWriteExclusive, so an existing file at path is
				// overwritten. Opening uses ReadWriteExclusive, so no other opener can share the
				// file.
				int num = ((!create) ? StgOpenStorage(path, IntPtr.Zero, ReadWriteExclusive, IntPtr.Zero, 0, ref nativeStorage) : StgCreateDocfile(path, CreateReadWriteExclusive, 0, ref nativeStorage));
				if (IsFailure(num))
				{
					throw new IOException(GetErrorMessage(num), num);
				}
				archive = Wrap(nativeStorage);
			}
			finally
			{
				if (gCHandle.IsAllocated)
				{
					gCHandle.Free();
				}
			}
			return archive;
		}

		private static string GetErrorMessage(int hresult)
		{
			StringBuilder stringBuilder = new StringBuilder(512);
			// When FormatMessage writes nothing, the HRESULT is shown as hex. Negative values
			// print as two's complement, so -1 gives 0xffffffff.
			if (FormatMessage(12800, IntPtr.Zero, hresult, 0, stringBuilder, stringBuilder.Capacity, IntPtr.Zero) != 0)
			{
				return stringBuilder.ToString();
			}
			return $"0x{hresult:x}";
		}
	}
}
