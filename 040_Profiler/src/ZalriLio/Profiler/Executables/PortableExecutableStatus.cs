/*
 * Identifies whether a file is a Windows PE executable and, if it has a CLR header, reads the
 * runtime version string from its metadata root. The constructor opens the file read-only, runs
 * parse once and closes the reader in a finally block. If parse throws one of the listed exception
 * types, status becomes InvalidWin32FileFormat; if opening the file fails, it becomes
 * UnableToOpenFile. The section table is held in a field only during parsing, because
 * RvaToFileOffset needs it to map addresses to file positions. The status value drives the three
 * boolean properties.
 */
using System;
using System.IO;

using log4net;

using ZalriLio.Profiler.Logging;

namespace ZalriLio.Profiler.Executables
{

	/// <summary>
    /// Class for parsing VM metadata from win32 PE files.
	/// </summary>
	public sealed class PortableExecutableStatus : IDisposable
	{
		static readonly ILog logger = LogService.GetLogger( "ZalriLio.Profiler.Targets.PortableExecutableStatus" );
 
        private class SectionHeader
		{
            public uint VirtualSize;   	
            public uint VirtualAddress;	
            public uint RawSize;	
            public uint RawPointer;
		}

		private BinaryReader bin;
        private SectionHeader[] ImageSectionHeaders;
		    
		/// <summary>
		/// Stays InvalidWin32FileFormat until parse or one of the error handlers assigns a value.
		/// </summary>
		private FileStatus status = FileStatus.InvalidWin32FileFormat;
        private Version dotNetVersion;

        /// <summary>
        /// Returns the DotNet version, if any.
	    /// </summary>
        public Version DotNetVersion { get { return dotNetVersion; } }
        /// <summary>
        /// Returns the FileStatus.
        /// </summary>
		public FileStatus Status
		{
			get
			{
				return status;
			}
		}

		/// <summary>
		/// True for plain PE files and for both kinds of .NET file.
		/// </summary>
		public bool Win32File
		{
			get
			{
				if (status==FileStatus.Win32File ||
					status==FileStatus.DotNetFileAndInvalidRuntime ||
					status==FileStatus.DotNetFileAndValidRuntime)
				{
					return true;
				}
				return false;
			}
		}

		public bool DotNetFile
		{
			get
			{
				if (status==FileStatus.DotNetFileAndInvalidRuntime ||
					status==FileStatus.DotNetFileAndValidRuntime)
				{
					return true;
				}
				return false;
			}
		}

		public bool DotNetFileAndValidRuntime
		{
			get
			{
				if (status==FileStatus.DotNetFileAndValidRuntime)
				{
					return true;
				}
				return false;
			}
		}


        /// <summary>
        /// Opens the file at <paramref name="filePath"/> and reads the virtual machine metadata.
        /// </summary>
        /// <param name="filePath">full file path</param>
        /// <exception cref="ApplicationException">If the VM version can't be determined.</exception>
		public PortableExecutableStatus(string filePath) 
		{
			try
			{
				FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				bin = new BinaryReader(fs);
				try
				{
					this.parse();
				}
				catch(ArgumentException ae)
				{
					setInvalidWin32(filePath,ae);
				}
				catch(ArithmeticException ax)
				{
					setInvalidWin32(filePath,ax);
				}
				catch(FormatException fe)
				{
					setInvalidWin32(filePath,fe);
				}
				catch(IOException ie)
				{
					setInvalidWin32(filePath,ie);
				}
				catch(InvalidOperationException ioe)
				{
					setInvalidWin32(filePath,ioe);
				}
				finally
				{
					// Runs whether parse succeeds or throws, so the file handle is released before
					// the constructor returns.
					Close();		
				}
			}
			catch(ArgumentException ae)
			{
				error(filePath,ae);
			}
			catch(FormatException fe)
			{
				error(filePath,fe);
			}
			catch(IOException ie)
			{
				error(filePath,ie);
			}
			catch(System.Security.SecurityException se)
			{
				error(filePath,se);
			}
			catch(UnauthorizedAccessException ue)
			{
				error(filePath,ue);
			}
			catch(InvalidOperationException ioe)
			{
				error(filePath,ioe);
			}
		}

		private void error(string filePath, Exception e)
		{
			status = FileStatus.UnableToOpenFile;
			if (logger.IsInfoEnabled==true)
			{
				logger.Info(string.Format("Error opening file '{0}'",filePath),e);
			}
		}


		private void setInvalidWin32(string filePath, Exception e)
		{
			status = FileStatus.InvalidWin32FileFormat;
			if (logger.IsInfoEnabled==true)
			{
				logger.Info(string.Format("Error parsing file '{0}'",filePath),e);
			}
		}


		/// <summary>
		/// Picks the first section whose range VirtualAddress up to VirtualAddress+RawSize contains
		/// the rva, then keeps the same distance into the raw data. For example, a section at
		/// VirtualAddress 0x2000 with RawPointer 0x400 maps rva 0x2010 to file offset 0x410. A
		/// result of 0 means no section matched, so it throws ApplicationException.
		/// </summary>
		internal long RvaToFileOffset(uint rva)
		{
			long foffset = 0;
			for (int i=0;i<ImageSectionHeaders.Length;i++)
			{
				if (ImageSectionHeaders[i].VirtualAddress<=rva && 
					ImageSectionHeaders[i].VirtualAddress+ImageSectionHeaders[i].RawSize>rva)
				{
					foffset = ImageSectionHeaders[i].RawPointer + (rva- ImageSectionHeaders[i].VirtualAddress);
					break;
				}
			}
            if (foffset == 0)
            {
                throw new ApplicationException("Invalid Virtual Address");
            }
            return foffset;
		}

		/// <summary>
		/// Does not set bin to null, so a later Dispose closes the reader a second time.
		/// </summary>
		private void Close() 
		{
            if (bin != null)
                bin.Close();

            ImageSectionHeaders = null;
		}


        private void parse() 
		{
			// Dos Header
			// signature
			ushort signature = bin.ReadUInt16();

			if (signature != 0x5A4D) throw new ApplicationException("No MS2 Header");

			// Skips the rest of the DOS header up to offset 0x3C, where the PE header offset is
			// stored.
			bin.ReadBytes(0x3C-0x02);

			// offset of the PE header
			uint peHeaderOffset = bin.ReadUInt32();
			// After that 4-byte read the stream is at 0x40, so the skip lands on the PE signature.
			// For example, an offset of 0x80 skips 0x40 bytes.
			bin.ReadBytes((int)peHeaderOffset - 0x40);

			// Image File Header
			// signature
            uint signature2 = bin.ReadUInt32();

			if (signature2 != 0x00004550) throw new ApplicationException("No PE Header");
			// machine
			bin.ReadBytes(0x02);

            // NumberOfSections, which follows the 2-byte machine field.
            int sectionCount = bin.ReadInt16();

            // time stamp, symbol table, optional header size and characteristics
            bin.ReadUInt16();
            // This read and the previous one cover 16 bytes: time stamp, symbol table pointer,
            // symbol count, optional header size and characteristics.
            bin.ReadBytes(0x0E);

			// Optional Header Standard Fields
            bool pe64 = false;
			ushort standard = bin.ReadUInt16();
			// 0x010B marks PE32 and 0x020B marks PE32+. PE32+ has a 16-byte-larger NT-specific
			// area, which the skip offsets below account for.
			if (standard != 0x010B)
			{
                if (standard == 0x020B)
                {
                    pe64 = true;
                }
                else
                {
                    throw new ApplicationException("No Optional PE Header");
                }
			}

			// Optional Header NT-Specific Fields
			bin.ReadBytes(0x5A+(pe64?0x10:0x0));

			// Optional Header Data Directories
            int rva_and_size_count = bin.ReadInt32();
            // Expects exactly 16 data directories. Any other count leaves the file classed as
            // plain Win32.
            if (rva_and_size_count != 0x10)
            {
				status = FileStatus.Win32File;
                return;
            }

			// Moves to the CLR header directory entry. For PE32 the stream is at 0x60 into the
			// optional header and skips 0xD0-0x5C-4 = 0x70 bytes, reaching 0xD0; PE32+ reaches
			// 0xE0 the same way.
			bin.ReadBytes((pe64?0xE0:0xD0)-(0x5C + (pe64?0x10:0x00))-0x04);
            uint comRva = bin.ReadUInt32();
			if (comRva==0)
			{
				status = FileStatus.Win32File;
				return;
			}
			// Skips the CLR size and the final 8-byte directory, which assumes the section table
			// follows directly.
			bin.ReadBytes(0x0C);

            // Section Table (Section Headers)
            // [Name][VSize][VAddr][RawSize][RawAddr][Reloc Ptr][Linenum Ptr][Nreloc][Nlinenum][Flags]

            ImageSectionHeaders = new SectionHeader[sectionCount];

            // Each 40-byte header is an 8-byte name, four fields, then 16 bytes of relocation,
            // line-number and flag data.
            for (int i=0;i<sectionCount;i++)
            {
                SectionHeader ish = new SectionHeader();
                bin.ReadBytes(0x08);
                ish.VirtualSize = bin.ReadUInt32();
                ish.VirtualAddress = bin.ReadUInt32();
                ish.RawSize = bin.ReadUInt32();
                ish.RawPointer = bin.ReadUInt32();
                bin.ReadBytes(0x10);
                ImageSectionHeaders[i] = ish;
            }

            // Go to Com+ Header
            bin.BaseStream.Position = RvaToFileOffset(comRva);

			// Skip Size
			bin.ReadBytes(0x08);

            // The metadata RVA sits 8 bytes into the CLR header, after the size and runtime
            // version fields.
            uint metaRva = bin.ReadUInt32();
            bin.BaseStream.Position = RvaToFileOffset(metaRva);

            uint metaSig = bin.ReadUInt32();
            // Checks the metadata root signature.
            if (metaSig != 0x424A5342) throw new ApplicationException("No Metadata Header");

            // Skips the major/minor version and reserved fields that come before the version
            // string length.
            bin.ReadBytes(0x8);
            
            uint metaVersionCount = bin.ReadUInt32();
            string metaVersion = string.Empty;

            // read version
            for( int i=0; i< metaVersionCount; i++)
            {
                metaVersion += (char)bin.ReadByte();
            }
            // Drops the leading character and appends ".0", so "v2.0.50727" becomes "2.0.50727.0".
            dotNetVersion = new Version(metaVersion.Substring(1) + ".0");

			// Any runtime with major version 3 or higher is classed as an invalid runtime.
			if (dotNetVersion.Major>=3)
			{
				status = FileStatus.DotNetFileAndInvalidRuntime;
			}
			else
			{
				status = FileStatus.DotNetFileAndValidRuntime;
			}
		}   

		/// <summary>
		/// GC.SuppressFinalize runs only when a reader was still referenced.
		/// </summary>
		private void Dispose(bool disposing) 
		{
			if (disposing && bin != null) 
			{
				// get rid of associated file 
				bin.Close();
				bin=null;
				GC.SuppressFinalize(this);
			}
		}

        /// <summary>
        /// Implements the <see cref="System.IDisposable.Dispose"/> method. Cleans up the file handle.
        /// </summary>
		public void Dispose() 
		{
			Dispose(true);
		}
	}
}
