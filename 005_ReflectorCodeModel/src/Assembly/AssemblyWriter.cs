using System;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	#region Class AssemblyWriter

	/// <summary>
	/// AssemblyWriter writes a managed assembly to disk.
	/// </summary>
	internal class AssemblyWriter
	{
		public static void WriteAssembly(IAssembly assembly, string location)
		{
			// Holds the directory part of location; every non-main module is written into that
			// directory under its own name.
			string keyName = Path.GetDirectoryName(location);

			// Write all modules excluding the main module of the assembly.
			for(int i = 1; i < assembly.Modules.Count; i++)
			{
				IModule module = assembly.Modules[i];
				string moduleLocation = Path.Combine(keyName, module.Name);
				WriteModule(assembly.Modules[i], moduleLocation, false, string.Empty, string.Empty);
			}

			// Write the main module of the assembly last.
			WriteModule(assembly.Modules[0], location, false, string.Empty, string.Empty);
		}

		/// <summary>
		/// Lays out the image as .text, optional .rsrc, then .reloc, each following the previous
		/// one. Headers are written last because they hold sizes and addresses known only after
		/// every section is placed. Signing happens after the file is closed.
		/// </summary>
		private static void WriteModule(IModule module, string location, bool delaySign,  string keyFileName, string keyName)
		{
			byte[] key = ReadKeyFile(keyFileName);

			using(FileStream fileStream = new FileStream(EnvironmentVariable.ExpandEnvironmentVariables(location), FileMode.Create, FileAccess.Write, FileShare.None))
			{
				BinaryWriter writer = new BinaryWriter(fileStream);

				SectionHeaderTable sectionHeaderTable = new SectionHeaderTable();
				SectionHeader textSection = new SectionHeader(".text", ScnFlags.CntCode | ScnFlags.MemExecute | ScnFlags.MemRead); 
				sectionHeaderTable.Add(textSection);
				SectionHeader resourceSection = null;
				if(module.UnmanagedResources.Count > 0)
				{
					resourceSection = new SectionHeader(".rsrc", ScnFlags.CntInitializedData | ScnFlags.MemRead);
					sectionHeaderTable.Add(resourceSection);
				}
				SectionHeader relocSection = new SectionHeader(".reloc", ScnFlags.CntInitializedData | ScnFlags.MemRead | ScnFlags.MemDiscardable); 
				sectionHeaderTable.Add(relocSection);

				CoffHeader coffHeader = new CoffHeader();
				coffHeader.NumberOfSections = (ushort)sectionHeaderTable.Count;
				coffHeader.FileAlignment = module.FileAlignment; // Preserve original file alignment.

				// Only the main module takes the assembly's own type; GetAssemblyType reports
				// every other module as Library, so those get the DLL flag.
				switch(GetAssemblyType(module))
				{
					case AssemblyType.Library:
						coffHeader.Characteristics |= ImageFileHeaderFlags.ImageFileDll; // Mark image as DLL assembly.
						coffHeader.SubSystem = (ushort)ImageSubsystem.WindowsCuiSubsystem; // Use Windows Console Subsystem.
						break;
					case AssemblyType.Console:
						coffHeader.SubSystem = (ushort)ImageSubsystem.WindowsCuiSubsystem; // Use Windows Console Subsystem.
						break;
					case AssemblyType.Application:
						coffHeader.SubSystem = (ushort)ImageSubsystem.WindowsGuiSubsystem; // Use Windows GUI Subsystem.
						break;
				}

				SectionHeader lastSection = null;

				// Build the .text section.	
				int entryPointOffset = -1;
				if(textSection != null)
				{
					// Position all sections in the image starting at
					// the first position where a section could fit.

					// Calculate current position in image.
					int position = coffHeader.Size + sectionHeaderTable.Size;						
					// Place .text section at first position it can fit and align it on an 8KB alignment in virtual memory.
					textSection.VirtualAddress = 8192;
					// Align the section on a file alignment in the file.
					textSection.RawDataAddress = (uint) (Math.Ceiling((double)position / coffHeader.FileAlignment) * coffHeader.FileAlignment);

					CliHeader cliHeader = new CliHeader();
					MetaDataHeader metaDataHeader = new MetaDataHeader(module.TargetRuntimeVersion);
					MetaDataWriter metaData = new MetaDataWriter(module);
					
					// Skip the CLI header for now; it is written at the section start once every
					// directory entry in it is known.
					writer.BaseStream.Position = textSection.RawDataAddress + cliHeader.Size;

					// Compute length of CIL in method body heap.
					int relativePosition = 0;
					if(metaData.MethodBodyHeap.Length > 0)
					{							
						metaData.MethodBodyHeap.WriteTo(writer.BaseStream);					
						relativePosition += metaData.MethodBodyHeap.Length;

						// Pad the method bodies to four bytes so the blocks after them stay
						// aligned; e.g. 13 bytes gain 3 zeros.
						while(relativePosition % 4 != 0)
						{
							writer.BaseStream.WriteByte(0);
							relativePosition++;
						}
					}

					if(module.Assembly != null && module.Assembly.PublicKey != null && module.Assembly.PublicKey.Length > 0)
					{
						// Reserve room for the strong name signature.
						int keyPairLength = module.Assembly.PublicKey.Length - 32;
						if(keyPairLength < 128)
							keyPairLength = 128;

						// RVAs in .text are the section's VirtualAddress plus the byte offset from
						// the section start, e.g. 8192 + 72 + 100 = 8364.
						cliHeader.StrongNameSignature.Address = (uint)(textSection.VirtualAddress + cliHeader.Size + relativePosition);
						cliHeader.StrongNameSignature.Size = keyPairLength;
						relativePosition += keyPairLength;
						// Only the position moves; these bytes are left for the signature.
						writer.BaseStream.Position += keyPairLength; // Allocate space for strong name signature.
					}

					if(metaData.ResourceHeap.Length > 0)
					{
						metaData.ResourceHeap.WriteTo(writer.BaseStream);					
						int resourceByteCount = metaData.ResourceHeap.Length;
						while(resourceByteCount % 4 != 0)
						{
							writer.Write((byte) 0);
							resourceByteCount++;
						}

						cliHeader.Resources.Address = (uint)(textSection.VirtualAddress + cliHeader.Size + relativePosition);
						cliHeader.Resources.Size = resourceByteCount;
						relativePosition += resourceByteCount;
					}

					cliHeader.EntryPointToken = metaData.EntryPointToken;
					// The metadata directory covers the metadata header and the streams written
					// after it.
					cliHeader.MetaData.Address = (uint)(textSection.VirtualAddress + cliHeader.Size + relativePosition);
					int metaDataPosition = (int)writer.BaseStream.Position;
					metaDataHeader.Write(writer);
					metaData.Write(writer.BaseStream, metaDataHeader.Size, (int)textSection.VirtualAddress + cliHeader.Size);
					cliHeader.MetaData.Size = (int)(writer.BaseStream.Position - metaDataPosition);			

					// Build Entry Point Stub for Common Language Runtime Loader.
					entryPointOffset = CreateEntryPointStub(writer, textSection, coffHeader, GetAssemblyType(module));
					
					// Calculate final size of .text section.
					textSection.VirtualSize = (int)(writer.BaseStream.Position - textSection.RawDataAddress); 
					// Round up to whole file-alignment blocks; e.g. 5000 bytes with alignment 512
					// take 5120.
					textSection.RawDataSize = (int) Math.Ceiling((double)textSection.VirtualSize / coffHeader.FileAlignment) * coffHeader.FileAlignment;

					writer.BaseStream.Position = textSection.RawDataAddress;
					
					// Update fields related to .text section.
					coffHeader.CliHeaderTable.Address = textSection.VirtualAddress;
					coffHeader.CliHeaderTable.Size = cliHeader.Size;				
					cliHeader.Write(writer);
					coffHeader.CodeBaseAddress = textSection.VirtualAddress;
					coffHeader.CodeSize = textSection.RawDataSize;

					lastSection = textSection;
				}

				// Build .rsrc section.
				if(resourceSection != null)
				{
					// Each section starts where the previous one's raw size, rounded up to
					// SectionAlignment, ends; e.g. 8192 + 5120 rounded to 8192 gives 16384.
					resourceSection.VirtualAddress = lastSection.VirtualAddress +
						(uint) (coffHeader.SectionAlignment * Math.Ceiling((double) lastSection.RawDataSize / coffHeader.SectionAlignment)); 
					resourceSection.RawDataAddress = lastSection.RawDataAddress +
						(uint) (coffHeader.FileAlignment * Math.Ceiling((double) lastSection.RawDataSize / coffHeader.FileAlignment));

					writer.BaseStream.Position = resourceSection.RawDataAddress;

					// Write unmanaged resource tree to disk.
					UnmanagedResourceTable unmanagedResources = new UnmanagedResourceTable(module.UnmanagedResources);
					unmanagedResources.Write(writer, resourceSection.VirtualAddress);

					// Calculate final size of .rsrc section.
					resourceSection.VirtualSize = (int) (writer.BaseStream.Position - resourceSection.RawDataAddress); 
					resourceSection.RawDataSize = (int) Math.Ceiling((double)resourceSection.VirtualSize / coffHeader.FileAlignment) * coffHeader.FileAlignment;

					// Moves to the last byte of the aligned block and writes a zero so the file
					// really holds it; e.g. 700 bytes with alignment 512 end at 1024.
					writer.BaseStream.Position += coffHeader.FileAlignment - (resourceSection.VirtualSize % coffHeader.FileAlignment) - 1;
					writer.Write((byte) 0);

					// Update fields related to .rsrc section.
					coffHeader.ResourceTable.Address = resourceSection.VirtualAddress;
					coffHeader.ResourceTable.Size = resourceSection.VirtualSize;
					coffHeader.InitializedDataSize += resourceSection.RawDataSize;
					
					lastSection = resourceSection;
				}

				// Build .reloc section.				
				if(relocSection != null)
				{
					relocSection.VirtualAddress = lastSection.VirtualAddress +
						(uint) (coffHeader.SectionAlignment * Math.Ceiling((double) lastSection.RawDataSize / coffHeader.SectionAlignment)); 
					// An 8-byte block header plus two 2-byte entries.
					relocSection.VirtualSize = 12;
					relocSection.RawDataAddress = lastSection.RawDataAddress +
						(uint) (coffHeader.FileAlignment * Math.Ceiling((double) lastSection.RawDataSize / coffHeader.FileAlignment));
					relocSection.RawDataSize = coffHeader.FileAlignment;

					writer.BaseStream.Position = relocSection.RawDataAddress;

					// Write relocation block.
					writer.Write(entryPointOffset / 4096 * 4096);
					writer.Write(12);
					writer.Write((short)((((int)RelocationType.ImageRelBasedHighLow) << 12)| (entryPointOffset % 4096)));
					// Zero entry pads the block to a multiple of four bytes.
					writer.Write((short)0);

					// 12 bytes are written; advancing FileAlignment - 13 and writing one byte ends
					// the file exactly FileAlignment bytes after the section start.
					writer.BaseStream.Position += coffHeader.FileAlignment - 13;
					writer.Write((byte) 0);

					// Update fields related to .reloc section.
					coffHeader.BaseRelocationTable.Address = relocSection.VirtualAddress;
					coffHeader.BaseRelocationTable.Size = relocSection.VirtualSize;
					coffHeader.InitializedDataSize += relocSection.RawDataSize;

					lastSection = relocSection;
				}				

				// Update size and address fields in coff header.
				coffHeader.HeaderSize = textSection.RawDataAddress;
				coffHeader.ImageSize = (uint)(lastSection.VirtualAddress +
					(int)(Math.Ceiling((double) lastSection.VirtualSize / coffHeader.SectionAlignment) * coffHeader.SectionAlignment));
				// Index 1 is .rsrc when present, otherwise .reloc; the table always has at least
				// two sections.
				coffHeader.DataBaseAddress = sectionHeaderTable[1].VirtualAddress;

				writer.BaseStream.Position = 0;
				coffHeader.Write(writer);
				sectionHeaderTable.Write(writer);				
			}

			if(!delaySign)
			{
				// Sign the assembly using either a key container or a
				// key pair.
				if(key != null)
				{
					StrongNameSignature.Sign(location, key);
				}
				else
				{
					if(keyName != null && keyName.Length > 0)
					{
						StrongNameSignature.Sign(location, keyName);
					}
				}
			}
		}

		/// <summary>
		/// Writes the import directory, lookup table, hint/name entry, runtime DLL name, jump stub
		/// and import address table, in that order. Returns the RVA of the jump's 4-byte absolute
		/// address, which is what the .reloc entry patches. The fixed offsets assume an
		/// 11-character entry point name, which both names have.
		/// </summary>
		private static int CreateEntryPointStub(BinaryWriter writer, SectionHeader textSection, CoffHeader coffHeader, AssemblyType assemblyType)
		{
			// Calculate current position in image.
			int position = (int) writer.BaseStream.Position;

			// Align the stub to four bytes.
			while(position % 4 != 0)
			{
				writer.Write((byte) 0);
				position++;
			}

			const int IATStubLength = 12;

			// Calculate RVA of the import directory table.
			uint importTableRva = textSection.VirtualAddress + (uint) position - textSection.RawDataAddress;
			// The import lookup table follows the import directory table.
			uint importLookupTableRva = importTableRva + 40;
			// Calculate RVA of the hint/name table entry.
			uint hintNameTableRva = importLookupTableRva + 8;
			// Calculate RVA of the runtime engine name.
			uint runtimeEngineRva = hintNameTableRva + 14;
			// Calculate RVA of import address table.
			uint importAddressTableRva = runtimeEngineRva + 14 + 4 + IATStubLength;
			// Calculate RVA of entry point (the address of the CLR import stub).
			coffHeader.EntryPointAddress = (uint) (importAddressTableRva - IATStubLength - 2);
			// Update fields in COFF header.
			coffHeader.ImportTable.Address = importTableRva;
			// The import address table is not included in the directory
			// entry. Subtract 2 from final size to exclude the CLR import stub.
			coffHeader.ImportTable.Size = (int) (coffHeader.EntryPointAddress - importTableRva)  - 2;
			coffHeader.ImportAddressTable.Address = importAddressTableRva;
			coffHeader.ImportAddressTable.Size = 8;

			writer.Write(importLookupTableRva);	// RVA of the import lookup table.
			writer.Write(0);				// Date/Time stamp.
			writer.Write(0);				// Forwarder chain.
			writer.Write(runtimeEngineRva);	// RVA of the mscoree.dll entry in the import directory table.
			writer.Write(importAddressTableRva);	// RVA of the import address table.
			// Null entry that ends the import directory.
			writer.BaseStream.Position += 20; // Empty Import Directory Entry.
			
			writer.Write(hintNameTableRva); // Import lookup table entry.
			writer.Write((int) 0);  // End of import lookup table.
			writer.Write((short) 0);  // Hint.
			String entryPointMethod;
			if(assemblyType == AssemblyType.Library)
			{
				entryPointMethod = "_CorDllMain";
			}
			else
			{
				entryPointMethod = "_CorExeMain";
			}
			foreach (char c in entryPointMethod.ToCharArray())
			{
				writer.Write((byte) c);
			}
			writer.Write((byte) 0);
			foreach (char c in "mscoree.dll".ToCharArray())
			{
				writer.Write((byte) c);
			}
			writer.Write((byte) 0);
			writer.Write((short) 0);
			writer.Write((short) 0);
			writer.Write((byte) 0xFF); // jump instruction
			writer.Write((byte) 0x25);
			// Absolute address of the IAT slot, so the loader must relocate it when the image base
			// changes.
			writer.Write((int) (importAddressTableRva + coffHeader.ImageBase));
			writer.Write(0);
			writer.Write(0);
			writer.Write(hintNameTableRva);
			writer.Write(0);
			
			return (int) (importAddressTableRva - IATStubLength);
		}

		/// <summary>
		/// Returns null when no key file is named; throws FileNotFoundException when the named file
		/// is missing.
		/// </summary>
		private static byte[] ReadKeyFile(string keyFileName)
		{
			byte[] key = null;
			keyFileName = EnvironmentVariable.ExpandEnvironmentVariables(keyFileName);

			// Read key file if specified.
			if(keyFileName != null && keyFileName.Length > 0)
			{
				if(!File.Exists(keyFileName))
					throw new FileNotFoundException("Key file does not exist.");

				using (FileStream fileStream = File.OpenRead(keyFileName))
				{
					key = new byte[fileStream.Length];
					// Either a key pair or key container may be found in 
					// in the file.
					fileStream.Read(key, 0, key.Length);
				}
			}

			return key;
		}

		/// <summary>
		/// Only the first module of an assembly takes the assembly's type; modules without an
		/// assembly count as libraries.
		/// </summary>
		private static AssemblyType GetAssemblyType(IModule module)
		{
			if(module.Assembly != null && module.Assembly.Modules.Count > 0 && module.Equals(module.Assembly.Modules[0]))
				return module.Assembly.Type;
			return AssemblyType.Library;
		}
	}

	#endregion
}
