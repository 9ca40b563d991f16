using System;
using System.Runtime.InteropServices;
using ZalriLio.Memory.Engine;

/// <summary>
/// One page of bytes read by a page fetcher. LockBuffer pins the bytes so native code can fill
/// them; UnlockBuffer releases the pin.
/// </summary>
public class PageBuffer : IPageBuffer, IPageBufferWriter, IDisposable
{
	private byte[] m_Bytes = new byte[0];
	private GCHandle m_Pin;

	public int Size
	{
		get { return m_Bytes.Length; }
	}

	public int DwordCount
	{
		get { return m_Bytes.Length / 4; }
	}

	public int QwordCount
	{
		get { return m_Bytes.Length / 8; }
	}

	public uint GetDword(int index)
	{
		return BitConverter.ToUInt32(m_Bytes, index * 4);
	}

	public ulong GetQword(int index)
	{
		return BitConverter.ToUInt64(m_Bytes, index * 8);
	}

	public IntPtr LockBuffer()
	{
		m_Pin = GCHandle.Alloc(m_Bytes, GCHandleType.Pinned);
		return m_Pin.AddrOfPinnedObject();
	}

	public void UnlockBuffer(IntPtr buffer)
	{
		if (m_Pin.IsAllocated)
			m_Pin.Free();
	}

	/// <summary>
	/// A new size gives a new, zeroed buffer.
	/// </summary>
	public void Set_Size(int value)
	{
		if (value != m_Bytes.Length)
			m_Bytes = new byte[value];
	}

	public void Dispose()
	{
		if (m_Pin.IsAllocated)
			m_Pin.Free();
	}
}
