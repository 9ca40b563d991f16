/*
 * Yields identity values that continue a table's existing identity sequence. On the first MoveNext
 * it asks the server for the next value and the increment. It then counts upward by that increment
 * until the value passes the largest number the column's SQL type can hold. The query form depends
 * on the server's major version, and both forms fall back to the identity seed when no value has
 * been issued.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    class IdentityGenerator : IGenerator
    {
        // pre 2005 style
        private const string c_SQL2000 = @"IF(EXISTS(SELECT TOP 1 1 FROM {0}))
BEGIN
	SELECT IDENT_CURRENT(@tableName) + IDENT_INCR(@tableName), IDENT_INCR(@tableName)
END
ELSE
BEGIN
	SELECT IDENT_SEED(@tableName), IDENT_INCR(@tableName)
END";

        // 2005 style
        private const string c_SQL20052008 = @"SELECT 
(CASE WHEN [last_value] IS NULL THEN IDENT_SEED(@tableName) ELSE CAST([last_value] AS numeric(38,0)) + CAST([increment_value] AS numeric(38,0)) END),
IDENT_INCR(@tableName)
FROM sys.identity_columns
WHERE [object_id] = OBJECT_ID(@tableName)";
        #region Private variables

        private readonly SDGField m_SDGField;
        private readonly SDGTable m_SDGTable;

        #endregion

        #region Constructors

        public IdentityGenerator(SDGTable sdgTable, SDGField sdgField)
        {
            m_SDGTable = sdgTable;
            m_SDGField = sdgField;
        }

        #endregion

        #region IGenerator Members
        public IEnumerator GetEnumerator(GenerationSession session)
        {
            // Major version 9 and above reads sys.identity_columns; older servers use
            // IDENT_CURRENT. Only the older query has a {0} placeholder, and the format fills it
            // with the table name for the row-existence check.
            String commandText = (int)m_SDGTable.SDGProject.Database.MajorVersion >= 9 ? c_SQL20052008 : c_SQL2000;

            decimal identCurrent;
            decimal identIncriment;

            // As an iterator body this runs lazily, so the connection opens and the query executes
            // on the first MoveNext, not when GetEnumerator returns.
            using (SqlConnection connection = new SqlConnection(session.ConnectionProperties.ToString()))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand(String.Format(commandText, m_SDGTable.FullyQualifiedName), connection))
                {
                    command.Parameters.AddWithValue("@tableName", m_SDGTable.FullyQualifiedName);

                    // Don't timeout
                    command.CommandTimeout = 0;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Without a row there is no start value or increment to count from.
                        if (!reader.Read())
                            throw new InvalidOperationException(string.Format(ExceptionErrorMessages.NeedIDENT_CURRENTAndIDENT_INCR, m_SDGTable.FullyQualifiedName));

                        identCurrent = reader.GetDecimal(0);
                        identIncriment = reader.GetDecimal(1);
                    }
                }
            }
            long maxNumber = Int64.MaxValue;
            try
            {
                //this is just a trick to be able calculate numbers like 10^18 (doubles don't have enough precision)
                switch (m_SDGField.BaseSqlType)
                {
                    case SqlType.Numeric:
                    case SqlType.Decimal:
                        // Precision 5 gives 10^5 - 1 = 99999, the largest five-digit value; types
                        // with no case here keep Int64.MaxValue.
                        maxNumber = (long)Math.Round(Math.Pow(10, m_SDGField.Precision)) - 1;
                        break;
                    case SqlType.BigInt:
                        maxNumber = Int64.MaxValue;
                        break;
                    case SqlType.Int:
                        maxNumber = Int32.MaxValue;
                        break;
                    case SqlType.SmallInt:
                        maxNumber = Int16.MaxValue;
                        break;
                    case SqlType.TinyInt:
                        maxNumber = 255;
                        break;
                }
            }
            catch{ maxNumber = Int64.MaxValue; }
            // Values are yielded as decimal: with precision 5, seed 1 and increment 1, the last
            // value yielded is 99999.
            while (identCurrent <= maxNumber)
            {
                yield return identCurrent;
                identCurrent += identIncriment;
            }
        }
        #endregion
    }
}
