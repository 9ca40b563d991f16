using System;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
	/// <summary>
	/// A row's address: its page and the slot on that page. Stored in forwarding stubs and heap
	/// index rows as eight bytes: the six-byte page and file ID, then the slot number.
	/// </summary>
	internal sealed class RowID
	{
		public readonly PageAndFileID PFID;

		public readonly ushort SlotID;

		public RowID(PageAndFileID pfid, ushort slotID)
		{
			PFID = pfid;
			SlotID = slotID;
		}

		public RowID(byte[] bytes, int offset)
		{
			PFID = new PageAndFileID(bytes, offset);
			SlotID = BitConverter.ToUInt16(bytes, offset + 6);
		}
	}
}
