using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The readers DatabaseFactory has run, oldest first (one row of diagnostics each), and the
    /// field data read last; DetailedPopulationException carries them when population fails.
    /// </summary>
    internal sealed class DataReaderInfo : List<object[]>
    {
        public object[] LastFieldData { get; set; }
    }
}
