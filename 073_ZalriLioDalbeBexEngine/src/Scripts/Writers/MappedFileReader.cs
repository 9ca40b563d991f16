using System;
using System.Data.SqlTypes;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex;

namespace ZalriLio.DalbeBex.Engine.Scripts.Writers
{
    /// <summary>
    /// Reads a data compare script index file through a read-only memory mapping: the rows that
    /// ScriptFileIndexRow.Write wrote, decoded back from the mapped bytes.
    /// </summary>
    internal sealed class MappedFileReader : IDisposable
    {
        private readonly string m_FileName;
        private MemoryMappedFile m_File;
        private MemoryMappedViewAccessor m_View;
        private bool m_PointerHeld;

        internal MappedFileReader(string fileName)
        {
            m_FileName = fileName;
        }

        /// <summary>
        /// False when the file cannot be mapped (missing, empty or locked).
        /// </summary>
        internal bool Open()
        {
            try
            {
                m_File = MemoryMappedFile.CreateFromFile(m_FileName, FileMode.Open, null, 0, MemoryMappedFileAccess.Read);
                m_View = m_File.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// The address of the byte at offset in the mapping, valid until Dispose.
        /// </summary>
        internal unsafe IntPtr GetFileMapping(int offset)
        {
            if (m_View == null)
                return IntPtr.Zero;
            byte* start = null;
            m_View.SafeMemoryMappedViewHandle.AcquirePointer(ref start);
            m_PointerHeld = true;
            return new IntPtr(start + m_View.PointerOffset + offset);
        }

        private static unsafe ushort ReadUInt16(ref byte* ptr)
        {
            ushort value = (ushort)(ptr[0] | (ptr[1] << 8));
            ptr += 2;
            return value;
        }

        private static unsafe uint ReadUInt32(ref byte* ptr)
        {
            uint value = (uint)(ptr[0] | (ptr[1] << 8) | (ptr[2] << 16) | (ptr[3] << 24));
            ptr += 4;
            return value;
        }

        private static unsafe byte[] ReadBytes(ref byte* ptr, int count)
        {
            var bytes = new byte[count];
            for (int i = 0; i < count; i++)
                bytes[i] = *ptr++;
            return bytes;
        }

        /// <summary>
        /// Decodes one row at ptr and moves ptr past it: the column count, each column's ordinal,
        /// header (type in the low three bits, size from bit 3) and payload, then the file offset
        /// and file number.
        /// </summary>
        internal static unsafe ScriptFileIndexRow ReadScriptFileIndexRow(ref byte* ptr)
        {
            int count = ReadUInt16(ref ptr);
            var columns = new ushort[count];
            var values = new object[count];
            for (int i = 0; i < count; i++)
            {
                columns[i] = ReadUInt16(ref ptr);
                ushort header = ReadUInt16(ref ptr);
                int size = header >> 3;
                switch ((IndexColumnType)(header & 7))
                {
                    case IndexColumnType.SqlDecimal:
                        byte precisionAndSign = *ptr++;
                        byte scale = *ptr++;
                        int zeroMask = *ptr++;
                        zeroMask |= *ptr++ << 8;
                        var mantissa = new byte[16];
                        for (int b = 0; b < 16; b++)
                            if ((zeroMask & (1 << b)) == 0)
                                mantissa[b] = *ptr++;
                        var data = new int[4];
                        Buffer.BlockCopy(mantissa, 0, data, 0, 16);
                        values[i] = new SqlDecimal((byte)(precisionAndSign & 0x7f), scale, (precisionAndSign & 0x80) != 0, data);
                        break;
                    case IndexColumnType.SqlDouble:
                        ulong low = ReadUInt32(ref ptr);
                        ulong bits = low | ((ulong)ReadUInt32(ref ptr) << 32);
                        values[i] = new SqlDouble(BitConverter.Int64BitsToDouble((long)bits));
                        break;
                    case IndexColumnType.String:
                        values[i] = Encoding.UTF8.GetString(ReadBytes(ref ptr, size));
                        break;
                    case IndexColumnType.ByteArray:
                        // As a Blob, which the row's constructor turns back into its bytes.
                        values[i] = new Blob(ReadBytes(ref ptr, size));
                        break;
                    default:
                        values[i] = null;
                        break;
                }
            }
            uint fileOffset = ReadUInt32(ref ptr);
            byte fileNumber = *ptr++;
            return new ScriptFileIndexRow(columns, values, fileOffset, fileNumber);
        }

        public void Dispose()
        {
            if (m_View != null)
            {
                if (m_PointerHeld)
                    m_View.SafeMemoryMappedViewHandle.ReleasePointer();
                m_View.Dispose();
                m_View = null;
            }
            if (m_File != null)
            {
                m_File.Dispose();
                m_File = null;
            }
        }
    }
}
