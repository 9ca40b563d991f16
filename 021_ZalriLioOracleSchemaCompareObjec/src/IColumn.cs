/*
 * Describes one column of a table object: its parent, datatype, nullability, position, and its
 * identity, virtual, in-memory, encryption and collation settings. Most members carry a Comparison
 * attribute with Parent. The datatype, not-null constraint and identity sequence, which are
 * object-typed, carry Class, and IdentityFail carries None. Comment, Datatype, Virtual and
 * Expression are settable; everything else is read-only through this interface.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public interface IColumn : IDatabaseObject, IHasComment
    {
        /// <summary>
        /// Parent, Nullable and ColumnID carry no Comparison attribute.
        /// </summary>
        ITableObject Parent { get; }

        /// <summary>
        /// Settable here: a replacement column passes a new comment on to the column it stands for.
        /// </summary>
        new string Comment { get; set; }

        [Comparison(ComparisonType.Class)]
        Datatype Datatype { get; set; }

        bool Nullable { get; }

        int ColumnID { get; }

        [Comparison(ComparisonType.Class)]
        ICheckConstraint NotNullConstraint { get; }

        [Comparison(ComparisonType.Parent)]
        bool Hidden { get; }

        [Comparison(ComparisonType.Parent)]
        bool UserGenerated { get; }

        [Comparison(ComparisonType.Parent)]
        bool IdentityAlways { get; }

        [Comparison(ComparisonType.Parent)]
        bool IdentityDefault { get; }

        /// <summary>
        /// The only member here marked None.
        /// </summary>
        [Comparison(ComparisonType.None)]
        bool IdentityFail { get; }

        [Comparison(ComparisonType.Parent)]
        bool IdentityDefaultOnNull { get; }

        [Comparison(ComparisonType.Class)]
        ISequence IdentitySequence { get; }

        [Comparison(ComparisonType.Parent)]
        bool Virtual { get; set; }

        [Comparison(ComparisonType.Parent)]
        string Expression { get; set; }

        [Comparison(ComparisonType.Parent)]
        string EvaluateUsing { get; }

        [Comparison(ComparisonType.Parent)]
        string UnusableBefore { get; }

        [Comparison(ComparisonType.Parent)]
        string UnusableBeginningWith { get; }

        [Comparison(ComparisonType.Parent)]
        bool DefaultOnNull { get; }

        [Comparison(ComparisonType.Parent)]
        bool Salt { get; }

        [Comparison(ComparisonType.Parent)]
        bool InMemoryDefault { get; }

        [Comparison(ComparisonType.Parent)]
        bool InMemory { get; }

        /// <summary>
        /// Qualified with Interfaces.Enums; it is the same InMemoryMemCompress type that Table uses
        /// for its table-level setting.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        Interfaces.Enums.InMemoryMemCompress InMemoryMemCompress { get; }

        [Comparison(ComparisonType.Parent)]
        bool Encrypt { get; }

        [Comparison(ComparisonType.Parent)]
        string EncryptAlgorithm { get; }

        [Comparison(ComparisonType.Parent)]
        string IntegrityAlgorithm { get; }

        [Comparison(ComparisonType.Parent)]
        string Collation { get; }
    }
}
