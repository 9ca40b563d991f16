namespace ZalriLio.SQLDataCompare.Engine.Collation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Byte order of a value: non-Unicode text as its bytes in the locale's ANSI code page.
    /// </summary>
    internal abstract class BinaryCollationComparerBase : IComparer<string>
    {
        private readonly Encoding m_CodePage;
        private readonly bool m_Unicode;

        protected BinaryCollationComparerBase(int lcid, bool unicode)
        {
            m_Unicode = unicode;
            if (!unicode)
                m_CodePage = Encoding.GetEncoding(new CultureInfo(lcid).TextInfo.ANSICodePage);
        }

        public int Compare(string x, string y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;
            return m_Unicode ? CompareUnicode(x, y) : CompareBytes(m_CodePage.GetBytes(x), m_CodePage.GetBytes(y));
        }

        protected abstract int CompareUnicode(string x, string y);

        protected static int CompareBytes(byte[] x, byte[] y)
        {
            for (int i = 0; i < x.Length && i < y.Length; i++)
            {
                if (x[i] != y[i]) return x[i] < y[i] ? -1 : 1;
            }
            return x.Length.CompareTo(y.Length);
        }
    }

    /// <summary>
    /// A _BIN collation: Unicode values compare their first character as a code unit and the rest
    /// byte by byte as stored (UTF-16, low byte first).
    /// </summary>
    internal sealed class BinCollationComparer : BinaryCollationComparerBase
    {
        public BinCollationComparer(int lcid, bool unicode) : base(lcid, unicode)
        {
        }

        protected override int CompareUnicode(string x, string y)
        {
            if (x.Length == 0 || y.Length == 0)
                return x.Length.CompareTo(y.Length);
            if (x[0] != y[0])
                return x[0] < y[0] ? -1 : 1;
            return CompareBytes(Encoding.Unicode.GetBytes(x.Substring(1)), Encoding.Unicode.GetBytes(y.Substring(1)));
        }
    }

    /// <summary>
    /// A _BIN2 collation: Unicode values compare code point by code point.
    /// </summary>
    internal sealed class Bin2CollationComparer : BinaryCollationComparerBase
    {
        public Bin2CollationComparer(int lcid, bool unicode) : base(lcid, unicode)
        {
        }

        protected override int CompareUnicode(string x, string y)
        {
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                int cx = char.ConvertToUtf32(x, i), cy = char.ConvertToUtf32(y, j);
                if (cx != cy) return cx < cy ? -1 : 1;
                i += char.IsSurrogatePair(x, i) ? 2 : 1;
                j += char.IsSurrogatePair(y, j) ? 2 : 1;
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }

    /// <summary>
    /// A legacy SQL_ collation (SQL_Latin1_General_CP1_CI_AS and the like), compared by the rules of
    /// the Windows collation of the same language and sensitivities, as SQL Server does for
    /// Unicode data.
    /// </summary>
    internal sealed class SqlCollationComparer : IComparer<string>
    {
        private static readonly Regex s_Name = new Regex(@"^SQL_(?<lang>.+?)(?:_Pref)?_CP\d+_(?<sens>C[IS]_A[IS])$");

        private readonly CompareInfo m_CompareInfo;
        private readonly CompareOptions m_Options;

        private SqlCollationComparer(CompareInfo compareInfo, CompareOptions options)
        {
            m_CompareInfo = compareInfo;
            m_Options = options;
        }

        /// <summary>
        /// Null for a name that is not a SQL_ collation or whose language has no Windows collation.
        /// </summary>
        public static SqlCollationComparer GetComparer(string collation)
        {
            Match match = s_Name.Match(collation);
            if (!match.Success)
                return null;
            Collations.Collation windows = Collations.GetCollationInfo(match.Groups["lang"].Value + "_" + match.Groups["sens"].Value);
            if (windows == null)
                return null;
            return new SqlCollationComparer(CompareInfo.GetCompareInfo(windows.LCID), windows.CompareOptions);
        }

        public int Compare(string x, string y)
        {
            return m_CompareInfo.Compare(x, y, m_Options);
        }
    }
}
