/*
 * Overlays a packed 32-bit value at byte 0 and a RowId at byte 8 of raw record bytes, exposing
 * both read-only.
 */
using System;
using ZalriLio.LogRescue.Engine;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
	internal struct RecordLocator
{
	[System.Runtime.InteropServices.FieldOffset(0)]
	private UInt32 m_Clean;

	[System.Runtime.InteropServices.FieldOffset(8)]
	private RowId m_RRI;

	internal UInt32 PackedValue
	{
		get {return m_Clean;}
	}

	internal RowId RelatedRecordIdentifier
	{
		get {return m_RRI;}
	}
}
