using System;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// A class to represent missing data from one source.
    /// </summary>
    public class SqlVariantNull : IComparable
    {
        #region IComparable Members

        /// <summary>
        /// Compares this value to another value for the purpose of sorting.
        /// </summary>
        /// <param name="o">The object that we are comparing with.</param>
        /// <returns>0 if the object passed is also a SqlVariantNull, otherwise 1.</returns>
        public int CompareTo(object o)
        {
            // Any SqlVariantNull is equal to another, and is treated as greater than any other
            // value, null included.
            if (o is SqlVariantNull)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        #endregion

        /// <summary>
        /// Renders as a string.
        /// </summary>
        /// <returns>A string.  In our case this will be 'Null' to show that no data was available.</returns>
        public override string ToString()
        {
            // Shown text for a missing value; it is not a SQL NULL.
            return "Null";
        }
    }
    
    /// <summary>
    /// A class to represent a sql_variant value together with its type information.
    /// </summary>
    public class DataCompareVariant : System.IComparable
    {

        private readonly object m_value;
        private readonly string m_baseType;
        private readonly int m_precision;
        private readonly int m_scale;
        private readonly string m_collation;
        private readonly int m_maxLength;

        /// <summary>
        /// Gets the value this DataCompareVarient represents.  This is the actual data being compared.
        /// </summary>
        public object Value
        {
            get { return m_value; }
        }

        /// <summary>
        /// The SQL Server type that this value translates to.
        /// </summary>
        public string BaseType
        {
            get { return m_baseType; }
        }

        /// <summary>
        /// The SQL Server precision this value represents.  This is often used with numeric/decimal data
        /// </summary>
        public int Precision
        {
            get { return m_precision; }
        }

        /// <summary>
        /// The SQL Server scale this value represents.  This is often used with numeric/decimal data.
        /// </summary>
        public int Scale
        {
            get { return m_scale; }
        }

        /// <summary>
        /// The SQL Server collation this value represents.
        /// </summary>
        public string Collation
        {
            get { return m_collation; }
        }

        /// <summary>
        /// The maximum length of data the current type allows.
        /// </summary>
        public int MaxLength
        {
            get { return m_maxLength; }
        }

        internal DataCompareVariant(object o, string baseType, int precision, int scale, string collation, int maxLength)
        {
            m_value = o;
            m_baseType = baseType;
            m_precision = precision;
            m_scale = scale;
            m_collation = collation;
            m_maxLength = maxLength;
        }
        #region IComparable Members

        /// <summary>
        /// Compares this value to another value for the purpose of sorting, first by base type and then by value.
        /// </summary>
        /// <param name="obj">The object that we are comparing with.</param>
        /// <returns>The result of the comparison.  -1 if the object passed is null.</returns>
        public int CompareTo(object obj)
        {
            // The cast throws for any object that is not a DataCompareVariant, while a null
            // argument passes and is ordered after this one.
            var compareVariant = (DataCompareVariant)obj;

            if (compareVariant == null) return -1;
            // Values are ordered by base type name first, so values of different types are never
            // compared by content.
            int secondaryResult = this.m_baseType.CompareTo(compareVariant.BaseType);
            if (secondaryResult != 0) return secondaryResult;
            // A SqlVariantNull or Blob value uses its own comparison against the other raw value.
            if (this.m_value is SqlVariantNull)
                return ((SqlVariantNull)this.m_value).CompareTo(compareVariant.Value);
            else if (this.m_value is Blob)
                return ((Blob)this.m_value).CompareTo(compareVariant.Value);
            else
                    return string.Compare(this.ToString(), compareVariant.ToString());
        }

        #endregion

        /// <summary>
        /// Renders the inner value as a string.
        /// </summary>
        /// <returns>The value as a string. If this object wraps a NULL, the return value for this function is NULL.</returns>
        public override string ToString()
        {
            // A wrapped null gives null, not an empty string.
            if (this.m_value == null) return null;
            return this.m_value.ToString();
        }
    }
}
