/*
 * Marks a generator class with a SQL type or a type name it can fill. AllowMultiple lets one class
 * carry several, and any such attribute replaces the types the factory would infer from the return
 * type.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Static
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class SupportSqlTypeAttribute : Attribute
    {
        public SupportSqlTypeAttribute(SqlType sqlType)
        {
            UseSqlType = true;
            SqlType = sqlType;
            TypeName = null;
        }

        /// <summary>
        /// SqlType is set to its default here, so UseSqlType tells which of the two properties
        /// holds the real value.
        /// </summary>
        public SupportSqlTypeAttribute(string typeName)
        {
            UseSqlType = false;
            SqlType = default(SqlType);
            TypeName = typeName;
        }

        public bool UseSqlType { get; private set; }

        public SqlType SqlType { get; private set; }

        public string TypeName { get; private set; }
    }
}
