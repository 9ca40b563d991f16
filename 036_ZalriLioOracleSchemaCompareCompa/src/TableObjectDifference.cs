/*
 * Supplies keys and match ratings for the index constraints and foreign key constraints of table
 * objects, where a higher rating means a closer match.
 */
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;


namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    public abstract class TableObjectDifference<T> : SchemaObjectDifference<T> where T : ITableObject
    {
        internal TableObjectDifference(DatabaseComparison comparison, T source, T target) : base(comparison, source, target) {}

        private static readonly object s_PkKey = new object();
        
        /// <summary>
        /// All primary keys share one sentinel key, so any two of them match regardless of name.
        /// Other constraints are keyed by name only when SystemName is false and
        /// IgnoreConstraintNames is off; otherwise the key is null.
        /// </summary>
        protected object GetIndexConstraintKey(IIndexConstraint constraint)
        {
            if (constraint.PrimaryKey) return s_PkKey;
            return !constraint.SystemName && !Comparison.Options[Option.IgnoreConstraintNames] ? constraint.Name : null;
        }

        /// <summary>
        /// The rating is all or nothing. Two primary keys, or two non-primary constraints with the
        /// same columns in the same order, rate uint.MaxValue; anything else rates 0.
        /// </summary>
        protected static uint GetIndexConstraintRatedMatch(IIndexConstraint a, IIndexConstraint b)
        {
            if (a.PrimaryKey && b.PrimaryKey) return uint.MaxValue;
            if (a.PrimaryKey || b.PrimaryKey) return 0;
            if (a.Columns.Count != b.Columns.Count) return 0;

            return a.Columns.Where((t, i) => t != b.Columns[i]).Any() ? 0 : uint.MaxValue;
        }

        protected object GetForeignKeyConstraintKey(IForeignKeyConstraint constraint)
        {
            return !constraint.SystemName && !Comparison.Options[Option.IgnoreConstraintNames] ? constraint.Name : null;
        }

        /// <summary>
        /// The referenced index parent names must be equal, and two null references count as equal.
        /// The score is then 1, plus 1 each for equal OnDeleteAction and Enabled, plus 100 when all
        /// column pairs match in order. For example, same columns but different Enabled gives 102.
        /// </summary>
        protected static uint GetForeignKeyConstraintRatedMatch(IForeignKeyConstraint a, IForeignKeyConstraint b)
        {
            if (a.ReferencedIndex?.Parent.Name != b.ReferencedIndex?.Parent.Name) return 0;
            uint rating = 1;
            rating += (uint)(a.OnDeleteAction == b.OnDeleteAction ? 1 : 0);
            rating += (uint)(a.Enabled == b.Enabled ? 1 : 0);

            if (a.Columns.Count != b.Columns.Count) return rating;
            if (!a.Columns.Zip(b.Columns, (first, second) => first.Key == second.Key && first.Value == second.Value).All(matches => matches)) return rating;

            rating += 100;
            return rating;
        }
    }
}
