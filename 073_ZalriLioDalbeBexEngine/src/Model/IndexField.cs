/*
 * Wraps a table field for use inside an index and adds two per-index flags: Included and
 * Descending. Name, owner, qualified names, object type and database all come from the wrapped
 * field. Equality and CompareWith look only at the two flags, never at the wrapped field, so two
 * IndexFields over different columns compare equal if their flags match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;

namespace ZalriLio.DalbeBex.Engine.Model
{
    public class IndexField : IDatabaseObject, ITSqlObject, ICanExistenceCheck, ISqlComparable
    {
        public bool Included { get; internal set; }

        public bool Descending { get; internal set; }

        readonly IField m_UnderlyingField;

        /// <summary>
        /// The wrapped field is required because every identity property reads from it.
        /// </summary>
        public IndexField(IField underlyingField)
        {
            if (underlyingField == null)
            {
                throw new ArgumentNullException("underlyingField");
            }

            this.m_UnderlyingField = underlyingField;
        }

        /// <summary>
        /// A null target gives false, and no differences means equal.
        /// </summary>
        public bool Equals(IndexField target, ComparisonContext comparisonContext)
        {
            if (target == null)
            {
                return false;
            }

            return !CompareWith(target, comparisonContext).Any();
        }

        public IEnumerable<EqualityDifference> CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            // Any object that is not an IndexField, null included, gives one difference without
            // looking at the flags.
            if (!(obj is IndexField))
            {
                return new EqualityDifference[] { new EqualityDifference("Not an index field", this, obj) };
            }

            return CompareWith((IndexField)obj, context);
        }

        /// <summary>
        /// Yields lazily: zero, one or two differences, one for each flag that differs.
        /// </summary>
        public IEnumerable<EqualityDifference> CompareWith(IndexField other, ComparisonContext context)
        {
            if (Included != other.Included)
            {
                yield return Difference(x => x.Included, other);
            }

            if (Descending != other.Descending)
            {
                yield return Difference(x => x.Descending, other);
            }
        }

        private EqualityDifference Difference<T>(Expression<Func<IndexField, T>> propertyAccessorExpression, IndexField other)
        {
            // The expression picks the property whose values the difference reports for this and
            // other.
            return EqualityDifferenceFactory.AddContext(EqualityDifferenceFactory.Difference(propertyAccessorExpression, this, other), this, other);
        }

        public IndexField Clone()
        {
            // Clones the wrapped field as well, so the copy does not share it with this instance.
            var underlyingField = m_UnderlyingField.Clone();
            return new IndexField(underlyingField)
            {
                Included = Included,
                Descending = Descending
            };
        }

        public IField Field
        {
            get
            {
                return m_UnderlyingField;
            }
        }

        #region ICanBeDeployed Members

        public string PseudoNameOrQualifiedName
        {
            get { return this.m_UnderlyingField.PseudoNameOrQualifiedName; }
        }

        public string FullyQualifiedName
        {
            get { return this.m_UnderlyingField.FullyQualifiedName; }
        }

        public string QualifiedName
        {
            get { return this.m_UnderlyingField.QualifiedName; }
        }

        #endregion

        #region IDatabaseObject Members

        public string Name
        {
            get { return this.m_UnderlyingField.Name; }
        }

        public string Owner
        {
            get { return this.m_UnderlyingField.Owner; }
        }

        public ObjectType ObjectType
        {
            get { return this.m_UnderlyingField.ObjectType; }
        }

        public Database Database
        {
            get { return ((IDatabaseObject)this.m_UnderlyingField).Database; }
        }

        public bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            // The `as` cast turns a non-IndexField target into null, so the result is false.
            return Equals(target as IndexField, context);
        }

        public bool Equals(IDatabaseObject target, Options options)
        {
            // Builds a ComparisonContext from the options so both overloads share one comparison.
            ComparisonContext comparisonContext = new ComparisonContext(options, null);
            return Equals(target as IndexField, comparisonContext);
        }
        #endregion

    }
}
