using System;
using System.Collections;
using System.Data.SqlTypes;
using log4net;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Generators.Number.Distribution;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    /// <summary>
    /// The object handed to the script that gives it access to row values, the connection string,
    /// logging and seeded random distributions.
    /// </summary>
    public class PythonGeneratorSession
    {
        private static readonly ILog s_Log = LogManager.GetLogger("PythonGeneratorSession");
        private readonly bool m_IsUnique;
        private readonly GenerationSession m_Session;
        private IEnumerator m_DoubleGenerator;

        public PythonGeneratorSession(GenerationSession session, bool isUnique, int seed)
        {
            m_Session = session;
            m_IsUnique = isUnique;
            Seed = seed;
        }

        public string ConnectionString
        {
            get { return m_Session.ConnectionProperties?.ConnectionString; }
        }

        public int Seed { get; }

        /// <summary>
        /// Gets the value of the field of the current row for the column the generator is being run for.
        /// </summary>
        /// <param name="i">The index of the column to return the value for</param>
        /// <param name="unPackObject">Whether we should transform the SQL object into something more python friendly (e.g. int vs SqlInt)</param>
        /// <returns></returns>
        public object Field(int i, bool unPackObject = true)
        {
            // OutputRow holds the values generated so far for the current row.
            var result = m_Session.OutputRow[i];
            if (unPackObject)
                result = GetRawValue(result);
            return result;
        }

        /// <summary>
        /// Gets the value of the field of the current input row, identified by index.
        /// </summary>
        /// <param name="i">The index of the input column to return the value for</param>
        /// <param name="unPackObject">Whether we should transform the SQL object into something more python friendly (e.g. int vs SqlInt)</param>
        /// <returns></returns>
        public object InputField(int i, bool unPackObject)
        {
            // With no input row, this returns null instead of throwing.
            object result = m_Session.InputRow?[i];
            if (unPackObject)
                result = GetRawValue(result);
            return result;
        }

        /// <summary>
        /// Gets the value of the field of the current input row, identified by name.
        /// </summary>
        /// <param name="name">The name of the input column to return the value for</param>
        /// <param name="unPackObject">Whether we should transform the SQL object into something more python friendly (e.g. int vs SqlInt)</param>
        /// <returns></returns>
        public object InputField(string name, bool unPackObject)
        {
            object result = m_Session.InputRow?[name];
            if (unPackObject)
                result = GetRawValue(result);
            return result;
        }

        /// <summary>
        /// Gets the value of the field of the current row for the column with the given name.
        /// </summary>
        /// <param name="name">The column name of the field to return the value for</param>
        /// <param name="unPackObject">Whether we should transform the SQL object into something more python friendly (e.g. int vs SqlInt)</param>
        /// <returns></returns>
        public object Field(string name, bool unPackObject)
        {
            var result = m_Session.OutputRow[name];
            if (unPackObject)
                result = GetRawValue(result);
            return result;
        }

        public void Log(string format, params object[] args)
        {
            s_Log.Info(string.Format(format, args));
        }

        public void Log(Exception ex, string format, params object[] args)
        {
            s_Log.Info(string.Format(format, args), ex);
        }

        /// <summary>
        /// Each setup call replaces the previous distribution, so only the most recent one feeds
        /// GetNextRandomNumber.
        /// </summary>
        public void SetupUniformGenerator(bool unique, int seed, double lower, double upper)
        {
            // The split count handed to UniformEnumerator is 2^23 (8,388,608).
            const int c_OptimalSplit = (int) 8388608.0;
            m_DoubleGenerator = new UniformEnumerator(unique, lower, upper, seed, c_OptimalSplit).GetEnumerator();
        }

        /// <summary>
        /// These overloads take uniqueness and seed from the session, so the script's numbers
        /// follow the generator's settings.
        /// </summary>
        public void SetupUniformGenerator(double lower, double upper)
        {
            SetupUniformGenerator(m_IsUnique, Seed, lower, upper);
        }

        public void SetupNormalGenerator(bool unique, int seed, double lower, double upper, double average,
            double deviation)
        {
            m_DoubleGenerator = new NormalEnumerator(unique, lower, upper, average, deviation, seed).GetEnumerator();
        }

        public void SetupNormalGenerator(double lower, double upper, double average, double deviation)
        {
            SetupNormalGenerator(m_IsUnique, Seed, lower, upper, average, deviation);
        }

        public void SetupExponentialEnumerator(bool unique, int seed, double lower, double upper, double average)
        {
            var exponentialEnumerator = new ExponentialEnumerator(unique, lower, upper, average, seed);
            m_DoubleGenerator = exponentialEnumerator.GetEnumerator();
        }

        public void SetupExponentialEnumerator(double lower, double upper, double average)
        {
            SetupExponentialEnumerator(m_IsUnique, Seed, lower, upper, average);
        }

        /// <summary>
        /// Returns 0 until a distribution has been set up. The return value of MoveNext is ignored,
        /// so the enumerators are expected to be unbounded.
        /// </summary>
        public double GetNextRandomNumber()
        {
            if (m_DoubleGenerator != null)
            {
                m_DoubleGenerator.MoveNext();
                return (double) m_DoubleGenerator.Current;
            }
            return 0;
        }

        /// <summary>
        /// Turns SqlTypes values into plain CLR values so the script sees ordinary numbers, strings
        /// and so on. Any SQL null and DBNull become null (None in Python), and unrecognized types
        /// pass through unchanged.
        /// </summary>
        private static object GetRawValue(object item)
        {
            // The INullable check comes first because reading Value on a null SqlType throws.
            if (item == null || item is INullable && ((INullable) item).IsNull)
                return null;
            if (item is DBNull)
                return null;
            if (item is SqlBoolean)
                return ((SqlBoolean) item).Value;
            if (item is SqlByte)
                return ((SqlByte) item).Value;
            if (item is SqlBytes)
                return ((SqlBytes) item).Value;
            if (item is SqlChars)
                return ((SqlChars) item).Value;
            if (item is SqlDateTime)
                return ((SqlDateTime) item).Value;
            if (item is SqlDecimal)
                return ((SqlDecimal) item).Value;
            if (item is SqlDouble)
                return ((SqlDouble) item).Value;
            if (item is SqlFileStream)
                return (SqlFileStream) item;
            if (item is SqlGuid)
                return ((SqlGuid) item).Value;
            if (item is SqlInt16)
                return ((SqlInt16) item).Value;
            if (item is SqlInt32)
                return ((SqlInt32) item).Value;
            if (item is SqlInt64)
                return ((SqlInt64) item).Value;
            if (item is SqlMoney)
                return ((SqlMoney) item).Value;
            if (item is SqlSingle)
                return ((SqlSingle) item).Value;
            if (item is SqlString)
                return ((SqlString) item).Value;
            if (item is SqlXml)
                return ((SqlXml) item).Value;
            return item;
        }
    }
}
