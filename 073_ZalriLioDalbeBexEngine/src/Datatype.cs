using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The built-in SQL Server type names, and whether a column's values can be carried from one
    /// type to another by ALTER COLUMN (or by a plain INSERT ... SELECT on a rebuild).
    /// </summary>
    internal static class Datatype
    {
        private static readonly Dictionary<string, SqlType> s_SqlTypes = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase)
        {
            {"bigint", SqlType.Integer64}, {"binary", SqlType.Binary}, {"bit", SqlType.Boolean}, {"char", SqlType.Char},
            {"datetime", SqlType.DateTime}, {"decimal", SqlType.Decimal}, {"float", SqlType.Float}, {"image", SqlType.Image},
            {"int", SqlType.Integer32}, {"money", SqlType.Money}, {"nchar", SqlType.NChar}, {"ntext", SqlType.NText},
            {"numeric", SqlType.Numeric}, {"nvarchar", SqlType.NVarchar}, {"real", SqlType.Real}, {"smalldatetime", SqlType.SmallDatetime},
            {"smallint", SqlType.Integer16}, {"smallmoney", SqlType.SmallMoney}, {"sql_variant", SqlType.Variant}, {"text", SqlType.Text},
            {"timestamp", SqlType.Timestamp}, {"tinyint", SqlType.Byte}, {"uniqueidentifier", SqlType.Guid}, {"varbinary", SqlType.Varbinary},
            {"varchar", SqlType.Varchar}, {"xml", SqlType.Xml}, {"sysname", SqlType.SysName},
            {"date", SqlType.Date}, {"time", SqlType.Time}, {"datetime2", SqlType.DateTime2}, {"datetimeoffset", SqlType.DateTimeOffset},
        };

        private static readonly Dictionary<string, SqlType> s_Synonyms = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase)
        {
            {"dec", SqlType.Decimal}, {"integer", SqlType.Integer32}, {"character", SqlType.Char}, {"rowversion", SqlType.Timestamp},
            {"double precision", SqlType.Float}, {"national character", SqlType.NChar}, {"national char", SqlType.NChar},
            {"char varying", SqlType.Varchar}, {"character varying", SqlType.Varchar}, {"national char varying", SqlType.NVarchar},
            {"national character varying", SqlType.NVarchar}, {"national text", SqlType.NText}, {"binary varying", SqlType.Varbinary},
        };

        private static bool IsSql2008Type(SqlType type)
        {
            return type == SqlType.Date || type == SqlType.Time || type == SqlType.DateTime2 || type == SqlType.DateTimeOffset;
        }

        /// <summary>
        /// The type a name stands for; Other for any other name (a user-defined type, or a SQL
        /// Server 2008 date/time name before SQL Server 2008).
        /// </summary>
        internal static SqlType GetSqlType(string typeName, bool sql2008OrAbove)
        {
            SqlType type;
            if (typeName == null || !(s_SqlTypes.TryGetValue(typeName.Trim(), out type) || s_Synonyms.TryGetValue(typeName.Trim(), out type)))
                return SqlType.Other;
            return IsSql2008Type(type) && !sql2008OrAbove ? SqlType.Other : type;
        }

        /// <summary>
        /// The name of a built-in type; null when it has none in that version.
        /// </summary>
        internal static string GetSqlTypeName(SqlType type, bool sql2008OrAbove)
        {
            if (IsSql2008Type(type) && !sql2008OrAbove)
                return null;
            return s_SqlTypes.Where(x => x.Value == type).Select(x => x.Key).FirstOrDefault();
        }

        /// <summary>
        /// Whether a target has the type: the SQL Server 2008 date and time types and table types
        /// need a target that supports them.
        /// </summary>
        internal static bool TargetSupportsDatatype(bool supportsSystemDateAndTableTypes, SqlType type)
        {
            return supportsSystemDateAndTableTypes || !(IsSql2008Type(type) || type == SqlType.Table);
        }

        private static readonly SqlType[] s_Strings = { SqlType.Char, SqlType.Varchar, SqlType.Text, SqlType.NChar, SqlType.NVarchar, SqlType.NText, SqlType.SysName };
        private static readonly SqlType[] s_Binaries = { SqlType.Binary, SqlType.Varbinary, SqlType.Image };
        private static readonly SqlType[] s_Numbers = { SqlType.Boolean, SqlType.Byte, SqlType.Integer16, SqlType.Integer32, SqlType.Integer64, SqlType.SmallMoney, SqlType.Money, SqlType.Decimal, SqlType.Numeric, SqlType.Real, SqlType.Float };
        // Widening chains: a later type holds every value of an earlier one.
        private static readonly SqlType[][] s_Widening =
        {
            new[] { SqlType.Boolean, SqlType.Byte, SqlType.Integer16, SqlType.Integer32, SqlType.Integer64 },
            new[] { SqlType.SmallMoney, SqlType.Money },
            new[] { SqlType.Real, SqlType.Float },
        };
        private static readonly SqlType[] s_DateTimes = { SqlType.Date, SqlType.SmallDatetime, SqlType.DateTime, SqlType.DateTime2, SqlType.DateTimeOffset, SqlType.Time };

        /// <summary>
        /// How the values of column <paramref name="from"/> (in the database of
        /// <paramref name="fromTypes"/>) convert to column <paramref name="to"/>: Implicit when no
        /// value can be lost, ImplicitWithWarning when the server converts but values may be cut
        /// or rounded, Explicit when a CAST is needed, None when there is no conversion.
        /// </summary>
        internal static CastType CanCast(UserDefinedTypes toTypes, UserDefinedTypes fromTypes, IField from, IField to)
        {
            SqlType f = from.SqlType, t = to.SqlType;
            if (f == SqlType.ClrType || t == SqlType.ClrType)
            {
                if (f == t)
                    return SameClrType(fromTypes, from, toTypes, to) ? CastType.Implicit : CastType.None;
                return s_Binaries.Contains(f) || s_Binaries.Contains(t) ? CastType.Explicit : CastType.None;
            }
            if (t == SqlType.Timestamp || t == SqlType.Table || f == SqlType.Table)
                return CastType.None;
            if (f == t)
            {
                if (f == SqlType.Other)
                    return string.Equals(from.FullyQualifiedTypeName, to.FullyQualifiedTypeName, StringComparison.OrdinalIgnoreCase) ? CastType.Implicit : CastType.Explicit;
                if (f.HasLength())
                    return Length(to) >= Length(from) ? CastType.Implicit : CastType.ImplicitWithWarning;
                if (f == SqlType.Decimal || f == SqlType.Numeric)
                    return to.Precision - to.Scale >= from.Precision - from.Scale && to.Scale >= from.Scale ? CastType.Implicit : CastType.ImplicitWithWarning;
                if (f == SqlType.Time || f == SqlType.DateTime2 || f == SqlType.DateTimeOffset)
                    return to.Scale >= from.Scale ? CastType.Implicit : CastType.ImplicitWithWarning;
                return CastType.Implicit;
            }
            if (s_Strings.Contains(f) && s_Strings.Contains(t))
            {
                bool unicodeKept = !IsUnicode(f) || IsUnicode(t);
                return unicodeKept && Length(to) >= Length(from) ? CastType.Implicit : CastType.ImplicitWithWarning;
            }
            if (s_Binaries.Contains(f) && s_Binaries.Contains(t))
                return Length(to) >= Length(from) ? CastType.Implicit : CastType.ImplicitWithWarning;
            if (s_Numbers.Contains(f) && s_Numbers.Contains(t))
                return s_Widening.Any(c => Array.IndexOf(c, f) >= 0 && Array.IndexOf(c, t) > Array.IndexOf(c, f)) ? CastType.Implicit : CastType.ImplicitWithWarning;
            if (s_DateTimes.Contains(f) && s_DateTimes.Contains(t))
                return (f == SqlType.Date || f == SqlType.SmallDatetime || f == SqlType.DateTime) && (t == SqlType.DateTime2 || t == SqlType.DateTimeOffset) ? CastType.Implicit : CastType.ImplicitWithWarning;
            if (f == SqlType.Xml || t == SqlType.Xml)
                return s_Strings.Contains(f) || s_Strings.Contains(t) || s_Binaries.Contains(f) || s_Binaries.Contains(t) ? CastType.Explicit : CastType.None;
            if (f == SqlType.Text || f == SqlType.NText || f == SqlType.Image || t == SqlType.Text || t == SqlType.NText || t == SqlType.Image)
                return CastType.None;
            return CastType.Explicit;
        }

        private static bool IsUnicode(SqlType type) => type == SqlType.NChar || type == SqlType.NVarchar || type == SqlType.NText || type == SqlType.SysName;

        // max, text, ntext and image hold any length.
        private static long Length(IField field)
        {
            if (field.SqlType == SqlType.SysName)
                return 128;
            return field.DefinedSize < 0 || field.SqlType == SqlType.Text || field.SqlType == SqlType.NText || field.SqlType == SqlType.Image ? long.MaxValue : field.DefinedSize;
        }

        private static bool SameClrType(UserDefinedTypes fromTypes, IField from, UserDefinedTypes toTypes, IField to)
        {
            var fromType = fromTypes?[from.FullyQualifiedTypeName];
            var toType = toTypes?[to.FullyQualifiedTypeName];
            if (fromType == null || toType == null)
                return string.Equals(from.FullyQualifiedTypeName, to.FullyQualifiedTypeName, StringComparison.OrdinalIgnoreCase);
            return string.Equals(fromType.AssemblyClass, toType.AssemblyClass, StringComparison.Ordinal)
                && string.Equals(fromType.Assembly?.Name, toType.Assembly?.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
