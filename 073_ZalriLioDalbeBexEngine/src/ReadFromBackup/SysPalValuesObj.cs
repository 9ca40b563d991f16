/*
 * Holds an immutable integer value with two strings, cls and name, that only the constructor sets;
 * a default instance has value 0 and null strings.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal struct SysPalValuesObj
    {
        internal SysPalValuesObj(int value, String cls, String name)
        {
            this.value = value;
            this.cls = cls;
            this.name = name;
        }
        
        internal readonly int value;
        internal readonly String cls;
        internal readonly String name;
    }
}
