using System;

namespace ZalriLio.BackupReader.MTFReader
{
	/// <summary>
	/// An allocation unit (rowset) ID. IDs made from an index and object ID, as system tables and
	/// page headers give them, hold the index ID in the top 16 bits and the object ID in the next 32.
	/// </summary>
	internal struct AllocUnitID : IEquatable<AllocUnitID>
	{
		public readonly ulong auID;

		public AllocUnitID(ulong auID)
		{
			this.auID = auID;
		}

		public AllocUnitID(ushort indexID, uint objectID)
		{
			auID = ((ulong)indexID << 48) | ((ulong)objectID << 16);
		}

		public AllocUnitID(AllocUnitID other)
		{
			auID = other.auID;
		}

		public uint objectID
		{
			get { return (uint)(auID >> 16); }
		}

		public ushort indexID
		{
			get { return (ushort)(auID >> 48); }
		}

		public bool Equals(AllocUnitID other)
		{
			return auID == other.auID;
		}

		public override bool Equals(object obj)
		{
			return obj is AllocUnitID && Equals((AllocUnitID)obj);
		}

		public override int GetHashCode()
		{
			return auID.GetHashCode();
		}

		public static bool operator ==(AllocUnitID a, AllocUnitID b)
		{
			return a.auID == b.auID;
		}

		public static bool operator !=(AllocUnitID a, AllocUnitID b)
		{
			return a.auID != b.auID;
		}

		public override string ToString()
		{
			return auID.ToString();
		}
	}
}
