/*
 * Represents Python expression failures as an engine generation exception: constructors forward an
 * error flag and message to the base, while the line number and Python message are assigned
 * afterwards as properties.
 */
using System;
using System.Runtime.Serialization;
using ZalriLio.SQLDataGenerator.Engine.Exceptions;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    [Serializable]
    public class PythonException : SDGGenerationException
    {
        public int LineNumber { get; set; }
        public string PythonMessage { get; set; }

        public PythonException() { }

        public PythonException(bool isError, string message)
            : base(isError, message)
        {
        }

        public PythonException(bool isError, string message, System.Exception inner)
            : base(isError, message, inner)
        {
        }

        /// <summary>
        /// Takes the given exception's message and its inner exception, so the given exception
        /// itself is not kept as the inner one.
        /// </summary>
        public PythonException(bool isError, System.Exception exception)
            : base(isError, exception.Message, exception.InnerException)
        {
        }

        protected PythonException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
    }
}
