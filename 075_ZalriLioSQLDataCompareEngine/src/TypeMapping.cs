/*
 * Translates column types from the DalbeBex engine into two answers the data compare needs: the
 * storage kind a column's values take in the results store, and whether two columns can be
 * compared and what may go wrong when they are. Every entry point first resolves a field to a base
 * SqlType through GetSqlTypeAndName, which turns user-defined types and sysname into their
 * underlying type. GetFieldType then indexes a fixed type-to-FieldType dictionary.
 * GetTypeComparison looks up the ordered (left, right) type pair in a second dictionary and
 * refines the stored TypeCheck flags using each field's collation, precision, scale, defined size
 * and XML schema collection. Both dictionaries are built once by static initializers and are only
 * read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model;
using FieldType = ZalriLio.SQLDataCompare.Engine.ResultsStore.FieldType;
using DBSqlType = ZalriLio.DalbeBex.Engine.SqlType;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// Holds no instance state: both lookup tables are static readonly fields filled by their
    /// builder methods when the class is first used, so callers need no setup call. If a builder
    /// throws, for example on a duplicate key passed to Dictionary.Add, the failure surfaces as a
    /// TypeInitializationException on the first access to any member.
    /// </summary>
    internal static class TypeMapping
    {
        /// <summary>
        /// The SQL type names this class is written in, as the engine's SqlType members. The engine
        /// gives a column of an alias type its base type, so sysname is the only user type left.
        /// </summary>
        internal static class SqlType
        {
            /// <summary>
            /// Each alias is a compile-time constant with the same value as its engine member. That
            /// is what lets GetTypeComparison use these names as switch case labels and compare
            /// them directly against the SqlType read from an IField.
            /// </summary>
            internal const DBSqlType BigInt = DBSqlType.Integer64;
            internal const DBSqlType Binary = DBSqlType.Binary;
            internal const DBSqlType Bit = DBSqlType.Boolean;
            internal const DBSqlType Char = DBSqlType.Char;
            internal const DBSqlType Clr = DBSqlType.ClrType;
            internal const DBSqlType Date = DBSqlType.Date;
            internal const DBSqlType DateTime = DBSqlType.DateTime;
            internal const DBSqlType DateTime2 = DBSqlType.DateTime2;
            internal const DBSqlType DateTimeOffset = DBSqlType.DateTimeOffset;
            internal const DBSqlType Decimal = DBSqlType.Decimal;
            internal const DBSqlType Float = DBSqlType.Float;
            internal const DBSqlType Image = DBSqlType.Image;
            internal const DBSqlType Int = DBSqlType.Integer32;
            internal const DBSqlType Money = DBSqlType.Money;
            internal const DBSqlType NChar = DBSqlType.NChar;
            internal const DBSqlType NText = DBSqlType.NText;
            internal const DBSqlType NVarChar = DBSqlType.NVarchar;
            internal const DBSqlType Numeric = DBSqlType.Numeric;
            internal const DBSqlType Real = DBSqlType.Real;
            internal const DBSqlType SmallDateTime = DBSqlType.SmallDatetime;
            internal const DBSqlType SmallInt = DBSqlType.Integer16;
            internal const DBSqlType SmallMoney = DBSqlType.SmallMoney;
            internal const DBSqlType SqlVariant = DBSqlType.Variant;
            /// <summary>
            /// TinyVariant carries the same value as SqlVariant, so the two names are
            /// interchangeable: no table can hold separate entries for them, and a comparison
            /// against either matches a variant column.
            /// </summary>
            internal const DBSqlType TinyVariant = DBSqlType.Variant;
            internal const DBSqlType Text = DBSqlType.Text;
            internal const DBSqlType Time = DBSqlType.Time;
            internal const DBSqlType Timestamp = DBSqlType.Timestamp;
            internal const DBSqlType TinyInt = DBSqlType.Byte;
            internal const DBSqlType UniqueIdentifier = DBSqlType.Guid;
            /// <summary>
            /// Unknown is the engine's Other member; the field-type table stores it as
            /// FieldType.Empty, and the comparison table pairs it only with itself.
            /// </summary>
            internal const DBSqlType Unknown = DBSqlType.Other;
            /// <summary>
            /// UserDefined is the value GetSqlTypeAndName tests for before resolving a type by
            /// name. Because it is the engine's SysName member, a field reporting it may be a
            /// sysname column or another user type, and the name check there decides which.
            /// </summary>
            internal const DBSqlType UserDefined = DBSqlType.SysName;
            internal const DBSqlType VarBinary = DBSqlType.Varbinary;
            internal const DBSqlType VarChar = DBSqlType.Varchar;
            internal const DBSqlType Xml = DBSqlType.Xml;
        }

        /// <summary>
        /// Maps each resolved SqlType to the FieldType used to store its values in the results
        /// store. GetFieldType reads it with the indexer, so a type that has no key here throws
        /// KeyNotFoundException instead of returning a default.
        /// </summary>
        private static readonly IDictionary<DBSqlType, ResultsStore.FieldType> s_TypeMapping = CreateTypeMapping();

        /// <summary>
        /// Keyed by the ordered pair (left type, right type), so (TinyInt, SmallInt) and (SmallInt,
        /// TinyInt) are separate entries with mirrored flags. GetTypeComparison reports a pair with
        /// no entry as NotComparable. The stored values are only the starting flags; each call
        /// refines a copy of them.
        /// </summary>
        private static readonly Dictionary<TypePair, TypeCheck> m_TypeComparing = CreateTypeComparing();
        
        /// <summary>
        /// Bit layout: bit 0 marks a comparable pair, and bits 2 to 6 ask GetTypeComparison for a
        /// further test. Bits 8 to 13 report a risk on the left column and bits 16 to 21 the same
        /// risks on the right. Bits 22 to 25 cover GUID keys, the CLR sides and conversion. Bits 1,
        /// 7, 14 and 15 are unused.
        /// </summary>
        [Flags]
        internal enum TypeCheck : uint
        {
            /// <summary>
            /// The CLR bits mark which side holds a CLR type: the table sets ClrRight for (Char,
            /// Clr) and ClrLeft for (Clr, Char). Declaring them first does not affect their values.
            /// </summary>
            ClrLeft = (uint) (1 << 23),
            ClrRight = (uint) (1 << 24),
            /// <summary>
            /// NotComparable is zero, so it must be tested with equality.
            /// Enum.HasFlag(NotComparable) is true for any value, and masking with it always yields
            /// zero.
            /// </summary>
            NotComparable = 0,				
            /// <summary>
            /// Every entry in the comparison table includes Comparable, so a result is comparable
            /// exactly when this bit is set; absent pairs return zero.
            /// </summary>
            Comparable = (1 << 0),			
            /// <summary>
            /// The Check bits only ask GetTypeComparison to compare a property of the two fields.
            /// They remain set in the returned value, alongside whatever risk bits the test adds.
            /// </summary>
            CheckDefinedSize = (1 << 2),	
            CheckPrecision = (1 << 3),		
            CheckScale = (1 << 4),			
            CheckXMLSchema = (1 << 5),		
            /// <summary>
            /// Set in the table for pairs of text types. GetTypeComparison clears it when both
            /// fields' collations compare equal, so in a result it means the collations differ.
            /// </summary>
            CollationMisMatch = (1 << 6),    
            /// <summary>
            /// Left risk flags describe the first field passed to GetTypeComparison. The precision,
            /// scale and size tests add the Left flag when the left value compares lower than the
            /// right one.
            /// </summary>
            TruncateLeft = (1 << 8),		
            OverflowLeft = (1 << 9),	
            NonUnicodeLeft   = (1 << 10),    
            XMLConversionLeft = (1 << 11),	
            XMLSchemaLeft	 = (1 << 12),	
            RoundingLeft = (1<<13),			
            /// <summary>
            /// Each Right flag is its Left counterpart shifted up eight bits, for example
            /// TruncateLeft 0x100 and TruncateRight 0x10000, so the two blocks line up bit for bit.
            /// </summary>
            TruncateRight	 = (1 << 16),	
            OverflowRight = (1 << 17),		
            NonUnicodeRight   = (1 << 18),	
            XMLConversionRight	 = (1 << 19),	
            XMLSchemaRight = (1 << 20),		
            RoundingRight  = (1 << 21),		
            /// <summary>
            /// Set only by table entries that pair a uniqueidentifier with a text or CLR type;
            /// GetTypeComparison never adds or removes it.
            /// </summary>
            GuidComparisonKey = (1 << 22),	
            /// <summary>
            /// No code in this class adds TypeConversion; it comes only from the table.
            /// </summary>
            TypeConversion = (1 << 25),		

            /// <summary>
            /// The composite masks let a caller test a risk regardless of side: for example,
            /// (result &amp; Truncating) != 0 catches either TruncateLeft or TruncateRight.
            /// </summary>
            Truncating = TruncateLeft | TruncateRight,
            Overflowing = OverflowLeft | OverflowRight,
            NonUnicode = NonUnicodeLeft | NonUnicodeRight,
            XMLConversion = XMLConversionLeft | XMLConversionRight,
            XMLSchema = XMLSchemaLeft | XMLSchemaRight,
            Rounding = RoundingLeft  | RoundingRight,
            Clr = ClrLeft | ClrRight
        } 
				

		/// <summary>
		/// Builds the storage-kind table, where several SQL types share one FieldType. The four
		/// character types all map to String, and decimal, numeric, money and smallmoney all map to
		/// Decimal. Each type must be added once, since Add throws on a repeated key.
		/// </summary>
		private static IDictionary<DBSqlType, ResultsStore.FieldType> CreateTypeMapping()
		{
			// The capacity matches the 33 entries added below, so the dictionary does not resize
			// while it is being filled.
			IDictionary<DBSqlType, ResultsStore.FieldType> result = new Dictionary<DBSqlType,ResultsStore.FieldType>(33);

			result.Add(SqlType.Unknown, ResultsStore.FieldType.Empty);
			result.Add(SqlType.Binary, ResultsStore.FieldType.Binary);
			result.Add(SqlType.VarBinary, ResultsStore.FieldType.Binary);
			result.Add(SqlType.Char, ResultsStore.FieldType.String);
			result.Add(SqlType.VarChar, ResultsStore.FieldType.String);
			result.Add(SqlType.NChar, ResultsStore.FieldType.String);
			result.Add(SqlType.NVarChar, ResultsStore.FieldType.String);
			result.Add(SqlType.DateTime, ResultsStore.FieldType.DateTime);
			result.Add(SqlType.SmallDateTime, ResultsStore.FieldType.DateTime);
			result.Add(SqlType.Decimal, ResultsStore.FieldType.Decimal);
			result.Add(SqlType.Numeric, ResultsStore.FieldType.Decimal);
			result.Add(SqlType.Float, ResultsStore.FieldType.Double);
			result.Add(SqlType.Real, ResultsStore.FieldType.Single);
			result.Add(SqlType.BigInt, ResultsStore.FieldType.Integer64);
			result.Add(SqlType.Int, ResultsStore.FieldType.Integer32);
			result.Add(SqlType.SmallInt, ResultsStore.FieldType.Integer16);
			result.Add(SqlType.TinyInt, ResultsStore.FieldType.Byte);
			result.Add(SqlType.Money, ResultsStore.FieldType.Decimal);
			result.Add(SqlType.SmallMoney, ResultsStore.FieldType.Decimal);
			result.Add(SqlType.Bit, ResultsStore.FieldType.Boolean);
			// Timestamp values are stored as Binary alongside the binary types, not as a date
			// kind.
			result.Add(SqlType.Timestamp, ResultsStore.FieldType.Binary);
			result.Add(SqlType.UniqueIdentifier, ResultsStore.FieldType.Guid);
			result.Add(SqlType.Image, ResultsStore.FieldType.Binary);
			result.Add(SqlType.NText, ResultsStore.FieldType.String);
			result.Add(SqlType.Text, ResultsStore.FieldType.String);
			result.Add(SqlType.SqlVariant, ResultsStore.FieldType.Object);
			result.Add(SqlType.Xml, ResultsStore.FieldType.String);
			result.Add(SqlType.Clr, ResultsStore.FieldType.Clr);
			// UserDefined maps to Empty, the same as Unknown. GetFieldType reaches this entry only
			// when a resolved type still equals UserDefined, which the sysname path never returns.
			result.Add(SqlType.UserDefined, ResultsStore.FieldType.Empty);
			result.Add(SqlType.Date, ResultsStore.FieldType.Date);
			result.Add(SqlType.Time, ResultsStore.FieldType.Time);
			result.Add(SqlType.DateTime2, ResultsStore.FieldType.DateTime2);
			result.Add(SqlType.DateTimeOffset, ResultsStore.FieldType.DateTimeOffset);
			return result;
		}

        /// <summary>
        /// Unwraps the index column to its underlying field, so index columns and plain columns
        /// resolve to the same FieldType.
        /// </summary>
        internal static ResultsStore.FieldType GetFieldType(IndexField source)
        {
            return GetFieldType(source.Field);
        }

        /// <summary>
        /// Resolves the field to its base SqlType first. As a result, a user-defined type gets the
        /// FieldType of its base type, and sysname gets String by way of NVarChar.
        /// </summary>
        internal static ResultsStore.FieldType GetFieldType(ZalriLio.DalbeBex.Engine.IField source)
        {
            // The indexer throws KeyNotFoundException for a resolved type missing from
            // s_TypeMapping. Before that, GetSqlType may throw SqlProviderException for an unknown
            // user-defined type.
            return s_TypeMapping[GetSqlType(source)];
        }

        /// <summary>
        /// Same unwrapping as the IndexField overload of GetFieldType.
        /// </summary>
        internal static DBSqlType GetSqlType(IndexField source)
        {
            return GetSqlType(source.Field);
        }

        /// <summary>
        /// Returns only the type half of the resolution. For sysname this is NVarChar, never the
        /// UserDefined marker.
        /// </summary>
        internal static DBSqlType GetSqlType(ZalriLio.DalbeBex.Engine.IField source)
        {
            return GetSqlTypeAndName(source).SqlType;
        }

        /// <summary>
        /// Returns the type name that matches GetSqlType: the field's own TypeName for a built-in
        /// type, nvarchar for sysname, and the base type name for any other user-defined type.
        /// </summary>
        internal static string GetSqlTypeName(ZalriLio.DalbeBex.Engine.IField source)
        {
            return GetSqlTypeAndName(source).Name;
        }

        /// <summary>
        /// Resolution happens on every call, with no caching. Each call to GetSqlType,
        /// GetSqlTypeName, GetFieldType or GetTypeComparison therefore repeats the user-type lookup
        /// against the field's database.
        /// </summary>
        private static NamedSqlType GetSqlTypeAndName(ZalriLio.DalbeBex.Engine.IField source)
        {
            // Any type other than the UserDefined marker is taken as already resolved and is
            // returned with the field's own TypeName.
            if (source.SqlType != SqlType.UserDefined)
                return new NamedSqlType(source.SqlType, source.TypeName);

            // String.Equals is ordinal and case-sensitive here, so only these two exact spellings
            // count as sysname. Both are reported as nvarchar, which GetFieldType then maps to
            // String.
            if (source.FullyQualifiedTypeName.Equals("[sys].[sysname]") || source.FullyQualifiedTypeName.Equals("[sysname]"))
                return new NamedSqlType(SqlType.NVarChar, "nvarchar");

            // Looks the type up by schema and name in the field's own Database, so each field in a
            // comparison is resolved against its own database.
            UserDefinedType udt = source.Database.UserDefinedTypes[source.TypeSchemaName, source.TypeName];

            // An unresolvable type is an error rather than a fallback to Unknown. The message is
            // formatted with the invariant culture and names the type as schema.name.
            if (udt == null)
                throw new SqlProviderException(string.Format(CultureInfo.InvariantCulture, "Unknown type - {0}.{1}", source.TypeSchemaName, source.TypeName));

            // The user type reports its base SqlType and base type name, so both lookup tables see
            // the base type rather than the user type.
            return new NamedSqlType(udt.SqlType, udt.BaseTypeName);
        }

        /// <summary>
        /// Immutable pair of a resolved type and its SQL name, returned by value from
        /// GetSqlTypeAndName so one helper serves both GetSqlType and GetSqlTypeName.
        /// </summary>
        private struct NamedSqlType
        {
            public DBSqlType SqlType { get; }
            public string Name { get; }

            public NamedSqlType(DBSqlType sqlType, string name)
            {
                SqlType = sqlType;
                Name = name; 
            }
        }

        /// <summary>
        /// Builds the table of comparable type pairs, grouped by left type; the left type is always
        /// the first field passed to GetTypeComparison. The table is not symmetric in presence or
        /// in flags. (TinyInt, Char) has an entry but (Char, TinyInt) does not, and (NVarChar, Int)
        /// carries TypeConversion while (Int, NVarChar) carries CheckDefinedSize. Pairs such as
        /// (Bit, TinyInt) or (Date, Time) have no entry at all and come back NotComparable.
        /// </summary>
        private static Dictionary<TypePair,TypeCheck> CreateTypeComparing()
        {
            // Default capacity; the table grows as entries are added, which happens once, when the
            // class is initialised.
            Dictionary<TypePair,TypeCheck> result = new Dictionary<TypePair,TypeCheck>();

            // Binary against Image needs no size test, while Binary against VarBinary asks for
            // one. Both of those types belong to the character and binary group, so their defined
            // sizes are compared directly.
            result.Add(new TypePair(SqlType.Binary,SqlType.Binary),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.Binary,SqlType.Image),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.Binary,SqlType.VarBinary),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.Bit,SqlType.Bit),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.TinyInt),TypeCheck.Comparable);
            // Widening integer pairs carry a fixed overflow flag on the side with the smaller
            // range. A tinyint left holds less than a smallint right, so OverflowLeft is set
            // without any test at call time.
            result.Add(new TypePair(SqlType.TinyInt,SqlType.SmallInt),TypeCheck.Comparable|TypeCheck.OverflowLeft);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.Int),TypeCheck.Comparable|TypeCheck.OverflowLeft);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.BigInt),TypeCheck.Comparable|TypeCheck.OverflowLeft);
            // Integer against decimal instead asks for precision and scale tests, so its overflow
            // and rounding flags depend on the fields' Precision and Scale when GetTypeComparison
            // runs.
            result.Add(new TypePair(SqlType.TinyInt,SqlType.Decimal),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.Float),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.Money),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.Numeric),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.Real),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.SmallMoney),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.TinyInt,SqlType.Char),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            // Character pairs ask for both a size test and a collation test. Pairs that mix char
            // or varchar with a Unicode type also carry NonUnicode on the non-Unicode side, as in
            // (Char, NChar) with NonUnicodeLeft.
            result.Add(new TypePair(SqlType.Char,SqlType.Char),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.Char,SqlType.Clr),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.NonUnicodeLeft|TypeCheck.ClrRight);
            result.Add(new TypePair(SqlType.Char,SqlType.UniqueIdentifier),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.Char,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeLeft);
            result.Add(new TypePair(SqlType.Char,SqlType.NText),TypeCheck.Comparable|TypeCheck.CollationMisMatch|TypeCheck.TruncateLeft|TypeCheck.NonUnicodeLeft);
            result.Add(new TypePair(SqlType.Char,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeLeft);
            result.Add(new TypePair(SqlType.Char,SqlType.Text),TypeCheck.Comparable|TypeCheck.CollationMisMatch|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.Char,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.Char,SqlType.Xml),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.NonUnicodeLeft|TypeCheck.XMLConversionRight);
            // Pairs involving a CLR type carry ClrLeft or ClrRight on the CLR side, and (Clr, Clr)
            // carries both.
            result.Add(new TypePair(SqlType.Clr,SqlType.Clr),TypeCheck.Comparable|TypeCheck.ClrLeft|TypeCheck.ClrRight);
            result.Add(new TypePair(SqlType.Clr,SqlType.Char),TypeCheck.Comparable|TypeCheck.TruncateRight|TypeCheck.NonUnicodeRight|TypeCheck.ClrLeft);
            result.Add(new TypePair(SqlType.Clr,SqlType.UniqueIdentifier),TypeCheck.Comparable|TypeCheck.TruncateRight|TypeCheck.NonUnicodeRight|TypeCheck.GuidComparisonKey|TypeCheck.ClrLeft);
            result.Add(new TypePair(SqlType.Clr,SqlType.NChar),TypeCheck.Comparable|TypeCheck.TruncateRight|TypeCheck.ClrLeft);
            result.Add(new TypePair(SqlType.Clr,SqlType.NText),TypeCheck.Comparable|TypeCheck.ClrLeft);
            result.Add(new TypePair(SqlType.Clr,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.TruncateRight|TypeCheck.ClrLeft);
            result.Add(new TypePair(SqlType.Clr,SqlType.Text),TypeCheck.Comparable|TypeCheck.NonUnicodeRight|TypeCheck.ClrLeft);
            result.Add(new TypePair(SqlType.Clr,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.TruncateRight|TypeCheck.NonUnicodeRight|TypeCheck.ClrLeft);
            result.Add(new TypePair(SqlType.Clr,SqlType.Xml),TypeCheck.Comparable|TypeCheck.XMLConversionRight|TypeCheck.ClrLeft);
            result.Add(new TypePair(SqlType.DateTime,SqlType.DateTime),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.DateTime,SqlType.SmallDateTime),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.DateTime,SqlType.Date),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.DateTime,SqlType.Time),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.DateTime,SqlType.DateTime2),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.DateTime,SqlType.DateTimeOffset),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.Decimal,SqlType.Decimal),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Decimal,SqlType.Numeric),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Decimal,SqlType.Money),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Decimal,SqlType.SmallMoney),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Decimal,SqlType.TinyInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Decimal,SqlType.SmallInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Decimal,SqlType.Int),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Decimal,SqlType.BigInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Decimal,SqlType.Float),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Decimal,SqlType.Real),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            // Two columns of unrecognised type are still comparable, with no further checks.
            result.Add(new TypePair(SqlType.Unknown,SqlType.Unknown),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.Float,SqlType.Float),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.Float,SqlType.Decimal),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Float,SqlType.Numeric),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Float,SqlType.Money),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Float,SqlType.SmallMoney),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Float,SqlType.TinyInt),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Float,SqlType.SmallInt),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Float,SqlType.Int),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Float,SqlType.BigInt),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Float,SqlType.Real),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.UniqueIdentifier,SqlType.Char),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.UniqueIdentifier,SqlType.UniqueIdentifier),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.UniqueIdentifier,SqlType.Clr),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.NonUnicodeLeft|TypeCheck.GuidComparisonKey|TypeCheck.ClrRight);
            result.Add(new TypePair(SqlType.UniqueIdentifier,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.NonUnicodeLeft|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.UniqueIdentifier,SqlType.NText),TypeCheck.Comparable|TypeCheck.NonUnicodeLeft|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.UniqueIdentifier,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.NonUnicodeLeft|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.UniqueIdentifier,SqlType.Text),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.UniqueIdentifier,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.Image,SqlType.Image),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.Image,SqlType.Binary),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.Image,SqlType.VarBinary),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.SmallInt),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.TinyInt),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.Int),TypeCheck.Comparable|TypeCheck.OverflowLeft);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.BigInt),TypeCheck.Comparable|TypeCheck.OverflowLeft);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.Decimal),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.Float),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.Money),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.Numeric),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.Real),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.SmallMoney),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.SmallInt,SqlType.Char),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.Int,SqlType.Int),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.Int,SqlType.TinyInt),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Int,SqlType.SmallInt),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Int,SqlType.BigInt),TypeCheck.Comparable|TypeCheck.OverflowLeft);
            result.Add(new TypePair(SqlType.Int,SqlType.Decimal),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Int,SqlType.Float),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.Int,SqlType.Money),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Int,SqlType.Numeric),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Int,SqlType.Real),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.Int,SqlType.SmallMoney),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Int,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.Int,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.Int,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.Int,SqlType.Char),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.BigInt,SqlType.BigInt),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.BigInt,SqlType.TinyInt),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.BigInt,SqlType.SmallInt),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.BigInt,SqlType.Int),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.BigInt,SqlType.Decimal),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.BigInt,SqlType.Float),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.BigInt,SqlType.Money),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.BigInt,SqlType.Numeric),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.BigInt,SqlType.Real),TypeCheck.Comparable|TypeCheck.OverflowLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.BigInt,SqlType.SmallMoney),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.BigInt,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.BigInt,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.BigInt,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.BigInt,SqlType.Char),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.Money,SqlType.Money),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.Money,SqlType.Decimal),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Money,SqlType.Numeric),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Money,SqlType.SmallMoney),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Money,SqlType.TinyInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Money,SqlType.Float),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Money,SqlType.SmallInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Money,SqlType.Int),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Money,SqlType.BigInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Money,SqlType.Real),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.NChar,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.NChar,SqlType.Char),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.NChar,SqlType.Clr),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.ClrRight);
            result.Add(new TypePair(SqlType.NChar,SqlType.UniqueIdentifier),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.NonUnicodeRight|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.NChar,SqlType.NText),TypeCheck.Comparable|TypeCheck.CollationMisMatch|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.NChar,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.NChar,SqlType.Text),TypeCheck.Comparable|TypeCheck.CollationMisMatch|TypeCheck.TruncateLeft|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.NChar,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.NChar,SqlType.Xml),TypeCheck.Comparable|TypeCheck.TruncateLeft|TypeCheck.XMLConversionRight);
            result.Add(new TypePair(SqlType.NText,SqlType.NText),TypeCheck.Comparable|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.NText,SqlType.Char),TypeCheck.Comparable|TypeCheck.CollationMisMatch|TypeCheck.TruncateRight|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.NText,SqlType.Clr),TypeCheck.Comparable|TypeCheck.ClrRight);
            result.Add(new TypePair(SqlType.NText,SqlType.UniqueIdentifier),TypeCheck.Comparable|TypeCheck.TruncateRight|TypeCheck.NonUnicodeRight|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.NText,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CollationMisMatch|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.NText,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.NText,SqlType.Text),TypeCheck.Comparable|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.NText,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.NText,SqlType.Xml),TypeCheck.Comparable|TypeCheck.XMLConversionRight);
            result.Add(new TypePair(SqlType.Numeric,SqlType.Numeric),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Numeric,SqlType.Decimal),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Numeric,SqlType.Money),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Numeric,SqlType.SmallMoney),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Numeric,SqlType.Float),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Numeric,SqlType.Real),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Numeric,SqlType.TinyInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Numeric,SqlType.SmallInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Numeric,SqlType.Int),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Numeric,SqlType.BigInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.NVarChar,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.NVarChar,SqlType.Char),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.NVarChar,SqlType.Clr),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.ClrRight);
            result.Add(new TypePair(SqlType.NVarChar,SqlType.UniqueIdentifier),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.NonUnicodeRight|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.NVarChar,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.NVarChar,SqlType.NText),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.NVarChar,SqlType.Text),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.NVarChar,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.NVarChar,SqlType.Xml),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.XMLConversionRight);
            result.Add(new TypePair(SqlType.NVarChar,SqlType.Int),TypeCheck.Comparable|TypeCheck.TypeConversion);
            result.Add(new TypePair(SqlType.Real,SqlType.Real),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.Real,SqlType.Numeric),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Real,SqlType.Decimal),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Real,SqlType.Money),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Real,SqlType.SmallMoney),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Real,SqlType.TinyInt),TypeCheck.Comparable|TypeCheck.TruncateRight|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Real,SqlType.SmallInt),TypeCheck.Comparable|TypeCheck.TruncateRight|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Real,SqlType.Int),TypeCheck.Comparable|TypeCheck.CheckScale|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Real,SqlType.BigInt),TypeCheck.Comparable|TypeCheck.CheckScale|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.Real,SqlType.Float),TypeCheck.Comparable|TypeCheck.OverflowRight);
            result.Add(new TypePair(SqlType.SmallDateTime,SqlType.SmallDateTime),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.SmallDateTime,SqlType.DateTime),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.SmallDateTime,SqlType.Date),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.SmallDateTime,SqlType.Time),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.SmallDateTime,SqlType.DateTime2),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.SmallDateTime,SqlType.DateTimeOffset),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.SmallMoney,SqlType.SmallMoney),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.SmallMoney,SqlType.Money),TypeCheck.Comparable|TypeCheck.OverflowLeft);
            result.Add(new TypePair(SqlType.SmallMoney,SqlType.Decimal),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallMoney,SqlType.Numeric),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallMoney,SqlType.Real),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallMoney,SqlType.TinyInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallMoney,SqlType.SmallInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallMoney,SqlType.Int),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallMoney,SqlType.BigInt),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.SmallMoney,SqlType.Float),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Text,SqlType.Text),TypeCheck.Comparable|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.Text,SqlType.Char),TypeCheck.Comparable|TypeCheck.CollationMisMatch|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.Text,SqlType.Clr),TypeCheck.Comparable|TypeCheck.NonUnicodeLeft|TypeCheck.ClrRight);
            result.Add(new TypePair(SqlType.Text,SqlType.UniqueIdentifier),TypeCheck.Comparable|TypeCheck.TruncateRight|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.Text,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.Text,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeLeft);
            result.Add(new TypePair(SqlType.Text,SqlType.NText),TypeCheck.Comparable|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeLeft);
            result.Add(new TypePair(SqlType.Text,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.Text,SqlType.Xml),TypeCheck.Comparable|TypeCheck.NonUnicodeLeft|TypeCheck.XMLConversionRight);
            result.Add(new TypePair(SqlType.Timestamp,SqlType.Timestamp),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.VarBinary,SqlType.VarBinary),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.VarBinary,SqlType.Image),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.VarBinary,SqlType.Binary),TypeCheck.Comparable|TypeCheck.CheckDefinedSize);
            result.Add(new TypePair(SqlType.VarChar,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.VarChar,SqlType.Char),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.VarChar,SqlType.Clr),TypeCheck.Comparable|TypeCheck.NonUnicodeLeft|TypeCheck.TruncateLeft|TypeCheck.ClrRight);
            result.Add(new TypePair(SqlType.VarChar,SqlType.UniqueIdentifier),TypeCheck.Comparable|TypeCheck.TruncateRight|TypeCheck.GuidComparisonKey);
            result.Add(new TypePair(SqlType.VarChar,SqlType.NChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeLeft);
            result.Add(new TypePair(SqlType.VarChar,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeLeft);
            result.Add(new TypePair(SqlType.VarChar,SqlType.NText),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch|TypeCheck.NonUnicodeLeft);
            result.Add(new TypePair(SqlType.VarChar,SqlType.Text),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.CollationMisMatch);
            result.Add(new TypePair(SqlType.VarChar,SqlType.Xml),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.NonUnicodeLeft|TypeCheck.XMLConversionRight);
            result.Add(new TypePair(SqlType.SqlVariant,SqlType.SqlVariant),TypeCheck.Comparable);
            // Only (Xml, Xml) asks for the XML schema test; every other XML pair returns without
            // schema flags.
            result.Add(new TypePair(SqlType.Xml,SqlType.Xml),TypeCheck.Comparable|TypeCheck.CheckXMLSchema);
            result.Add(new TypePair(SqlType.Xml,SqlType.Char),TypeCheck.Comparable|TypeCheck.XMLConversionLeft|TypeCheck.TruncateRight|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.Xml,SqlType.Clr),TypeCheck.Comparable|TypeCheck.XMLConversionLeft|TypeCheck.ClrRight);
            result.Add(new TypePair(SqlType.Xml,SqlType.NChar),TypeCheck.Comparable|TypeCheck.XMLConversionLeft|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.Xml,SqlType.NVarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.XMLConversionLeft);
            result.Add(new TypePair(SqlType.Xml,SqlType.NText),TypeCheck.Comparable|TypeCheck.XMLConversionLeft);
            result.Add(new TypePair(SqlType.Xml,SqlType.Text),TypeCheck.Comparable|TypeCheck.XMLConversionLeft|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.Xml,SqlType.VarChar),TypeCheck.Comparable|TypeCheck.CheckDefinedSize|TypeCheck.XMLConversionLeft|TypeCheck.NonUnicodeRight);
            result.Add(new TypePair(SqlType.Date,SqlType.Date),TypeCheck.Comparable);
            result.Add(new TypePair(SqlType.Date,SqlType.DateTime),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.Date,SqlType.SmallDateTime),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.Date,SqlType.DateTime2),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.Date,SqlType.DateTimeOffset),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.Time,SqlType.Time),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.Time,SqlType.DateTime),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.Time,SqlType.SmallDateTime),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.Time,SqlType.DateTime2),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.Time,SqlType.DateTimeOffset),TypeCheck.Comparable|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.DateTime2,SqlType.DateTime2),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.DateTime2,SqlType.Date),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.DateTime2,SqlType.Time),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.DateTime2,SqlType.DateTime),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.DateTime2,SqlType.SmallDateTime),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.DateTime2,SqlType.DateTimeOffset),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale|TypeCheck.TruncateLeft);
            result.Add(new TypePair(SqlType.DateTimeOffset,SqlType.DateTimeOffset),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale);
            result.Add(new TypePair(SqlType.DateTimeOffset,SqlType.Date),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.DateTimeOffset,SqlType.Time),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.DateTimeOffset,SqlType.DateTime),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.DateTimeOffset,SqlType.SmallDateTime),TypeCheck.Comparable|TypeCheck.TruncateRight);
            result.Add(new TypePair(SqlType.DateTimeOffset,SqlType.DateTime2),TypeCheck.Comparable|TypeCheck.CheckPrecision|TypeCheck.CheckScale|TypeCheck.TruncateRight);
            return result;
        }
        /// <summary>
        /// Unwraps both index columns and compares their underlying fields; the first argument is
        /// always the left side of the result flags.
        /// </summary>
        internal static TypeCheck GetTypeComparison(IndexField field1, IndexField field2)
        {
            return GetTypeComparison(field1.Field, field2.Field);
        }

        /// <summary>
        /// Returns NotComparable for a pair with no table entry. Otherwise it returns the stored
        /// flags refined in a fixed order: collation, precision, scale, defined size, then XML
        /// schema. Each step only adds flags, except the collation step, which can remove
        /// CollationMisMatch. Argument order matters, since the key and every Left or Right flag
        /// refer to field1 and field2 respectively.
        /// </summary>
        internal static TypeCheck GetTypeComparison(ZalriLio.DalbeBex.Engine.IField field1, ZalriLio.DalbeBex.Engine.IField field2)
        {
            // Both fields are resolved through GetSqlTypeAndName, so a user-defined column is
            // compared by its base type. An unknown user type throws SqlProviderException before
            // any table lookup.
            DBSqlType sqlType1 = GetSqlType(field1);
            DBSqlType sqlType2 = GetSqlType(field2);

            // TypePair relies on default struct equality over its two fields, so the lookup
            // matches only the same two types in the same order.
            TypePair key = new TypePair(sqlType1, sqlType2);
            // check holds the most recent CompareTo result and is reused by the precision, scale
            // and size steps.
            int check;
            // ContainsKey followed by the indexer performs two lookups. The second cannot miss,
            // because the table is not changed after initialisation.
            if (m_TypeComparing.ContainsKey(key))
            {
                // TypeCheck is a value type, so the flag changes below alter this local copy and
                // never the stored entry; every call starts from the same table flags.
                TypeCheck typeCheck = m_TypeComparing[key];
                // XOR clears the bit here only because the condition has just confirmed it is set.
                // Equal collations remove the mismatch; differing collations leave the bit in the
                // result.
                if ((typeCheck & TypeCheck.CollationMisMatch) != 0 && field1.Collation.CompareTo(field2.Collation) == 0)
                    typeCheck ^= TypeCheck.CollationMisMatch;
                // For a precision pair, the comparison result picks the side that may overflow: -1
                // means the left precision is lower and adds OverflowLeft, 1 adds OverflowRight,
                // and 0 adds nothing. For decimal(10,2) on the left against decimal(18,4) on the
                // right, a -1 from 10 against 18 gives OverflowLeft.
                if ((typeCheck & TypeCheck.CheckPrecision) != 0)
                {
                    check = field1.Precision.CompareTo(field2.Precision);
                    if (check == -1)
                        typeCheck |= TypeCheck.OverflowLeft;
                    else if (check == 1)
                        typeCheck |= TypeCheck.OverflowRight;
                }
                // Scale works the same way with the rounding flags. Continuing the decimal(10,2)
                // against decimal(18,4) example, a -1 from scale 2 against 4 adds RoundingLeft,
                // since the left column keeps fewer decimal places.
                if ((typeCheck & TypeCheck.CheckScale) != 0)
                {
                    check = field1.Scale.CompareTo(field2.Scale);
                    if (check == -1)
                        typeCheck |= TypeCheck.RoundingLeft;
                    else if (check == 1)
                        typeCheck |= TypeCheck.RoundingRight;
                }
                // The size test has two cases. DefinedSize is compared directly when the types
                // match or both belong to the character and binary group. Otherwise a rule is
                // chosen by which kinds of type face each other.
                if ((typeCheck & TypeCheck.CheckDefinedSize) != 0)
                {
                    bool defSizeCheck = false;
                    // The group is char, nchar, varchar, nvarchar, varbinary and binary. Two types
                    // from it have sizes that are compared as they stand, while pairs such as Text
                    // against VarChar fall through to the else branch.
                    if (sqlType1 == sqlType2 
                        || ((sqlType1 == SqlType.Char || sqlType1 == SqlType.NChar || sqlType1 == SqlType.VarChar || sqlType1 == SqlType.NVarChar || sqlType1 == SqlType.VarBinary || sqlType1 == SqlType.Binary)
                        && (sqlType2 == SqlType.Char || sqlType2 == SqlType.NChar || sqlType2 == SqlType.VarChar || sqlType2 == SqlType.NVarChar || sqlType2 == SqlType.VarBinary || sqlType2 == SqlType.Binary)))
                    {
                        defSizeCheck = true;
                    }
                    if (defSizeCheck)
                    {
                        // Sizes are compared left against right. For varchar(20) on the left and
                        // nvarchar(50) on the right, a -1 result adds TruncateLeft; swapping the
                        // arguments gives 1 and TruncateRight.
                        check = field1.DefinedSize.CompareTo(field2.DefinedSize);
                        if (check == -1)
                        {
                            // A size of -1 on the side that compares lower adds no flag, so when
                            // the lower DefinedSize is -1 neither truncation bit is set.
                            if (field1.DefinedSize != -1)
                                typeCheck |= TypeCheck.TruncateLeft;
                        }
                        else if (check == 1)
                        {
                            if (field2.DefinedSize != -1)
                                typeCheck |= TypeCheck.TruncateRight;
                        }
                    }
                    else
                    {
                        // The large-object side is tested first. When the left type is CLR, text,
                        // ntext, xml, image or binary, any right size other than -1 adds
                        // TruncateRight. Xml against nvarchar(100) therefore gets TruncateRight,
                        // while Xml against a right size of -1 gets nothing.
                        if (sqlType1 == SqlType.Clr || sqlType1 == SqlType.Text || sqlType1 == SqlType.NText || sqlType1 == SqlType.Xml || sqlType1 == SqlType.Image || sqlType1 == SqlType.Binary)
                        {
                            if (field2.DefinedSize != -1)
                                typeCheck |= TypeCheck.TruncateRight;
                        }
                        else if (sqlType2 == SqlType.Clr || sqlType2 == SqlType.Text || sqlType2 == SqlType.NText || sqlType2 == SqlType.Xml || sqlType2 == SqlType.Image || sqlType2 == SqlType.Binary)
                        {
                            // Mirror of the previous rule, reached only when the left type is not
                            // a large-object type: a large-object right type with a left size
                            // other than -1 adds TruncateLeft, as for NVarChar against Clr.
                            if (field1.DefinedSize != -1)
                                typeCheck |= TypeCheck.TruncateLeft;
                        }
                        else if (sqlType1 == SqlType.UniqueIdentifier)
                        {
                            // 36 is the character length of a GUID in its hyphenated 8-4-4-4-12
                            // text form. A uniqueidentifier on the left against char(32) on the
                            // right adds TruncateRight; char(36) or a size of -1 adds nothing.
                            if (field2.DefinedSize < 36 && field2.DefinedSize != -1)
                                typeCheck |= TypeCheck.TruncateRight;
                        }
                        else if (sqlType2 == SqlType.UniqueIdentifier)
                        {
                            // Same test with the GUID on the right: varchar(30) on the left
                            // against a uniqueidentifier on the right adds TruncateLeft.
                            if (field1.DefinedSize < 36 && field1.DefinedSize != -1)
                                typeCheck |= TypeCheck.TruncateLeft;
                        }
                        else if (sqlType1 == SqlType.TinyInt || sqlType1 == SqlType.SmallInt || sqlType1 == SqlType.Int || sqlType1 == SqlType.BigInt)
                        {
                            // max is the length in characters of the widest value of the left
                            // integer type, which a text column on the right must be able to hold.
                            // It is 3 for tinyint (255), 6 for smallint (-32768), 11 for int
                            // (-2147483648) and 20 for bigint (-9223372036854775808).
                            int max = 0;
                            byte b;
                            short s;
                            // The switch always assigns max, because the enclosing test admits
                            // only these four integer types.
                            switch (sqlType1)
                            {
                                case SqlType.TinyInt:
                                    b = Byte.MaxValue;
                                    max = b.ToString().Length;
                                    break;
                                case SqlType.SmallInt:
                                    s = -32768;
                                    max = s.ToString().Length;
                                    break;
                                case SqlType.Int:
                                    int i = Int32.MinValue;
                                    max = i.ToString().Length;
                                    break;
                                case SqlType.BigInt:
                                    long x = Int64.MinValue;
                                    max = x.ToString().Length;
                                    break;
                            }
                            // Only a fixed or variable character type on the right is tested. An
                            // int on the left against varchar(10) on the right gives 11 > 10 and
                            // adds TruncateRight, while varchar(11) or a size of -1 adds nothing.
                            if (sqlType2 == SqlType.Char || sqlType2 == SqlType.NChar || sqlType2 == SqlType.VarChar || sqlType2 == SqlType.NVarChar)
                            {
                                int defSize = field2.DefinedSize;
                                if (defSize != -1 && max > defSize)
                                    typeCheck |= TypeCheck.TruncateRight;
                            }
                        }
                    }
                }
                // Each side with a non-null XmlSchemaCollection gets its own flag, so two typed
                // XML columns return both XMLSchemaLeft and XMLSchemaRight. This step does not
                // compare the collections themselves.
                if ((typeCheck & TypeCheck.CheckXMLSchema) != 0)
                {
                    if (field1.XmlSchemaCollection != null)
                        typeCheck |= TypeCheck.XMLSchemaLeft;
                    if (field2.XmlSchemaCollection != null)
                        typeCheck |= TypeCheck.XMLSchemaRight;
                }

                // The returned value keeps request bits such as CheckPrecision alongside the risk
                // bits they produced.
                return typeCheck;
            }
            // Zero, with no Comparable bit, for any pair missing from the table, including pairs
            // whose reverse order is present.
            return TypeCheck.NotComparable;
        }

        /// <summary>
        /// Value-type key for the comparison table. It overrides neither Equals nor GetHashCode, so
        /// dictionary lookups use the default ValueType implementations, which compare both stored
        /// types.
        /// </summary>
        private struct TypePair
        {
            /// <summary>
            /// The fields are readonly and set only by the constructor, so a key cannot change
            /// after it is stored in the dictionary.
            /// </summary>
            readonly private DBSqlType m_type1;
            readonly private DBSqlType m_type2;

            internal TypePair(DBSqlType type1, DBSqlType type2)
            {
                m_type1 = type1;
                m_type2 = type2;
            }
        }
    }
}
