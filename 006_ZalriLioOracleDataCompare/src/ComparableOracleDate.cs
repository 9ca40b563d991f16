/*
 * Wraps an OracleDate so it can be ordered through IComparable, handing each comparison to a
 * delegate chosen at construction. A null delegate falls back to OracleDate's own CompareTo, and
 * comparing against anything that is not a ComparableOracleDate, null included, throws
 * ArgumentException.
 */
using System;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare
{
    public class ComparableOracleDate : IComparable
    {
        private readonly Func<ComparableOracleDate, ComparableOracleDate, int> m_Comparer;
        public OracleDate OracleDate { get; private set; }
        public bool IsNull { get { return OracleDate.IsNull; } }

        public ComparableOracleDate(OracleDate date, Func<ComparableOracleDate, ComparableOracleDate, int> comparer)
        {
            var tempComparer = comparer;
            if (comparer == null)
                tempComparer = CompareDates;

            m_Comparer = tempComparer;
            OracleDate = date;
        }

        private static int CompareDates(ComparableOracleDate x, ComparableOracleDate y)
        {
            return x.OracleDate.CompareTo(y.OracleDate);

        }

        public int CompareTo(object obj)
        {
            var other = obj as ComparableOracleDate;
            if (other == null)
                throw new ArgumentException();

            // The left-hand instance's delegate decides the order; the argument's delegate is
            // never consulted.
            return m_Comparer(this, other);
        }

        public override string ToString()
        {
            return OracleDate.ToString();
        }
    }
}
