/*
 * Describes the field a generator must fill: its database, table, field metadata and primary-key,
 * foreign-key and unique flags. Helpers derive the base SQL type, the string or Unicode kind, a
 * usable size and case sensitivity from that data. An instance is built either from explicit
 * values or from an SDGField, which is walked up to its table and project. Only the SDGField route
 * sets ProjectOptions and SdgField.
 */
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    public class GeneratorParameters
    {
        /// <summary>
        /// Built this way, ProjectOptions and SdgField stay null.
        /// </summary>
        public GeneratorParameters(Database database, Table table, IField field, bool primaryKey, bool foreignKey, bool unique)
        {
            Database = database;
            Table = table;
            Field = field;
            PrimaryKey = primaryKey;
            ForeignKey = foreignKey;
            Unique = unique;
        }

        public GeneratorParameters(SDGField sdgField)
        {
            SdgField = sdgField;
            ProjectOptions = sdgField.SDGTable.SDGProject.ProjectOptions;
            Field = sdgField.Field;
            var sdgTable = sdgField.SDGTable;
            Table = sdgTable.Table;
            Database = sdgTable.SDGProject.Database;
            PrimaryKey = sdgField.PrimaryKey;
            ForeignKey = sdgField.ForeignKey;
            Unique = sdgField.Unique;
        }

        public ProjectOptions ProjectOptions { get; }

        public IField Field { get; }
        public Table Table { get; }
        public Database Database { get; }

        public bool PrimaryKey { get; }
        public bool ForeignKey { get; }
        public bool Unique { get; }

        public SDGField SdgField { get; }

        public bool IsUnicodeField()
        {
            // Only NChar, NVarChar and NText count as Unicode, judged on the base SQL type rather
            // than the declared type name.
            var type = GetSqlType();
            switch (type)
            {
                case SqlType.NChar:
                case SqlType.NVarChar:
                case SqlType.NText:
                    return true;
            }
            return false;
        }

        public bool IsStringField()
        {
            SqlType type = GetSqlType();
            return type == SqlType.Char
                   || type == SqlType.NChar
                   || type == SqlType.VarChar
                   || type == SqlType.NVarChar
                   || type == SqlType.Text
                   || type == SqlType.NText;
        }

        public int FieldSize()
        {
            // A negative defined size becomes int.MaxValue, so callers always get a non-negative
            // bound: -1 yields 2147483647, while 50 stays 50.
            int size = Field.DefinedSize;
            return size < 0 ? int.MaxValue : size;
        }

        public bool IsCaseSensitive()
        {
            // Precedence is field collation, then database collation, then the database's
            // CaseSensitive flag. A collation is case-insensitive only if it contains "_CI_", so
            // "Latin1_General_CI_AS" gives false and "Latin1_General_CS_AS" gives true.
            if (Field.Collation == null)
            {
                if (Database.Collation == null)
                    return Database.CaseSensitive;

                return !Database.Collation.Contains("_CI_");
            }

            return !Field.Collation.Contains("_CI_");
        }

        public SqlType GetSqlType()
        {
            return FieldUtils.GetBaseSqlType(Field);
        }

        public string GetTypeName()
        {
            return Field.TypeName;
        }
    }
}
