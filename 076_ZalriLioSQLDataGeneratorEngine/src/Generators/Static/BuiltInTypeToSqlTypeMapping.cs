/*
 * Maps the CLR return type of a generator to the SQL column types it can fill, keyed both by the
 * Type and by its short Name, and maps some SQL types back to a CLR type name. The static
 * constructor fills the tables once, before first use. Add keeps the Type table and the name table
 * in step. Lookups of an unknown type give an empty array instead of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Static
{
    static class BuiltInTypeToSqlTypeMapping
    {
        public static Dictionary<Type, SqlType[]> m_TypeMapping;
        /// <summary>
        /// Keyed by Type.Name, so typeof(string) is found under "String" and not "System.String".
        /// The default comparer is used, so the lookup is case-sensitive.
        /// </summary>
        public static Dictionary<string, SqlType[]> m_NameMapping;
        public static Dictionary<string, SqlType> m_SqlTypeMapping;

        /// <summary>
        /// The return types of generators that name no SupportSqlType: a string generator fills
        /// the text types; an object one (regex, script, list, CSV) the text and binary types and
        /// CLR (UDT) columns, the types the regex generator checks its values' width against and
        /// gives a CLR expression default for.
        /// </summary>
        static BuiltInTypeToSqlTypeMapping()
        {
            m_TypeMapping = new Dictionary<Type, SqlType[]>();
            m_NameMapping = new Dictionary<string, SqlType[]>();
            m_SqlTypeMapping = new Dictionary<string, SqlType>();
            SqlType[] text = { SqlType.Char, SqlType.NChar, SqlType.VarChar, SqlType.NVarChar, SqlType.Text, SqlType.NText };
            Add(typeof(string), text);
            // The object entry holds the six text types plus Binary, VarBinary and UDT, nine types
            // in all.
            Add(typeof(object), text.Concat(new[] { SqlType.Binary, SqlType.VarBinary, SqlType.UDT }).ToArray());
        }

        public static bool TryGetSqlTypeMapping(string typeName, out SqlType sqlType)
        {
            return m_SqlTypeMapping.TryGetValue(typeName, out sqlType);
        }

        public static SqlType[] GetTypeMapping(string typeName)
        {
            if (m_NameMapping.ContainsKey(typeName))
            {
                return m_NameMapping[typeName];
            }
            // An unknown name gives a fresh empty array, so callers can AddRange the result
            // without a null check.
            return new SqlType[0];
        }

        public static SqlType[] GetTypeMapping(Type type)
        {
            if (m_TypeMapping.ContainsKey(type))
            {
                return m_TypeMapping[type];
            }
            // For a return type such as int, which has no entry, CreateStaticGenerator ends up
            // with no SQL types.
            return new SqlType[0];
        }

        /// <summary>
        /// Gives the short CLR name for text, date/time and exact numeric SQL types. For example,
        /// SqlType.Money gives "Decimal". Any other type, such as Bit, gives null.
        /// </summary>
        public static string GetGenericTypeForSqlType(SqlType type)
        {
            switch (type)
            {
                case SqlType.Text:
                case SqlType.NText:
                case SqlType.Char:
                case SqlType.NChar:
                case SqlType.VarChar:
                case SqlType.NVarChar:
                    return typeof(string).Name;
                case SqlType.Date:
                case SqlType.Time:
                case SqlType.SmallDateTime:
                case SqlType.DateTime:
                case SqlType.DateTime2:
                    return typeof(DateTime).Name;
                case SqlType.Numeric:
                case SqlType.Decimal:
                case SqlType.Money:
                case SqlType.SmallMoney:
                    return typeof(decimal).Name;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each Type can be added
        /// only once. Both tables share one array instance.
        /// </summary>
        private static void Add(Type type, params SqlType[] sqlTypes)
        {
            m_TypeMapping.Add(type, sqlTypes);
            m_NameMapping.Add(type.Name, sqlTypes);
        }
    }
}
