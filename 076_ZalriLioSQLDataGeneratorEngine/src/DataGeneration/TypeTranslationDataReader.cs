using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using Microsoft.SqlServer.Server;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    /// <summary>
    /// Hands the generated rows to the bulk copy in types it takes: a null of any kind becomes
    /// DBNull, a System.Data.SqlTypes value its plain .NET value (SqlChars as a string), and a CLR
    /// user-defined type value (loaded from the database's own assemblies, so not the type the
    /// client knows) its serialized bytes. The reader it wraps stays its owner's to dispose.
    /// </summary>
    internal class TypeTranslationDataReader : DataReaderBase
    {
        private const int UserDefinedSqlType = -2;
        private readonly IDataReader m_DataReader;
        private readonly SDGTable m_SDGTable;

        public TypeTranslationDataReader(IDataReader dataReader, SDGTable sdgTable, SqlConnection connection)
        {
            m_DataReader = dataReader;
            m_SDGTable = sdgTable;
        }

        public override int FieldCount => m_DataReader.FieldCount;

        public override bool Read()
        {
            return m_DataReader.Read();
        }

        public override string GetName(int i)
        {
            return m_DataReader.GetName(i);
        }

        public override object GetValue(int i)
        {
            var value = m_DataReader.GetValue(i);
            if (value == null || (value is INullable && ((INullable)value).IsNull))
                return DBNull.Value;
            if ((int)m_SDGTable.SDGFields[i].BaseSqlType == UserDefinedSqlType && value is IBinarySerialize)
            {
                using (var stream = new MemoryStream())
                {
                    using (var writer = new BinaryWriter(stream))
                        ((IBinarySerialize)value).Write(writer);
                    return stream.ToArray();
                }
            }
            if (value is SqlChars)
                return new string(((SqlChars)value).Value);
            if (value is INullable && value.GetType().Namespace == typeof(INullable).Namespace)
                return value.GetType().GetProperty("Value").GetValue(value, null);
            return value;
        }
    }
}
