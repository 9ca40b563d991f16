using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;

namespace ZalriLio.BackupReader.LogRescue.MTF
{
    /// <summary>
    /// This helper class holds the contents of all the SQLFileStream 
    /// objects found in the database. 
    /// </summary>
    sealed internal class SQLFileStreams
    {
        readonly IList<SQLFileStream> m_FileStreams;

        
        internal SQLFileStreams(IList<SQLFileStream> fileStreams)
        {
            m_FileStreams = new List<SQLFileStream>(fileStreams.Count);

            for (var i = 0; i < fileStreams.Count; i++)
            {
                if (fileStreams[i].Entries != 0)
                {
                    m_FileStreams.Add(fileStreams[i]);
                }
            }
        }

        /// <summary> 
        /// This routine is used to copy the contents of a filestream
        /// in to a byte buffer.
        ///  </summary>
        internal Int64 GetBytes(FileStreamValue fsv, Int64 dataIndex, Byte[] buffer, int bufferIndex, int length)
        {
            //do we know about this file?

            foreach (var fs in m_FileStreams)
            {
                if (fs.HasFile(fsv))
                {
                    return fs.GetBytes(fsv, dataIndex, buffer, bufferIndex, length);
                }
            }
            return 0;
        }

        internal byte[] Contents(FileStreamValue fsv)
        {
            //go through all our FStreams finding the first that contains
            //matching FStream data

            foreach (var fs in m_FileStreams)
            {
                var ret = fs.Contents(fsv);
                if (ret != null)
                {
                    return ret;
                }
            }

            return new byte[0];

        }
    }

    sealed internal class FileStreamValue
    {
        readonly byte m_ColType;
        readonly int m_FileID;
        readonly FileStreamLSN m_CreateLSN;

        internal FileStreamValue(byte[] bytes, int offset)
        {
            m_ColType = bytes[offset];
            m_FileID = BitConverter.ToInt32(bytes, offset + 3);
            m_CreateLSN = new FileStreamLSN(bytes, offset);
        }

        internal int FileID => m_FileID;
        internal FileStreamLSN CreateLSN => m_CreateLSN;

        internal sealed class FileStreamLSN
        {
            internal UInt32 m_LSN1;
            internal UInt32 m_LSN2;
            internal UInt32 m_LSN3;

            internal FileStreamLSN(uint lsn1, uint lsn2, uint lsn3)
            {
                m_LSN1 = lsn1;
                m_LSN2 = lsn2;
                m_LSN3 = lsn3;
            }

            internal FileStreamLSN(byte[] b, int offset)
            {
                m_LSN1 = BitConverter.ToUInt32(b, offset + 36);
                m_LSN2 = BitConverter.ToUInt32(b, offset + 40);
                m_LSN3 = BitConverter.ToUInt32(b, offset + 44);
            }

            public override bool Equals(object o)
            {
                if (o is FileStreamLSN lsn)
                {
                    return m_LSN1 == lsn.m_LSN1 && m_LSN2 == lsn.m_LSN2 && m_LSN3 == lsn.m_LSN3;
                }

                return false;
            }

            public override int GetHashCode()
            {
                return (int)m_LSN1 ^ ((int)m_LSN2 << 4) ^ ((int)m_LSN3 << 8);
            }
        }
    }

    sealed internal class SQLFileStream
    {
        readonly Stream m_MTFFile;
        readonly Dictionary<FileStreamValue.FileStreamLSN, IList<FileStreamContents>> m_FSLookup;

        internal SQLFileStream(Stream MTFFile)
        {
            m_MTFFile = MTFFile;
            m_FSLookup = new Dictionary<FileStreamValue.FileStreamLSN, IList<FileStreamContents>>(10);
        }

        internal int Entries
        {
            get
            {
                return m_FSLookup.Count;
            }
        }

        internal enum FileStreamBlockType : byte
        {
            Unknown = 0x00,
            File = 0x01,
            Directory = 0x02,
            Padding = 0x04,
            Termination = 0x8
        }

        internal long ReadFileStreamData(long initialOffset)
        {
            if (m_MTFFile.Seek(initialOffset, SeekOrigin.Begin) != initialOffset)
            {
                return -1;
            }

            var buff = new byte[4];
            //check that we've got the right file
            if (m_MTFFile.Read(buff, 0, buff.Length) != buff.Length)
            {
                return -1;
            }
            if (BitConverter.ToInt32(buff, 0) != 0x53364850) //"PH6S"
            {
                return -1;
            }

            //first block is always the FILL
            var offset = initialOffset;

            //skip over the rest of the 1st block
            m_MTFFile.Seek(56, SeekOrigin.Current);

            //now I know where the 2nd block is :-
            if (m_MTFFile.Read(buff, 0, buff.Length) != buff.Length)
            {
                return -1;
            }
            offset += BitConverter.ToUInt32(buff, 0);

            var enc = new UnicodeEncoding();

            var blockType = FileStreamBlockType.Unknown;
            while (blockType != FileStreamBlockType.Termination)
            {

                //new lets go past wherever we are and look for more blocks
                if (m_MTFFile.Seek(offset, SeekOrigin.Begin) != offset)
                {
                    return -1;
                }

                //read type
                if (m_MTFFile.Read(buff, 0, buff.Length) != buff.Length)
                {
                    return -1;
                }

                blockType = (FileStreamBlockType)buff[2];
                switch (blockType)
                {
                    case FileStreamBlockType.File:
                        {
                            if (m_MTFFile.Seek(offset + 56, SeekOrigin.Begin) != offset + 56)
                            {
                                return -1;
                            }

                            //header block size
                            if (m_MTFFile.Read(buff, 0, buff.Length) != buff.Length)
                            {
                                return -1;
                            }

                            var HeaderSize = BitConverter.ToUInt32(buff, 0);

                            if (m_MTFFile.Seek(offset + 52, SeekOrigin.Begin) != offset + 52)
                            {
                                return -1;
                            }

                            //data size
                            if (m_MTFFile.Read(buff, 0, buff.Length) != buff.Length)
                            {
                                return -1;
                            }

                            long DataLength = BitConverter.ToUInt32(buff, 0);

                            //rest of header is the filename
                            var nameBuff = new byte[(int)HeaderSize - 60];

                            if (m_MTFFile.Seek(offset + 60, SeekOrigin.Begin) != offset + 60)
                            {
                                return -1;
                            }
                            if (m_MTFFile.Read(nameBuff, 0, nameBuff.Length) != nameBuff.Length)
                            {
                                return -1;
                            }

                            var name = enc.GetString(nameBuff);

                            if (m_MTFFile.Seek(offset + 0x8, SeekOrigin.Begin) != offset + 0x8)
                            {
                                return -1;
                            }

                            if (m_MTFFile.Read(buff, 0, buff.Length) != buff.Length)
                            {
                                return -1;
                            }
                            var fscontent = new FileStreamContents
                            {
                                m_Length = BitConverter.ToUInt32(buff, 0),
                                m_Offset = offset + HeaderSize,
                            };

                            //the name holds the lsn as hex values
                            uint lsn2, lsn3;

                            var lsnHX = new FileStreamValue.FileStreamLSN(GetLSNFromString(name, out lsn2, out lsn3), lsn2, lsn3);

                            IList<FileStreamContents> contents;
                            if (!m_FSLookup.TryGetValue(lsnHX, out contents))
                            {
                                contents = new List<FileStreamContents>(10);
                                m_FSLookup.Add(lsnHX, contents);
                            }
                            else
                            {
                                //might need to subtract some bytes off this - seems some space gets left in 
                                //MTF backups when there's a L-C-H combination
                                foreach (var fsc in contents)
                                {
                                    fscontent.m_Length -= fsc.m_Length;
                                }
                            }

                            if (contents.Count == 0)
                            {
                                if (fscontent.m_Length > DataLength)
                                {
                                    fscontent.m_Length = DataLength;
                                }
                            }
                            else if (fscontent.m_Length > (offset + DataLength))
                            {
                                //Datalength becomes pointless after the 1st time around
                                fscontent.m_Length = offset + DataLength;
                            }

                            contents.Add(fscontent);

                            offset += HeaderSize;
                            offset += DataLength;
                            if ((offset % 512) != 0)
                            {
                                offset += 512 - (offset % 512);
                            }
                            break;
                        }
                    case FileStreamBlockType.Directory:
                    case FileStreamBlockType.Padding:
                    case FileStreamBlockType.Termination:
                        {
                            int toSkip = blockType == FileStreamBlockType.Padding || blockType == FileStreamBlockType.Directory ? 56 : 4;
                            //all i need to do with these is to move my pointer on 
                            if (m_MTFFile.Seek(offset + toSkip, SeekOrigin.Begin) != offset + toSkip)
                            {
                                return -1;
                            }

                            if (m_MTFFile.Read(buff, 0, buff.Length) != buff.Length)
                            {
                                return -1;
                            }

                            offset += BitConverter.ToInt32(buff, 0);
                            
                            break;
                        }
                    default:
                        throw new BackupReaderException($"Unexpected FileStream block type {buff[2]}");
                }
            }

            //This is the total size of the FILL + all the bytes that we've read
            //This means that the file pointer will now be located after all the
            //FILLs in the MTF file.
            return (offset - initialOffset);
        }

        static uint GetLSNFromString(string filePath, out uint lsn2, out uint lsn3)
        {
            //trim off any NULL characters if there are any
            int tmpIDX = filePath.IndexOf('\0');
            if (tmpIDX > 0)
            {
                filePath = filePath.Substring(0, tmpIDX);
            }

            //trim off any directory
            filePath = filePath.Substring(filePath.LastIndexOf('\\') + 1);

            var endIDX = filePath.IndexOf('-');
            var result = uint.Parse(filePath.Substring(0, endIDX), NumberStyles.HexNumber);

            var sidx = endIDX + 1;
            endIDX = filePath.LastIndexOf('-');

            lsn2 = uint.Parse(filePath.Substring(sidx, endIDX - sidx), NumberStyles.HexNumber);

            lsn3 = uint.Parse(filePath.Substring(endIDX + 1), NumberStyles.HexNumber);

            return result;
        }

        internal bool HasFile(FileStreamValue fsv)
        {
            return m_FSLookup.ContainsKey(fsv.CreateLSN);
        }

        internal Int64 GetBytes(FileStreamValue fsv, Int64 dataIndex, Byte[] buffer, int bufferIndex, int length)
        {
            IList<FileStreamContents> contents;
            if (!m_FSLookup.TryGetValue(fsv.CreateLSN, out contents))
            {
                return 0;
            }

            Int64 totalLength = 0;
            foreach (var fsc in contents)
            {
                totalLength += fsc.m_Length;
            }

            //they just want to know the length of the whole filestream itself
            if (buffer == null)
            {
                return totalLength;
            }

            //buffer index too big, or nothing in the buffer or too many bytes requested
            if (dataIndex >= totalLength || dataIndex < 0 || bufferIndex >= buffer.Length || length <= 0)
            {
                return 0;
            }

            //if there's not enough room in the buffer to hold all the data - let's limit the amount they're looking for
            if (bufferIndex + length > buffer.Length)
            {
                length = buffer.Length - bufferIndex;
            }

            //if there isn't enough info in the file to meet this huge request - just work out how much data we can return
            //better than returning an ArgOutOfRange exception
            if (dataIndex + length > totalLength)
            {
                length = (int)(totalLength - dataIndex);
            }

            if (length > 0)
            {
                Int64 lastPos = 0;
                for (var i = 0; i < contents.Count; i++) //find the block that contains the start of what they want
                {
                    if (lastPos + contents[i].m_Length > dataIndex)
                    {
                        //read from the i-th FStream, and then the next and the next, if the FStreams contain more
                        //than is required for a single read
                        var lengthToRead = length;


                        dataIndex -= lastPos;

                        for (var j = i; j < contents.Count; j++)
                        {
                            if (lengthToRead <= 0)
                            {
                                break; //we've read everything they wanted
                            }

                            //read from the fstream
                            ReadData(j, contents, dataIndex, buffer, ref bufferIndex, ref lengthToRead);

                            //starting point next time around is the start of the FStream
                            dataIndex = 0;

                        }

                        break;
                    }
                    lastPos += contents[i].m_Length;
                }
            }

            return length;
        }

        void ReadData(int fs, IList<FileStreamContents> lfsc, long dataIndex, byte[] buffer, ref int bufferIndex, ref int length)
        {
            var fsc = lfsc[fs];

            //jump to where we want to start to read from
            m_MTFFile.Seek(fsc.m_Offset + dataIndex, SeekOrigin.Begin);

            //read the bytes we need
            int numRead;
            if (dataIndex + length < fsc.m_Length)
            {
                numRead = m_MTFFile.Read(buffer, bufferIndex, length);
            }
            else
            {
                //read to the end of the FStream
                numRead = m_MTFFile.Read(buffer, bufferIndex, (int)(fsc.m_Length - dataIndex));
            }

            //next reading starts after what we've already read
            bufferIndex += numRead;

            //next reading starts after what we've read, from the start of next FStream
            length -= numRead;
        }

        internal byte[] Contents(FileStreamValue fsv)
        {
            if (!m_FSLookup.TryGetValue(fsv.CreateLSN, out var contents))
            {
                return null;
            }

            Int64 totalLength = 0;
            foreach (var fsc in contents)
            {
                totalLength += fsc.m_Length;
            }

            var ret = new byte[totalLength];

            Int64 currentPos = 0;
            foreach (var fsc in contents)
            {
                m_MTFFile.Seek(fsc.m_Offset, SeekOrigin.Begin);
                m_MTFFile.Read(ret, (int)currentPos, (int)fsc.m_Length);
                currentPos += fsc.m_Length;
            }

            return ret;
        }

        sealed internal class FileStreamContents
        {
            internal Int64 m_Offset;
            internal Int64 m_Length;
        }
    }
}
