/*
 * Holds one raw 64-bit entry. PageEntryCollection builds it for x64 configurations when neither
 * PAE nor IA64 is reported.
 */
using ZalriLio.Memory.Engine;
using System;

public partial class X64PageEntry : IPageEntry
{
    public X64PageEntry ( UInt64 value )
    {
        m_Value = value;
    }

    private UInt64 m_Value;
}
