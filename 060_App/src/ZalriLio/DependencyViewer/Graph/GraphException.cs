/*
 * Abstract serializable base for graph errors; its internal constructors let only types in this
 * assembly derive from it.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.DependencyViewer.Graph {

    [Serializable]
    abstract public class GraphException : Exception
    {
        internal GraphException() {}

        internal GraphException(string message) : base(message) { }

        internal GraphException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Rebuilds the exception from serialized data.
        /// </summary>
        internal GraphException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

}
