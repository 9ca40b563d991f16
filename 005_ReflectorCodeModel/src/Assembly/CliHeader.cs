using System.IO;

namespace Reflector.CodeModel.Assembly
{
	#region Class CliHeader

	/// <summary>
	/// The CliHeader class encapsulates the CLI header of a managed PE image.
	/// </summary>
	internal class CliHeader
	{
		int size;
		ushort majorRuntimeVersion;
		ushort minorRuntimeVersion;
		DataDirectory metaData;
		uint flags;
		int entryPointToken;
		DataDirectory resources;
		DataDirectory strongNameSignature;
		DataDirectory codeManagerTable;
		DataDirectory vtableFixups;
		DataDirectory exportAddressTableJumps;
		DataDirectory managedNativeHeader;

		/// <summary>
		/// Constructs a new CliHeader.
		/// </summary>
		public CliHeader()
		{
			// Initialize fields.
			this.size = 72;
			this.majorRuntimeVersion = 2;
			this.minorRuntimeVersion = 0;
			this.metaData = new DataDirectory(0, 0);
			this.flags = 1;
			this.entryPointToken = 0;
			this.resources = new DataDirectory(0, 0);
			this.strongNameSignature = new DataDirectory(0, 0);
			this.codeManagerTable = new DataDirectory(0, 0);
			this.vtableFixups = new DataDirectory(0, 0);
			this.exportAddressTableJumps = new DataDirectory(0, 0);
			this.managedNativeHeader = new DataDirectory(0, 0);
		}

		/// <summary>
		/// Constructs an existing CliHeader.
		/// </summary>
		/// <param name="reader">The reader to read data from.</param>
		public CliHeader(BinaryReader reader)
		{
			// The field order must match Write exactly, because the header is read and written
			// sequentially.
			this.size = (int) reader.ReadUInt32();
			this.majorRuntimeVersion = reader.ReadUInt16();
			this.minorRuntimeVersion = reader.ReadUInt16();
			this.metaData = new DataDirectory(reader);
			this.flags = reader.ReadUInt32();
			this.entryPointToken = reader.ReadInt32();
			this.resources = new DataDirectory(reader);
			this.strongNameSignature = new DataDirectory(reader);
			this.codeManagerTable = new DataDirectory(reader);
			this.vtableFixups = new DataDirectory(reader);
			this.exportAddressTableJumps = new DataDirectory(reader);
			this.managedNativeHeader = new DataDirectory(reader);
		}

		/// <summary>
		/// Writes the header to the writer.
		/// </summary>
		/// <param name="writer">Writer to write the header to.</param>
		public void Write(BinaryWriter writer)
		{
			// The order is fixed by the header layout and must not change; the size comes first.
			writer.Write(this.size);
			writer.Write(this.majorRuntimeVersion);
			writer.Write(this.minorRuntimeVersion);
			this.metaData.Write(writer);
			writer.Write(this.flags);
			writer.Write(this.entryPointToken);
			this.resources.Write(writer);
			this.strongNameSignature.Write(writer);
			this.codeManagerTable.Write(writer);
			this.vtableFixups.Write(writer);
			this.exportAddressTableJumps.Write(writer);
			this.managedNativeHeader.Write(writer);
		}
		
		/// <summary>
		/// Gets the size of the CliHeader.
		/// </summary>
		public int Size
		{
			get
			{
				return this.size;
			}
		}

		/// <summary>
		/// Gets or sets the entry point token.
		/// </summary>
		public int EntryPointToken
		{
			get
			{
				return this.entryPointToken;
			}
			set
			{
				this.entryPointToken = value;
			}
		}

		/// <summary>
		/// Gets a directory entry that points to the meta-data of the assembly.
		/// </summary>
		public DataDirectory MetaData
		{
			get
			{
				return this.metaData;
			}
		}

		/// <summary>
		/// Gets a directory entry that points to the resources of the assembly.
		/// </summary>
		public DataDirectory Resources
		{
			get
			{
				return this.resources;
			}
		}

		/// <summary>
		/// Gets a directory entry that points to the strong name signature of the assembly.
		/// </summary>
		public DataDirectory StrongNameSignature
		{
			get
			{
				return this.strongNameSignature;
			}
		}

		/// <summary>
		/// Indicates the assembly requires a 32-bit platform.
		/// </summary>
		public bool Required32Bit
		{
			get
			{
				return (this.flags & 0x02) != 0;
			}
		}
	}

	#endregion
}
