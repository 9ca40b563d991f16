using System;
using System.Runtime.InteropServices;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// A row address as the log writes it: page number, file ID and slot, eight bytes in all.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct RowId
	{
		internal static readonly RowId NULL = new RowId(0u, (ushort)0, (short)0);

		internal readonly uint Page;

		internal readonly ushort File;

		internal readonly short Slot;

		internal RowId(uint page, ushort file, short slot)
		{
			Page = page;
			File = file;
			Slot = slot;
		}

		internal static bool IsEqual(RowId a, RowId b)
		{
			return a.Page == b.Page && a.File == b.File && a.Slot == b.Slot;
		}

		internal static bool IsNotEqual(RowId a, RowId b)
		{
			return !IsEqual(a, b);
		}

		public override bool Equals(object obj)
		{
			return obj is RowId && IsEqual(this, (RowId)obj);
		}

		public override int GetHashCode()
		{
			return (int)Page ^ (File << 16) ^ (Slot << 24);
		}

		public override string ToString()
		{
			return String.Format("{0}:{1}:{2}", File, Page, Slot);
		}
	}
}
