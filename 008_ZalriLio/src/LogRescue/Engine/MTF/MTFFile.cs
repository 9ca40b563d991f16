using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using ZalriLio.BackupReader;
using ZalriLio.BackupReader.LogRescue.MTF;

namespace ZalriLio.LogRescue.Engine.MTF
{
	/// <summary>
	/// Represents a SQL Server backup file in memory.
	/// </summary>
	internal sealed partial class MTFFile
	{
		private const int MAX_DBLK_SIZE = 256;
		private const int SEEK_BLOCK_SIZE = 20971520;
		private int m_SoftFilemarkBlockSize = 512;

		private Int64 m_Offset = 0;		
		private DatabaseBackup m_DatabaseBackupInstanceInfo = null;
		private readonly List<DatabaseBackup> m_DataBaseBackups = null;
		private readonly bool m_Compressed = false;
		private Stream m_Stream = null;				// This is a compression stream wrapper around the real stream
		private readonly Stream m_RawStream = null;			// This is a raw stream we use to seek when we deal with multiplexed tapes
		private readonly string m_FileName = null;
		private RAIDInfo m_RaidInfo;
		private SQLFileStream m_fsBlock;

		/// <summary>
		/// Determines whether a file looks like an MTF file by inspecting file signatures.
		/// </summary>
		/// <param name="filename">File to examine.</param>
		/// <returns>True if the file looks like an MTF file.</returns>
		public static bool IsMTFFile(string filename)
		{
			using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				if (Registry.Get("DisableTapeHeaderCheck", "0") != "1")
				{
					try
					{
						byte[] buffer = new byte[4];
						stream.Seek(0, SeekOrigin.Begin);
						stream.Read(buffer, 0, 4);
						if (Encoding.ASCII.GetString(buffer) != "TAPE")
						{
							buffer = new byte[8];
							stream.Seek(0, SeekOrigin.Begin);
							stream.Read(buffer, 0, 8);
							if (Encoding.ASCII.GetString(buffer) != "MSSQLBAK")
							{
								ZalriLio.BackupReader.Logger.Default.Log("MTF file signature unexpected - was actually: {0}", Encoding.ASCII.GetString(buffer));
								return false;
							}
						}
					}
					catch (Exception ex)
					{
						ZalriLio.BackupReader.Logger.Default.Log(ex);
						return false;
					}
				}
				return true;
			}
		}

		#region Native Constructors/Destructors
		public unsafe MTFFile(Stream stream, IProgressTracker tracker, out ulong trackerTotal, bool onlyReadOneHeader, string fileName)
		{
			//
			// First, check file is really an MTF file.
			//
			byte[] fileSig;
			if (Registry.Get("DisableTapeHeaderCheck", "0") != "1")
			{
				try
				{
					fileSig = new byte[4];
					stream.Seek(0, SeekOrigin.Begin);
					stream.Read(fileSig, 0, 4);
					if (Encoding.ASCII.GetString(fileSig) != "TAPE")
					{
						fileSig = new byte[8];
						stream.Seek(0, SeekOrigin.Begin);
						stream.Read(fileSig, 0, 8);
						if (Encoding.ASCII.GetString(fileSig) != "MSSQLBAK")
						{
							ZalriLio.BackupReader.Logger.Default.Log("MTF file signature unexpected - was actually: {0}", Encoding.ASCII.GetString(fileSig));
							throw new BackupReaderException(Strings.Error_GenericInitFatalError);
						}
						m_Compressed = true;
					}
				}
				catch (Exception ex)
				{
					ZalriLio.BackupReader.Logger.Default.Log(ex);
					throw new BackupReaderException(Strings.Error_GenericInitFatalError);
				}
			}

			m_RawStream = stream;
			m_FileName = fileName;
			// If the file was compressed we need to use a wrapper stream that will decompress it for us.
			if (m_Compressed)
			{
				// We don't want something reading the data in as if it was something else.
				m_Offset = m_RawStream.Position = 16;
				m_Stream = new BackupCompressedStream(m_RawStream, new SS2008CompressionReader(m_RawStream, m_FileName), m_FileName);
			}
			else
			{
				m_Stream = stream;
			}

			m_DataBaseBackups = new List<DatabaseBackup>();
			CommonBlockHeader dblkCommon;
			byte[] buffer = new byte[MAX_DBLK_SIZE];

			// Work out how far the tracker goes till 100%
			trackerTotal = (ulong)m_Stream.Length / 768;
			bool firstMSDA = false;

			while ((!onlyReadOneHeader || !firstMSDA ) && Read(m_Offset, buffer))
			{
				if ((tracker != null) && (m_Stream.Length > 0))
				{
					tracker.SetStatus((int)((100 * m_Stream.Position) / m_Stream.Length));
				}
				fixed (byte* buf = buffer)
				{
					dblkCommon = *((CommonBlockHeader*)buf);
					switch ((CommonBlockHeader.DBLKTypes)dblkCommon.DBLKType)
					{
							//TAPE header
						case CommonBlockHeader.DBLKTypes.MTF_TAPE:
							{
								HandleTAPE(*(DescriptorBlockTAPE*)buf);
								break;
							}
						case CommonBlockHeader.DBLKTypes.MTF_SFMB:
							{
								HandleSFMB();
								break;
							}
						case CommonBlockHeader.DBLKTypes.MTF_SSET:
							{
								HandleSSET(*(DescriptorBlockSSET*)buf);
								break;
							}
						case CommonBlockHeader.DBLKTypes.MTF_ESET:
							{
								HandleESET(*(DescriptorBlockESET*)buf);
								break;
							}
						case CommonBlockHeader.DBLKTypes.MTF_VOLB:
							{
								HandleVOLB(*(DescriptorBlockVOLB*)buf);
								break;
							}
						case CommonBlockHeader.DBLKTypes.MTF_MSCI:
							{
								HandleMSCI(*(DescriptorBlockMSCI*)buf);
								firstMSDA = true; // this is the last thing we do in the MTF before we find the MSDA, so now we can just read the MSDA
								break;
							}
						case CommonBlockHeader.DBLKTypes.MTF_MQSS:
							{
								HandleMQSS(*(DescriptorBlockMQSS*)buf);
								break;
							}
						case CommonBlockHeader.DBLKTypes.MTF_MSDA:
							{
								HandleMSDA(*(DescriptorBlockMSDA*)buf, tracker);
								break;
							}
						case CommonBlockHeader.DBLKTypes.MTF_MSTL:
							{
								ConsumeBoringBlockSet(dblkCommon);
								break;
							}
						case CommonBlockHeader.DBLKTypes.MTF_MSLS:
							{
								HandleMSLS(*(DescriptorBlockMSLS*)buf);
								break;
							}
						case CommonBlockHeader.DBLKTypes.MTF_PH6S:
							{
								HandlePH6S();
								break;
							}
						default:
							{
								ConsumeBoringBlockSet(dblkCommon);
								break;
							}
					}
				}
			}
		}

		~MTFFile()
		{
			if (m_Stream != null)
			{
				m_Stream.Close();
				m_Stream = null;
			}
		}
		#endregion
		
		private unsafe void ConsumeBoringBlockSet(CommonBlockHeader commonBlockHeader)
		{
			// Skip to the correct event we need to consume
			// We do this by seeking forwards from the current FILE position
			// by the 'first event offset' found in the common block header

			// Apply the offset to our current position
			m_Offset += commonBlockHeader.FirstEventOffset;

			// ReRead another block to get the stream header
			StreamHeader streamHeader;
			byte[] buffer = new byte[MAX_DBLK_SIZE];

			if (!Read(m_Offset, buffer))
			{
				return;
			}

			fixed (byte* buf = buffer)
			{
				streamHeader = *((StreamHeader*)buf);
			}

			// Loop through the sections ignoring each one until we find the section end marker
			while (streamHeader.StreamID != 0x44415053) // S P A D
			{
				m_Offset += 22 + (Int64)streamHeader.Length;
				m_Offset = LongCeiling4(m_Offset);

				if (!Read(m_Offset, buffer))
				{
					return;
				}

				fixed (byte* buf = buffer)
				{
					streamHeader = *((StreamHeader*)buf);
				}
			}
			// We've found the end of the section, advance the file stream pointer
			// past the terminating entry.
			m_Offset += 22 + (Int64)streamHeader.Length;
			m_Offset = LongCeiling4(m_Offset);
		}

		private void HandlePH6S()
		{
			if (m_fsBlock == null)
			{
				m_fsBlock = new SQLFileStream(m_Stream);
			}
			Int64 res = m_fsBlock.ReadFileStreamData(m_Offset);
			if (res < 0)
			{
				throw new Exception("Filestream block cannot be read.");
			}

			// We've found the end of the section, advance the file stream pointer
			// past the terminating entry.
			m_Offset += res;
		}

		internal SQLFileStream SQLFileStreamInfo
		{
			get
			{
				return m_fsBlock;
			}
		}

		private unsafe void HandleTAPE(DescriptorBlockTAPE dblkTape)
		{
			byte[] buffer = new byte[MAX_DBLK_SIZE];
			m_SoftFilemarkBlockSize = dblkTape.SoftFilemarkBlockSize * 512;

			if (m_SoftFilemarkBlockSize <= 0)
				throw new ArgumentOutOfRangeException("dblkTape", "This parameter must be positive.");

			// Skip to the correct event we need to consume
			// We do this by seeking forwards from the current FILE position
			// by the 'first event offset' found in the common block header
			m_Offset += dblkTape.CommonBlockHeader.FirstEventOffset;

			if (!Read(m_Offset, buffer))
			{
				return;
			}

			StreamHeader streamHeader;
			fixed (byte* buf = buffer)
			{
				streamHeader = *((StreamHeader*)buf);
			}

			while (streamHeader.StreamID != 0x44415053) // S P A D
			{
				if (streamHeader.StreamID == 0x44494152) 	// R A I D
				{
					unsafe
					{
						fixed (byte* buf = buffer)
						{
							m_RaidInfo = *((RAIDInfo*)(buf + 22));
						}
					}
				}
				// Apply the offset to our current position
				m_Offset += 22 + (Int64)streamHeader.Length;
				m_Offset = LongCeiling4(m_Offset);

				if (!Read(m_Offset, buffer))
				{
					return;
				}

				fixed (byte* buf = buffer)
				{
					streamHeader = *((StreamHeader*)buf);
				}
			}
			// We've found the end of the section, advance the file stream pointer
			// past the terminating entry.
			if (m_Compressed)
			{
				// We don't want something reading the data in as if it was something else.
				m_Offset = m_RawStream.Position = 1024;
				m_Stream = new BackupCompressedStream(m_RawStream, m_FileName);
			}
			else
			{
				m_Offset += 22 + (Int64)streamHeader.Length;
				m_Offset = LongCeiling4(m_Offset);
			}
		}

		private void HandleSFMB()
		{
			m_Offset += m_SoftFilemarkBlockSize;
		}

		private unsafe void HandleSSET(DescriptorBlockSSET dblkSset)
		{
			m_DatabaseBackupInstanceInfo = new DatabaseBackup(this, dblkSset.BindingGuid);
			
			m_DatabaseBackupInstanceInfo.SsetOffset = m_Offset;
			if (m_RaidInfo.m_RaidType != 0)
			{
				m_DatabaseBackupInstanceInfo.RAIDInformation = m_RaidInfo;
			}
			StreamHeader streamHeader;
			byte[] buffer = new byte[ (int)dblkSset.DataSetName.Size ];
			if (Read(m_Offset + dblkSset.DataSetName.Offset, buffer))
			{
				m_DatabaseBackupInstanceInfo.BackupSetName = Encoding.Unicode.GetString(buffer);
			}
			// Skip to the correct event we need to consume
			// We do this by seeking forwards from the current FILE position
			// by the 'first event offset' found in the common block header

			m_Offset += dblkSset.CommonBlockHeader.FirstEventOffset;

			// Read another block to get the stream header
			buffer = new byte[MAX_DBLK_SIZE];

			if (!Read(m_Offset, buffer))
			{
				return;
			}
			unsafe
			{
				fixed (byte* buf = buffer)
				{
					streamHeader = *((StreamHeader*)buf);
				}
			}
			if (streamHeader.StreamID == 0x44415053) // S P A D
			{
				// We've found the end of the section, advance the file stream pointer
				// past the terminating entry.
				m_Offset += 22 + (Int64)streamHeader.Length;
				m_Offset = LongCeiling4(m_Offset);
			}
		}

		private unsafe void HandleESET(DescriptorBlockESET dblkEset)
		{
			// Skip to the correct event we need to consume
			// We do this by seeking forwards from the current FILE position
			// by the 'first event offset' found in the common block header

			// Apply the offset to our current position
			m_Offset += dblkEset.CommonBlockHeader.FirstEventOffset;

			// ReRead another block to get the stream header
			StreamHeader streamHeader;
			byte[] buffer = new byte[MAX_DBLK_SIZE];
			if (!Read(m_Offset, buffer))
			{
				return;
			}
			fixed (byte* buf = buffer)
			{
				streamHeader = *((StreamHeader*)buf);
			}
			// Loop through the sections ignoring each one until we find the section end marker
			while (streamHeader.StreamID != 0x44415053) // S P A D
			{
				m_Offset += 22 + (Int64)streamHeader.Length;
				m_Offset = LongCeiling4(m_Offset);

				if (!Read(m_Offset, buffer))
				{
					return;
				}

				fixed (byte* buf = buffer)
				{
					streamHeader = *((StreamHeader*)buf);
				}
			}
			// We've found the end of the section, advance the file stream pointer
			// past the terminating entry.
			m_Offset += 22 + (Int64)streamHeader.Length;
			m_Offset = LongCeiling4(m_Offset);
		}

		private unsafe void HandleMQSS(DescriptorBlockMQSS dblkMQSS)
		{
			// Skip to the correct event we need to consume

			// We do this by seeking forwards from the current FILE position
			// by the 'first event offset' found in the common block header
			m_Offset += dblkMQSS.CommonBlockHeader.FirstEventOffset + 22;
			m_Offset = LongCeiling4(m_Offset);
			// Read another block to get the stream header
			byte[] buffer = new byte[MAX_DBLK_SIZE];
			if (Read(m_Offset, buffer))
			{
				// Read another block to get the stream header
				fixed (byte* buf = buffer)
				{
					StreamHeader streamHeader = *((StreamHeader*)buf);
					if (streamHeader.StreamID == 0x44415053) // S P A D
					{
						// We've found the end of the section, advance the file stream pointer
						// past the terminating entry.
						m_Offset += 22 + (Int64)streamHeader.Length;
						m_Offset = LongCeiling4(m_Offset);
					}
				}
			}
		}

		private unsafe void HandleVOLB(DescriptorBlockVOLB dblkVolb)
		{
			// Skip to the first event
			// Skip to the correct event we need to consume
			// We do this by seeking forwards from the current FILE position
			// by the 'first event offset' found in the common block header

			// Apply the offset to our current position
			m_Offset += dblkVolb.CommonBlockHeader.FirstEventOffset;

			// ReRead another block to get the stream header
			StreamHeader streamHeader;
			byte[] buffer = new byte[MAX_DBLK_SIZE];

			if (!Read(m_Offset, buffer))
			{
				return;
			}

			fixed (byte* buf = buffer)
			{
				streamHeader = *((StreamHeader*)buf);
			}

			if (streamHeader.StreamID == 0x44415053) // S P A D
			{
				// We've found the end of the section, advance the file stream pointer
				// past the terminating entry.
				m_Offset += 22 + (Int64)streamHeader.Length;
				m_Offset = LongCeiling4(m_Offset);
			}
		}

		private unsafe void HandleMSCI(DescriptorBlockMSCI dblkMsci)
		{
			m_Offset += dblkMsci.CommonBlockHeader.FirstEventOffset;
			// Read another block to get the stream header
			StreamHeader streamHeader;
			byte[] buffer = new byte[MAX_DBLK_SIZE];

			if (!Read(m_Offset, buffer))
			{
				return;
			}

			fixed (byte* buf = buffer)
			{
				streamHeader = *((StreamHeader*)buf);
				if (streamHeader.StreamID == 0x4943514D) // 'M Q C I'
				{
					// Seek ahead to read the stream header

					Int64 configInfoLength = (Int64)streamHeader.Length + 22;
					if (configInfoLength < 22 + sizeof(SQLConfigInfo) || configInfoLength > int.MaxValue || configInfoLength > m_Stream.Length - m_Offset)
					{
						ZalriLio.BackupReader.Logger.Default.Log("MTF - MQCI stream length out of range: {0}", streamHeader.Length);
						throw new BackupReaderException(Strings.Error_GenericInitFatalError);
					}

					m_Stream.Seek(m_Offset, SeekOrigin.Begin);
					byte[] configInfoBuffer = new byte[(int)configInfoLength];
					m_Stream.Read(configInfoBuffer, 0, configInfoBuffer.Length);

					fixed (byte* configInfoBufferPtr = configInfoBuffer)
					{
						SQLConfigInfo scf = *((SQLConfigInfo*)(configInfoBufferPtr + 22));
						Logger.WriteLine("---------------------- new MQCI");
						m_DatabaseBackupInstanceInfo.SqlConfigInfo = scf;
					}
				}
				else
					Logger.WriteLine("MTF - Strange stream id where MQCI was expected!");
			}

			// Skip to the correct event we need to consume
			// We do this by seeking forwards from the current FILE position
			// by the 'first event offset' found in the common block header
			m_Offset += 22 + (Int64)streamHeader.Length;
			m_Offset = LongCeiling4(m_Offset);
			// Read another block to get the stream header
			if (Read(m_Offset, buffer))
			{
				// Read another block to get the stream header
				fixed (byte* buf = buffer)
				{
					streamHeader = *((StreamHeader*)buf);
					if (streamHeader.StreamID == 0x44415053) // S P A D
					{
						// We've found the end of the section, advance the file stream pointer
						// past the terminating entry.
						m_Offset += 22 + (Int64)streamHeader.Length;
						m_Offset = LongCeiling4(m_Offset);
					}
				}
			}
		}

		private unsafe void HandleMSDA(DescriptorBlockMSDA dblkMsda, IProgressTracker tracker)
		{
			m_Offset += dblkMsda.CommonBlockHeader.FirstEventOffset;

			// Read another block to get the stream header
			StreamHeader streamHeader;
			byte[] buffer = new byte[MAX_DBLK_SIZE];

			if (!Read(m_Offset, buffer))
			{
				return;
			}

			fixed (byte* buf = buffer)
			{
				streamHeader = *((StreamHeader*)buf);
				if (streamHeader.StreamID != 0x44415041) // 'A P A D'
				{
					Logger.WriteLine("MTF - Strange stream id where APAD was expected!");
				}
					{
						// We've found the start of the apad, advance the file stream pointer
						// past the terminating entry.
					m_Offset += 22 + (Int64)streamHeader.Length;
					m_Offset = LongCeiling4(m_Offset);
				}
			}
            if (Read(m_Offset, buffer))
            {
                // Read another block to get the stream header
                fixed (byte* buf = buffer)
                {
                    streamHeader = *((StreamHeader*)buf);
                }
                while (streamHeader.StreamID == 0x4144514D) // 'M Q D A'
                {
                    if (streamHeader.Length != 0)
                    {
                        FullBackupExtent backupExtent = default(FullBackupExtent);
                        backupExtent.Offset = m_Offset + 22 + 2;
                        backupExtent.Size = (Int64)streamHeader.Length - 2;
                        m_DatabaseBackupInstanceInfo.FullBackupExtents.Add(backupExtent);
                    }
                    m_Offset += 22 + (Int64)streamHeader.Length;
                    m_Offset = LongCeiling4(m_Offset);
                    TrackedSeek(m_Offset, tracker);
                    if (!Read(m_Offset, buffer))
                    {
                        throw new EndOfStreamException();
                    }
                    // Read another block to get the stream header
                    fixed (byte* buf = buffer)
                    {
                        streamHeader = *((StreamHeader*)buf);
                    }
                    if (streamHeader.StreamID == 0x44415041) // 'A P A D'
                    {
                        // We've found a padding stream, advance the file stream pointer
                        // past it.
                        m_Offset += 22 + (Int64)streamHeader.Length;
                        m_Offset = LongCeiling4(m_Offset);
                        Read(m_Offset, buffer);
                        fixed (byte* buf = buffer)
                        {
                            streamHeader = *((StreamHeader*)buf);
                        }
                    }
                }
                if (streamHeader.StreamID == 0x44415053) // S P A D
                {
                    // We've found the end of the section, advance the file stream pointer
                    // past the terminating entry.
                    m_Offset += 22 + (Int64)streamHeader.Length;
                    m_Offset = LongCeiling4(m_Offset);
                }
            }
        }

		#region Utility Functions

		private static Int64 LongCeiling4(Int64 num)
		{
			return ((num + 3) / 4) * 4;
		}
		#endregion

		#region Properties

		public List<DatabaseBackup> DataBaseBackups
		{
			get
			{
				return m_DataBaseBackups;
			}
		}

		public DatabaseBackup LastDatabaseBackup
		{
			get
			{
				return m_DatabaseBackupInstanceInfo;
			}
		}

		#endregion

		#region Public Interface Functions

		public int Read(Int64 offset, byte[] buffer, int length)
		{
			if (buffer == null)
				return 0;

			int retValue;
			lock (this)
			{
				if (m_Stream.Seek(offset, SeekOrigin.Begin) != offset)
				{
					retValue = 0;

				}
				else
					retValue = m_Stream.Read(buffer, 0, length);
			}
			return retValue;
		}

		#endregion Public Interface Functions

		#region Internal Utility Functions

		private bool Read(Int64 offset, byte[] buffer)
		{
			bool retValue;

			lock (this)
			{


				if (buffer == null)
					return false;

				Int64 seekReturn;
				try
				{
                    seekReturn = m_Stream.Seek(offset, SeekOrigin.Begin);
                }
                catch (IOException ex)
                {
                    ZalriLio.BackupReader.Logger.Default.Log("IOException: tried to seek to {0}", offset);
					throw new BackupReaderException(Strings.Error_GenericInitFatalError, ex);
				}
				retValue = (seekReturn == offset);
				seekReturn = m_Stream.Read(buffer, 0, buffer.Length);
                retValue = retValue && (seekReturn == buffer.Length);
			}
			return retValue;
		}

        private void TrackedSeek(Int64 offset, IProgressTracker tracker)
        {
            try
            {
                // If this is a compressed stream we might still be decompressing because we've had to use read to seek.
                // Just let it finish up what it's doing.
                if (offset < m_Stream.Position)
                {
                    m_Stream.Seek(offset, SeekOrigin.Begin);
                }

                Int64 seekPos = m_Stream.Position;
                while (offset - m_Stream.Position > SEEK_BLOCK_SIZE)
                {
                    seekPos += SEEK_BLOCK_SIZE;
                    m_Stream.Seek(seekPos, SeekOrigin.Begin);
                    if ((tracker != null) && (m_Stream.Length > 0))
                    {
                        tracker.SetStatus((int)((100 * m_Stream.Position) / m_Stream.Length));
                    }
                }
                m_Stream.Seek(offset, SeekOrigin.Begin);
                if ((tracker != null) && (m_Stream.Length > 0))
                {
                    tracker.SetStatus((int)((100 * m_Stream.Position) / m_Stream.Length));
                }
            }
            catch (IOException ex)
            {
                ZalriLio.BackupReader.Logger.Default.Log("IOException: tried to seek to {0}", offset);
                throw new BackupReaderException(Strings.Error_GenericInitFatalError, ex);
            }
        }

        #endregion Internal Utility Functions

        #region Struct Definitions
        [StructLayout(LayoutKind.Explicit)]
		internal struct DirectoryInformationBlock
		{
			[FieldOffset(0)]
			internal Int16 Identifier;
			[FieldOffset(2)]
			internal byte RecordType;
			[FieldOffset(48)]
			internal UInt32 FileOffset;
			[FieldOffset(52)]
			internal UInt32 FileSize;

			internal const Int16 DIRECTORY_IDENTIFIER = 25601; //0x6401
		}

		#endregion

        public Int64 FileStreamLength
        {
            get
            {
                if (m_Stream == null)
                    return 0;

                return m_Stream.Length;
            }
        }

        public void Open()
        {
        }

        public void Close()
        {
            if (m_Stream != null)
            {
                m_Stream.Close();
                m_Stream = null;
            }
        }

    }
}
