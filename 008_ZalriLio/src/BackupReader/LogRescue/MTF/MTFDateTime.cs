/*
 * Unpacks a five-byte packed timestamp, laid out one byte per field offset, into a DateTime. From
 * the most significant bit, the 40 bits hold 14 bits of year, 4 of month, 5 of day, 5 of hour, 6
 * of minute and 6 of second.
 */
using System;
using System.Runtime.InteropServices;

namespace ZalriLio.BackupReader.LogRescue.MTF
{
    [StructLayout(LayoutKind.Explicit)]
    struct MTFDateTime
    {
        [FieldOffset(0x00)]
        private byte m_Data1;

        [FieldOffset(0x01)]
        private byte m_Data2;

        [FieldOffset(0x02)]
        private byte m_Data3;

        [FieldOffset(0x03)]
        private byte m_Data4;

        [FieldOffset(0x04)]
        private byte m_Data5;

        public DateTime Value
        {
            get
            {
                // The year is all of the first byte followed by the top six bits of the second.
                // For example, 0x1F and 0xA0 give 31*64 + 40 = 2024.
                var year = (this.m_Data1 << 6) + ((m_Data2 & 0xFC) >> 2);

                var month = ((m_Data2 & 0x3) << 2) + ((m_Data3 & 0xC0) >> 6);

                var day = (this.m_Data3 & 0x3E) >> 1;

                // The hour's high bit is the last bit of the third byte.
                var hour = ((m_Data3 & 0x1) << 4) + ((m_Data4 & 0xF0) >> 4);

                var minute = ((m_Data4 & 0x0F) << 2) + ((m_Data5 & 0xC0) >> 6);

                var second = m_Data5 & 0x3F;

                // this isn't a clean way in that if the values aren't read from an MTF
                // stream it'll throw an out of range
                return new DateTime(year, month, day, hour, minute, second);
            }
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }
    }
}
