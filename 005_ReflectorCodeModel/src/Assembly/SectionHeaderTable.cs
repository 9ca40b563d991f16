/*
 * Keeps an image's section headers in an array. They are read in sequence from a reader, appended
 * one at a time, written back in array order, and searched to turn an address into a file offset.
 * A lookup by address can reorder the array, so a Write after GetVirtualAddress may emit headers
 * in a different order than they were read.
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
			{
				this.sections[i].Write(writer);
			}
		}
		public void Add(SectionHeader value)
		{
			// Each Add copies the headers into an array one longer, so the order follows the order
			// of the calls.
			SectionHeader[] sections = new SectionHeader[this.sections.Length + 1];
			Array.Copy(this.sections, sections, this.sections.Length);
			sections[this.sections.Length] = value;
			this.sections = sections;
		}

		public int Size
		{
			get
			{
				// Sums each header's fixed 40 bytes, so three sections give 120.
				int size = 0;
				for (int i = 0; i < this.sections.Length; i++)
				{
					size += this.sections[i].Size;
				}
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
				// A linear, case-sensitive search by exact name. The first match wins, and null
				// means there is none.
				for (int i = 0; i < this.sections.Length; i++)
				{
					if (this.sections[i].Name == name)
					{
						return this.sections[i];
					}
				}
				return null;
			}
		}
		public int GetVirtualAddress(uint virtualAddress)
		{
			for (int i = 0; i < this.sections.Length; i++)
			{
				SectionHeader section = this.sections[i];
				int virtualAddressIndex = section.GetVirtualAddress(virtualAddress);
				if (virtualAddressIndex != -1)
				{
					// The swap makes a repeated lookup in the same section match on the first
					// check, but it changes what this[int] returns and the order Write uses.
					if (i != 0)
					{
						// it brings the last found entry to the start of the array.
						SectionHeader firstSection = this.sections[0];
						this.sections[0] = section;
						this.sections[i] = firstSection;
					}
					return virtualAddressIndex;
				}
			}
			// No section covers the address, and the message shows it as eight lowercase hex
			// digits.
			throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Invalid RVA address '{0}'.", virtualAddress.ToString("x8", CultureInfo.InvariantCulture)));
		}
		/// <summary>
		/// Runs the same range test as GetVirtualAddress, but without reordering or throwing.
		/// </summary>
		public bool IsVirtualAddress(uint virtualAddress)
		{
			for (int i = 0; i < this.sections.Length; i++)
			{
				SectionHeader section = this.sections[i];
				if (section.GetVirtualAddress(virtualAddress) != -1)
				{
					return true;
				}
			}
			return false;
		}

		private SectionHeader[] sections;
	}
}
