using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of IndexOrganizedStorage that the comparison, scripting and population code reads.
    /// </summary>
    public interface IIOTStorage
    {
        [Comparison(ComparisonType.Class)] IIndexStorage IndexStorage { get; }
        [Comparison(ComparisonType.Parent)] PartitioningType PartitioningType { get; }
        [Comparison(ComparisonType.Parent)] bool MappingTable { get; }
        [Comparison(ComparisonType.Parent)] byte PctThreshold { get; }
        [Comparison(ComparisonType.Class)] ISegmentStorage OverflowStorage { get; }
        [Comparison(ComparisonType.Parent)] string OverflowColumn { get; }
    }
}
