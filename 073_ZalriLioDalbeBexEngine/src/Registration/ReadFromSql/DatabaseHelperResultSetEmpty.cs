/*
 * Represents a result set with no rows and no columns. Read and NextResult always return false,
 * FieldCount is 0, and value getters return null, SqlDecimal.Null or 0. The private constructor
 * leaves NewInstance as the only way to obtain one, and Close does nothing.
 */
using System.Data.SqlTypes;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    internal class DatabaseHelperResultSetEmpty : DatabaseHelperResultSet
    {
        private DatabaseHelperResultSetEmpty()
        {
        }

        public override bool Read()
        {
            return false;
        }

        public override string Description
        {
            get
            {
                return "empty result set";
            }
        }

        public override int FieldCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns an empty string for any index, with no range check.
        /// </summary>
        public override string GetFieldName(int i)
        {
            return "";
        }

        public override object GetValue(string name)
        {
            return null;
        }

        public override object GetValue(int i)
        {
            return null;
        }

        public override SqlDecimal GetSqlDecimal(int i)
        {
            return SqlDecimal.Null;
        }

        /// <summary>
        /// Reports zero bytes read and never writes to the buffer.
        /// </summary>
        public override long GetBytes(int i, long dataIndex, byte[] buffer, int bufferIndex, int length)
        {
            return 0;
        }

        public override void Close()
        {
        }

        public override bool HasColumn(string name)
        {
            return false;
        }

        /// <summary>
        /// Returns 0 for any name even though no column exists; HasColumn returning false lets
        /// callers detect this first.
        /// </summary>
        public override int GetOrdinal(string name)
        {
            return 0;
        }

        public override bool NextResult()
        {
            return false;
        }

        internal static DatabaseHelperResultSet NewInstance()
        {
            return new DatabaseHelperResultSetEmpty();
        }
    }
}
