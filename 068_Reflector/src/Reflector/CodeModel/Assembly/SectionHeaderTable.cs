/*
 * Keeps the section headers of a PE image in an array. Headers are either read, a known count of
 * them back to back, from a stream or added one at a time through Add, and they are written out in
 * array order. Its main job is translating a relative virtual address to a file offset by asking
 * each section in turn. The section that answers is moved to the front, so the next lookup in the
 * same section succeeds on the first try. This reordering also changes what the integer indexer
 * and Write see.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Assembly
{
    internal class SectionHeaderTable
    {
        public SectionHeaderTable()
        {
            this.sections = new SectionHeader[0];
        }

        public SectionHeaderTable(BinaryReader reader, int count)
        {
            // count comes from the caller; the stream must hold that many consecutive 40-byte
            // headers.
            this.sections = new SectionHeader[count];
            for (int i = 0; i < count; i++)
            {
                SectionHeader section = new SectionHeader(reader);
                this.sections[i] = section;
            }
        }

        public void Write(BinaryWriter writer)
        {
            for (int i = 0; i < this.sections.Length; i++)
                this.sections[i].Write(writer);
        }

        public void Add(SectionHeader value)
        {
            // Each Add copies the whole array into a new one that is a single slot longer.
            SectionHeader[] newArray = new SectionHeader[this.sections.Length + 1];

            Array.Copy(this.sections, newArray, this.sections.Length);
            newArray[this.sections.Length] = value;

            this.sections = newArray;
        }

        public int Size
        {
            get
            {
                int size = 0;

                for (int i = 0; i < this.sections.Length; i++)
                    size += this.sections[i].Size;

                return size;
            }
        }

        public int Count
        {
            get
            {
                return this.sections.Length;
            }
        }

        public SectionHeader this[int index]
        {
            get
            {
                return this.sections[index];
            }
        }

        public SectionHeader this[string name]
        {
            get
            {
                for (int i = 0; i < this.sections.Length; i++)
                {
                    SectionHeader section = this.sections[i];
                    // Exact, case-sensitive comparison; the first match wins and an unknown name
                    // gives null.
                    if (section.Name == name)
                        return section;
                }

                return null;
            }
        }

        public int GetVirtualAddress(uint virtualAddress)
        {
            for (int i = 0; i < this.sections.Length; i++)
            {
                SectionHeader section = this.sections[i];
                int offset = section.GetVirtualAddress(virtualAddress);
                if (offset != -1)
                {
                    // Only the hit and the old first entry trade places; all other entries keep
                    // their positions.
                    if (i != 0)
                    {
                        this.sections[i] = this.sections[0];
                        this.sections[0] = section;
                    }

                    return offset;
                }
            }

            // An address covered by no section is an error here; IsVirtualAddress is the check
            // that does not throw, and it does not reorder.
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ExceptionStrings.InvalidVirtualAddress, virtualAddress.ToString(ExceptionStrings.HexadecimalPrefix, CultureInfo.InvariantCulture)));
        }

        public bool IsVirtualAddress(uint virtualAddress)
        {
            for (int i = 0; i < this.sections.Length; i++)
            {
                SectionHeader section = this.sections[i];
                if (section.GetVirtualAddress(virtualAddress) != -1)
                    return true;
            }

            return false;
        }
    }
}
