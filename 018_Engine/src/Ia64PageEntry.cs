/*
 * Holds one raw 64-bit entry. PageEntryCollection builds it when the configuration reports IA64.
 */
using ZalriLio.Memory.Engine;
using System;

public partial class Ia64PageEntry : IPageEntry
{
    public Ia64PageEntry ( UInt64 value )
    {
        m_Value = value;
    }

    private UInt64 m_Value;
}
