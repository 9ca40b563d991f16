/*
 * Holds three immutable strings, value, cls and name, that only the constructor sets; a default
 * instance has all three null.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal struct SysPalNamesObj
    {
        internal SysPalNamesObj(String value, String cls, String name)
        {
            this.value = value;
            this.cls = cls;
            this.name = name;
        }
        
        internal readonly String value;
        internal readonly String cls;
        internal readonly String name;
    }
}
