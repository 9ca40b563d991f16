/*
 * Presents a COM IStream as a seekable read-write .NET Stream, forwarding each call and throwing
 * ObjectDisposedException after Close. Byte counts and positions come back from COM through a
 * pinned boxed value whose address is passed as the out pointer. Close commits, releases the COM
 * object until its count reaches zero, and decrements the shared live-instance counter.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace App.Core
{
	internal class ComStream : Stream
	{
		private static int instanceCount;

		private IStream stream;

		public override long Length
		{
			get
			{
				EnsureNotDisposed();
				// Stat flag 1 skips the element name, since only the size is needed.
				stream.Stat(out var pstatstg, 1);
				return pstatstg.cbSize;
			}
		}

		public override bool CanRead => true;

		public override bool CanWrite => true;

		public override bool CanSeek => true;

		public override long Position
		{
			get
			{
				return Seek(0L, SeekOrigin.Current);
			}
			set
			{
				Seek(value, SeekOrigin.Begin);
			}
		}

		public ComStream(IStream stm)
		{
			stream = stm;
			Interlocked.Increment(ref instanceCount);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			EnsureNotDisposed();
			int result = 0;
			object value = 0;
			GCHandle gCHandle = GCHandle.Alloc(value, GCHandleType.Pinned);
			try
			{
				IntPtr intPtr = gCHandle.AddrOfPinnedObject();
				// IStream.Read takes no offset, so a nonzero offset reads into a temporary array
				// and copies only the bytes actually read.
				if (offset != 0)
				{
					byte[] array = new byte[count];
					stream.Read(array, count, intPtr);
					result = (int)value;
					Array.Copy(array, 0, buffer, offset, result);
				}
				else
				{
					stream.Read(buffer, count, intPtr);
					result = (int)value;
				}
			}
			finally
			{
				if (gCHandle.IsAllocated)
				{
					gCHandle.Free();
				}
			}
			return result;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			EnsureNotDisposed();
			if (offset != 0)
			{
				// Copies the whole tail after offset, but only count bytes of it are written.
				int num = buffer.Length - offset;
				byte[] array = new byte[num];
				Array.Copy(buffer, offset, array, 0, num);
				stream.Write(array, count, IntPtr.Zero);
			}
			else
			{
				stream.Write(buffer, count, IntPtr.Zero);
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			EnsureNotDisposed();
			long num = 0L;
			object value = 0L;
			GCHandle gCHandle = GCHandle.Alloc(value, GCHandleType.Pinned);
			try
			{
				IntPtr intPtr = gCHandle.AddrOfPinnedObject();
				// SeekOrigin's Begin, Current and End values match the COM seek origins, so the
				// cast passes them straight through.
				stream.Seek(offset, (int)origin, intPtr);
				num = (long)value;
			}
			finally
			{
				if (gCHandle.IsAllocated)
				{
					gCHandle.Free();
				}
			}
			return num;
		}

		public override void Flush()
		{
			EnsureNotDisposed();
			stream.Commit(0);
		}

		public override void Close()
		{
			if (stream != null)
			{
				stream.Commit(0);
				while (Marshal.ReleaseComObject(stream) != 0)
				{
				}
				stream = null;
				GC.SuppressFinalize(this);
				Interlocked.Decrement(ref instanceCount);
			}
		}

		public override void SetLength(long value)
		{
			EnsureNotDisposed();
			stream.SetSize(value);
		}

		private void EnsureNotDisposed()
		{
			if (stream == null)
			{
				throw new ObjectDisposedException("ComStream");
			}
		}
	}
}
