using System;
using System.Collections.Generic;
using System.Globalization;

using Devart.Data.Oracle;


namespace ZalriLio.Oracle.DataCompare.Results
{
    /// <summary>
    /// Represents the result of comparing two object values
    /// </summary>
    public sealed class CellComparisonResult
    {
        private IComparable m_SourceValue;
        private IComparable m_TargetValue;
        /// <summary>
        /// Stays null when the two-value constructors without a type are used.
        /// </summary>
        public readonly string m_type;

        /// <summary>
        /// Null means not yet computed; Equal fills it in the first time it is read.
        /// </summary>
        private bool? m_Equal;

        private static readonly IEqualityComparer<IComparable> s_DefaultComparer =
            new CrossTypeEqualityComparer();

        /// <summary>
        /// Initialises a new <see cref="CellComparisonResult"/>.
        /// </summary>
        /// <param name="sourceValue">The actual value from the source</param>
        /// <param name="targetValue">The actual value from the target</param>
        public CellComparisonResult(IComparable sourceValue, IComparable targetValue, string type)
        {
            m_SourceValue = sourceValue;
            m_TargetValue = targetValue;
            m_type = type;
        }
        
        public CellComparisonResult(IComparable sourceValue, IComparable targetValue)
        {
            m_SourceValue = sourceValue;
            m_TargetValue = targetValue;
        }

        /// <summary>
        /// Initialises a new <see cref="CellComparisonResult"/>.
        /// </summary>
        /// <param name="value">The actual value from the source or target</param>
        /// <param name="source">Specifies whether <paramref name="value"/> is from the source</param>
        public CellComparisonResult(IComparable value, bool source = true)
        {
            // Only one side is set, so the other side stays null and the cell counts as unequal
            // without a comparison.
            if (!source)
                m_TargetValue = value;
            else
                m_SourceValue = value;

            m_Equal = false;
        }

        /// <summary>
        /// Gets or sets the value of the source cell in the comparison
        /// </summary>
        public IComparable SourceValue
        {
            get => m_SourceValue;
            set => m_SourceValue = value;
        }

        /// <summary>
        /// Gets or sets the value of the target cell in the comparison
        /// </summary>
        public IComparable TargetValue
        {
            get => m_TargetValue;
            set => m_TargetValue = value;
        }

        /// <summary>
        /// Gets whether the two sides of the comparison have equal values.
        /// </summary>
        public bool Equal
        {
            get
            {
                // The result is cached, so changing SourceValue or TargetValue after the first
                // read does not change Equal.
                if (m_Equal == null)
                    m_Equal = s_DefaultComparer.Equals(m_SourceValue, m_TargetValue);

                return m_Equal.Value;
            }
            internal set => m_Equal = value;
        }

        /// <summary>
        /// Compares values of different runtime types, matching an Oracle number against a string
        /// that parses to the same decimal.
        /// </summary>
        internal class CrossTypeEqualityComparer : EqualityComparer<IComparable>
        {
            private const string c_CannotCompareExceptionMessage = "Cannot compare object of '{0}' type against object of '{1}' type.";

            public override bool Equals(IComparable x, IComparable y)
            {
                if (x == null && y == null)
                    return true;

                if (x == null || y == null)
                    return false;

                if (ReferenceEquals(x, y))
                    return true;

                if (x is OracleNumber && y is ComparableOracleString)
                    return NumberEquals((OracleNumber) x, y);

                if (y is OracleNumber && x is ComparableOracleString)
                    return NumberEquals((OracleNumber) y, x);

                // For any other type pair, CompareTo decides and may throw when the types differ.
                return x.CompareTo(y) == 0;
            }

            private bool NumberEquals(OracleNumber x, IComparable y)
            {
                ComparableOracleString oraString = y as ComparableOracleString;
                if (!(y is ComparableOracleString)) throw new InvalidOperationException(string.Format(c_CannotCompareExceptionMessage, x.GetType().FullName, y.GetType().FullName));

                // Uses the en-GB culture so '.' is the decimal separator whatever the machine's
                // culture. Text that does not parse counts as unequal, not as an error.
                if (!decimal.TryParse(oraString.Value, NumberStyles.Float, CultureInfo.GetCultureInfo("en-GB"),
                    out decimal res))
                    return false;

                return x.Value == res;
            }

            /// <summary>
            /// Only equality is supported; hashing throws, so this comparer cannot key a hash-based
            /// collection.
            /// </summary>
            public override int GetHashCode(IComparable obj)
            {
                throw new NotImplementedException("CrossTypeEqualityComparer.GetHashCode");
            }
        }
    }
}
