using System;
using System.Runtime.Serialization;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// This class provides access to all custom exceptions thrown by a comparison session or any other API use for SQL Data Compare
    /// </summary>
 [Serializable]
public class ComparisonSessionException : SqlDataCompareException
{
 public ComparisonSessionException()
        {
        }
 	    
 public ComparisonSessionException(string message)
            : base(message)
        {
        }
 	    
 public ComparisonSessionException(string message, Exception cause)
            : base(message, cause)
        {
        }
 	    
 protected ComparisonSessionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
 	}

/// <summary>
/// This class provides access to all Sql exceptions thrown when connecting to an error database
/// </summary>
 [Serializable]
public class ComparisonSessionSQLException : ComparisonSessionException
{
        /// <summary>
        /// Stays at the default value when the parameterless, serialization or message-only
        /// constructors are used.
        /// </summary>
        private readonly ReaderType m_Rt;
        /// <summary>
        /// False unless the constructor taking a data source flag is used, so a false value does
        /// not prove the second data source failed.
        /// </summary>
        private readonly bool m_DataSource1;

        public ComparisonSessionSQLException()
        {
        }

        public ComparisonSessionSQLException(string message)
            : base(message)
        {
            // Marks that the failing reader is not known when only a message is given.
            this.m_Rt = ReaderType.Unknown;
        }

        /// <summary>
        /// Use this when the failing data source and reader are known, so callers can tell which
        /// side of the comparison broke.
        /// </summary>
        public ComparisonSessionSQLException(bool dataSource1, ReaderType rt, string message, Exception cause)
            : base(message, cause)
        {
            this.m_DataSource1 = dataSource1;
            this.m_Rt = rt;
        }

        /// <summary>
        /// Only the base exception state is restored here; the reader type and data source flag go
        /// back to their default values after deserialization.
        /// </summary>
        protected ComparisonSessionSQLException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The reader type of the exception
        /// </summary>
        public ReaderType ReaderType
        {
            get { return m_Rt; }
        }
        
    /// <summary>
    /// Tells whether the database on which the exception was thrown is the session's first or second data source
    /// </summary>
        public bool DataSource1
        {
            get { return m_DataSource1; }
        }
    }
    
}
