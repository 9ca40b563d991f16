using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of TableStorage that the comparison, scripting and population code reads.
    /// </summary>
    public interface IHeapTableStorage : ISegmentStorage
    {
        [Comparison(ComparisonType.Class)] CompressionLevel CompressionLevel { get; set; }
    }
}
