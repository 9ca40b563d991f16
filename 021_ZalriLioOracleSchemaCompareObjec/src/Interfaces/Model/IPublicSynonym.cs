using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of PublicSynonym that the comparison, scripting and population code reads.
    /// </summary>
    public interface IPublicSynonym : ISchemaObject
    {
        [Comparison(ComparisonType.Parent)] string TargetSchema { get; }
        [Comparison(ComparisonType.Parent)] string TargetName { get; }
        [Comparison(ComparisonType.Parent)] string DatabaseLink { get; }
        [Comparison(ComparisonType.Parent)] bool Editionable { get; }
    }
}
