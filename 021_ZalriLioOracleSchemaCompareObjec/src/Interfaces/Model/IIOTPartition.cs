using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of IOTPartition that the comparison, scripting and population code reads.
    /// </summary>
    public interface IIOTPartition : IIndexPartition
    {
        [Comparison(ComparisonType.Class)] ISegmentStorage OverflowStorage { get; }
    }
}
