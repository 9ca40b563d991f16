/*
 * Exposes a row as an ordered list of MTF values.
 */
using System.Collections.Generic;
using MTFValue = ZalriLio.BackupReader.MTFReader.Value;

namespace ZalriLio.BackupReader
{
    internal interface IRow
    {
        IList<MTFValue> Values { get; }
    }
}
