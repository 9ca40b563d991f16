/*
 * Disposable page buffer read by index as 32- or 64-bit words. LockBuffer returns a native
 * pointer, which is handed back to UnlockBuffer.
 */
using System;

namespace ZalriLio.Memory.Engine
{
	public interface IPageBuffer : IDisposable
	{
		int Size
		{
			get;
		}

		int DwordCount
		{
			get;
		}

		int QwordCount
		{
			get;
		}

		uint GetDword(int index);

		ulong GetQword(int index);

		nint LockBuffer();

		void UnlockBuffer(nint buffer);
	}
}
