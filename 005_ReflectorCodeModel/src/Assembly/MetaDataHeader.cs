/*
 * Reads, validates and writes the metadata root header, which holds a signature, version numbers,
 * a reserved word, the target runtime version string and a flags word.
 */
using System;
using System.IO;
using System.Text;

namespace Reflector.CodeModel.Assembly
{
	internal class MetaDataHeader
	{
		private uint signature;
		private ushort majorVersion;
		private ushort minorVersion;
		private uint reserved;
		private string targetRuntimeVersion;
		private ushort flags;

		public MetaDataHeader(string targetRuntimeVersion)
		{
			this.signature = 0x424A5342;
			this.majorVersion = 1;
			this.minorVersion = 1;
			this.reserved = 0;
			this.targetRuntimeVersion = targetRuntimeVersion;
			this.flags = 0;
		}

		/// <summary>
		/// Validation happens only after every field has been read, so the reader has moved past
		/// the header even when this constructor throws.
		/// </summary>
		public MetaDataHeader(BinaryReader reader)
		{
			signature = reader.ReadUInt32();
			majorVersion = reader.ReadUInt16();
			minorVersion = reader.ReadUInt16();
			reserved = reader.ReadUInt32();
			int length = reader.ReadInt32();
			this.targetRuntimeVersion = Encoding.ASCII.GetString(reader.ReadBytes(length), 0, length).Trim('\0');
			// Pads the version string to a 4-byte boundary: a stated length of 10 reads two extra
			// bytes, while 12 reads none.
			while ((length++ % 4) != 0)
				reader.ReadByte();
			flags = reader.ReadUInt16();
			if (this.signature != 0x424A5342)
				throw new InvalidOperationException("Invalid 'BSJB' signature in Metadata header.");
			else if (this.majorVersion != 1 || this.minorVersion != 1)
				throw new InvalidOperationException("Invalid Metadata version.");
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(signature);
			writer.Write(majorVersion);
			writer.Write(minorVersion);
			writer.Write(reserved);
			// The version always goes into a fixed 12-byte field, so Size is 4+2+2+4+4+12+2 = 30;
			// a version longer than 12 ASCII characters makes GetBytes throw.
			byte[] version = new byte[12];
			Encoding.ASCII.GetBytes(targetRuntimeVersion, 0, this.targetRuntimeVersion.Length, version, 0);
			writer.Write(version.Length);
			writer.Write(version);
			writer.Write(flags);
		}

		public int Size{get{return 30;}}
		public string TargetRuntimeVersion{get{return this.targetRuntimeVersion;}}
	}
}
