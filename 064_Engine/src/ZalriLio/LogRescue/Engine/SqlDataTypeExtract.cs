/*
 * Holds one data type description (name, xtype, user type, length, precision and scale) plus a
 * BaseSqlDataTypes classification. All values are fixed at construction except the base type,
 * which BaseType(value) can replace later.
 */
namespace ZalriLio.LogRescue.Engine
{
    // spotted this late in the day
    // this assembly is not the place for this information
    // by rights it should be elsewhere - properly in namespace catalog
    // smothered in other stuff though and too late to do properly.
    public class SqlDataTypeExtract
    {
        /// <summary>
        /// Raw attributes as supplied, read back through the accessor methods below.
        /// </summary>
        string m_name;
        byte m_xtype;
        short m_xuserType;
        short m_length;
        byte m_xprec;
        byte m_xscale;
        SqlDataTypeExtract.BaseSqlDataTypes m_baseSqlType;

        /// <summary>
        /// Each alias below shares the number of its SQL_ counterpart, so BaseSqlDataTypes.Int ==
        /// SQL_INT, and ToString on such a value may yield either name because several names share
        /// one value.
        /// </summary>
        public enum BaseSqlDataTypes
        {
            SQL_BIGINT,
            SQL_BINARY,
            SQL_BIT,
            SQL_CHAR,
            SQL_DATETIME,
            SQL_DECIMAL,
            SQL_FLOAT,
            SQL_IMAGE,
            SQL_INT,
            SQL_MONEY,
            SQL_NCHAR,
            SQL_NTEXT,
            SQL_NUMERIC,
            SQL_NVARCHAR,
            SQL_REAL,
            SQL_SMALLDATETIME,
            SQL_SMALLINT,
            SQL_SMALLMONEY,
            SQL_SQL_VARIANT,
            SQL_SYSNAME,
            SQL_TEXT,
            SQL_TIMESTAMP,
            SQL_TINYINT,
            SQL_UNIQUEIDENTIFIER,
            SQL_VARBINARY,
            SQL_VARCHAR,
            /// <summary>
            /// The row readers return this when no schema or data type helper is available.
            /// </summary>
            SQL_UNKNOWN,
            // The same types under the names the scripting, search and results code use.
            BigInt = SQL_BIGINT,
            Binary = SQL_BINARY,
            Bit = SQL_BIT,
            Char = SQL_CHAR,
            DateTime = SQL_DATETIME,
            Decimal = SQL_DECIMAL,
            Float = SQL_FLOAT,
            Image = SQL_IMAGE,
            Int = SQL_INT,
            Money = SQL_MONEY,
            NChar = SQL_NCHAR,
            NText = SQL_NTEXT,
            Numeric = SQL_NUMERIC,
            NVarChar = SQL_NVARCHAR,
            Real = SQL_REAL,
            SmallDateTime = SQL_SMALLDATETIME,
            SmallInt = SQL_SMALLINT,
            SmallMoney = SQL_SMALLMONEY,
            Variant = SQL_SQL_VARIANT,
            SysName = SQL_SYSNAME,
            Text = SQL_TEXT,
            Timestamp = SQL_TIMESTAMP,
            TinyInt = SQL_TINYINT,
            UniqueIdentifier = SQL_UNIQUEIDENTIFIER,
            VarBinary = SQL_VARBINARY,
            VarChar = SQL_VARCHAR,
            Unknown = SQL_UNKNOWN
        }

        /// <summary>
        /// Stores each argument as given, without validation; the seven arguments map one to one
        /// onto the fields.
        /// </summary>
        internal SqlDataTypeExtract(string name, byte xtype, short xuserType, short length, byte xprec, byte xscale, BaseSqlDataTypes baseSqlType)
        {
            this.m_name = name;
            this.m_xtype = xtype;
            this.m_xuserType = xuserType;
            this.m_length = length;
            this.m_xprec = xprec;
            this.m_xscale = xscale;
            m_baseSqlType = baseSqlType;
        }


        internal string Name()
        {
            return m_name;
        }

        internal byte XType()
        {
            return m_xtype;
        }

        internal short Length()
        {
            return m_length;
        }

        internal byte XScale()
        {
            return m_xscale;
        }

        internal byte XPrec()
        {
            return m_xprec;
        }

        internal short XUserType()
        {
            return m_xuserType;
        }

        internal BaseSqlDataTypes BaseType()
        {
            return m_baseSqlType;
        }

        /// <summary>
        /// The only mutator, letting the base classification change after construction while the
        /// other fields stay fixed.
        /// </summary>
        internal void BaseType(BaseSqlDataTypes value)
        {
            m_baseSqlType = value;
        }
    }
}
