/*
 * Read-only IlmPolicy contract for a table, exposing its action type, scope, compression level,
 * tier tablespace and read-only flag, and its condition type, days and custom function.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public interface IIlmPolicy : IDatabaseObject
    {
        [Comparison(ComparisonType.None)] ITable Parent { get; }
        /// <summary>
        /// Enabled is the only settable member and the only one tagged ComparisonType.Parent, while
        /// all the others declared here are tagged None.
        /// </summary>
        [Comparison(ComparisonType.Parent)] bool Enabled { get; set; }
        [Comparison(ComparisonType.None)] IlmPolicyActionType ActionType { get; }
        [Comparison(ComparisonType.None)] IlmPolicyScope Scope { get; }
        [Comparison(ComparisonType.None)] CompressionLevel CompressionLevel { get; }
        [Comparison(ComparisonType.None)] string TierTableSpace { get; }
        [Comparison(ComparisonType.None)] bool TierReadOnly { get; }
        [Comparison(ComparisonType.None)] IlmPolicyConditionType ConditionType { get; }
        [Comparison(ComparisonType.None)] int ConditionDays { get; }
        [Comparison(ComparisonType.None)] string CustomFunction { get; }
    }
}
