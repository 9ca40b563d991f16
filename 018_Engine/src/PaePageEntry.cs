/*
 * Splits a 64-bit PAE entry into two halves. The low 32 bits go to PageTableEntry, which decodes
 * the flags and the low address bits. The high 32 bits supply the no-execute bit and physical
 * address bits 32 to 40.
 */
using ZalriLio.Memory.Engine;
using System;

public class PaePageEntry : PageTableEntry
{
    public PaePageEntry ( UInt64 value, MemoryAddress targetAddress, IMemoryConfiguration memoryConfig ) : base ( (UInt32) ( value & 0xFFFFFFFF ), targetAddress, memoryConfig )
    {
        // Parse 64 bits into high and low parts.
        m_HighPart = (UInt32) ( ( value & 0xFFFFFFFF00000000 ) >> 32 );
    }
    

    public override bool IsExecutable
    {
        get
        {
            // The top bit of the high part, which is bit 63 of the entry, marks the page as not
            // executable when it is set.
            return ( m_HighPart & 0x80000000 ) == 0 ? true : false;
        }
    }


    public override AddressValue PhysicalAddress
    {
        get
        {
            // For example, a high part of 0x3 and a base address of 0x12345000 give 0x312345000.
            UInt64 raw = (UInt64) ( m_HighPart & 0x1FF ) << 32;

            raw |= AddressValue.ToUInt64 ( base.PhysicalAddress );

            return new AddressValue ( raw );
        }
    }

    private UInt32 m_HighPart;
}
