/*
 * Shared base for constraint differences. It provides name comparison that respects the
 * constraint-name option, and column-list comparison that translates source column names through
 * the comparison's column mapping for the constraint's parent.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    public abstract class ConstraintDifferenceBase<T> : ObjectDifference<T>
        where T:class, IConstraint
    {
        protected ConstraintDifferenceBase(DatabaseComparison comparison, T source, T target) 
            : base(comparison, source, target)
        {
        }

        public bool NameDifferent { get; private set; }

        protected void CompareNames(EnumCollection<Option> options, ref ComparisonStatus s)
        {
            if (!options[Option.IgnoreConstraintNames])
            {
                // Names are compared only when IgnoreConstraintNames is off and at least one side
                // has SystemName false. Two system-named constraints never count as renamed.
                if (!((ObjectInSource).SystemName && (ObjectInTarget).SystemName))
                    NameDifferent = ((IDatabaseObject)ObjectInSource).Name != ((IDatabaseObject)ObjectInTarget).Name;
            }

            if (s == ComparisonStatus.Equal && NameDifferent)
                s = ComparisonStatus.Different;
        }

        public ISchemaObjectDifference GetParent()
        {
            return Comparison.GetDifference((ObjectInSource ?? ObjectInTarget).Parent);
        }
    
        /// <summary>
        /// If both lists are null there is no difference, and if exactly one is null they differ.
        /// Otherwise Utils.CollectionsEquivalent decides using IsTableColumnEqual per pair, whereas
        /// IsColumnsDifferent below uses Utils.CollectionsEqual.
        /// </summary>
        protected bool IsColumnsDifferentEquivalent(IList<string> a, IList<string> b, ComparisonState state)
        {
            if (a == null && b == null)
                return false;
            if (a == null || b == null)
                return true;
            var columnMapping = Comparison.TableColumnMapping(ObjectInSource.Parent);

            return !Utils.CollectionsEquivalent(a, b, (x, y) => IsTableColumnEqual(x, y, columnMapping, state));
        }

        protected bool IsColumnsDifferent(IList<string> a, IList<string> b, ComparisonState state)
        {
            if (a == null && b == null)
                return false;
            if (a == null || b == null)
                return true;
            var columnMapping = Comparison.TableColumnMapping(ObjectInSource.Parent);

            return !Utils.CollectionsEqual(a, b, (x, y) => IsTableColumnEqual(x, y, columnMapping, state));
        }

        protected bool IsTableColumnEqual(string a, string b, IDictionary<string, string> columnMapping, ComparisonState state)
        {
            string value;
            // Only the first argument is mapped, so a must be a source column name. With a mapping
            // from A to B, the pair (A, B) is equal, and an unmapped C still equals C.
            if (!columnMapping.TryGetValue(a, out value))
                value = a;
            return value == b;
        }
    }

}
