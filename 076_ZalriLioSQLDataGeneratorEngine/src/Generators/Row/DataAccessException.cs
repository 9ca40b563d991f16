using System;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Row
{
    /// <summary>
    /// Raised when the value of a field cannot be accessed.
    /// </summary>
    [Serializable]
    public class DataAccessException : GenerationException
    {
        public DataAccessException(string message, string field)
            : base(message)
        {
            FieldName = field;
        }

        /// <summary>
        /// The message includes the inner exception's message, so innerException must not be null.
        /// </summary>
        public DataAccessException(string field, Exception innerException)
            : base(string.Format("Cannot evaluate field {0}: {1}", field, innerException.Message), innerException)
        {
            FieldName = field;
        }

        /// <summary>
        /// The field that could not be evaluated, as given by the thrower.
        /// </summary>
        public string FieldName { get; }
    }

    /// <summary>
    /// Exception that happens when the row generation running out of input rows
    /// </summary>
    [Serializable]
    public class DataExhaustedException : DataAccessException
    {
        /// <summary>
        /// Only engine code can raise this; callers can catch it separately from other access
        /// failures.
        /// </summary>
        internal DataExhaustedException(string field) : base("Data exhausted for field " + field, field)
        {
        }
    }
}
