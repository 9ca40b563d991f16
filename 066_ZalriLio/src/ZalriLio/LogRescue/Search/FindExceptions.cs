using System;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Search
{
    /// <summary>
    /// Base Exception to represent a find operation failing
    /// </summary>
    /// <seealso cref="FindException"/>
    public abstract class FindException : Exception
    {
        /// <summary>
        /// Protected internal means only this assembly or a subclass can construct it; since the
        /// class is abstract, callers catch this type to handle any find failure.
        /// </summary>
        protected internal FindException() : base() { }

        protected internal FindException(string message) : base(message) { }

        protected internal FindException(string message, Exception cause) : base(message, cause) { }
    }

    /// <summary>
    /// Exception that results when a find operation produces too many results
    /// </summary>
    /// <seealso cref="FindException"/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TooManyResultsException : FindException
    {
        /// <summary>
        /// Internal constructors mean only this assembly can raise this; outside code can catch it
        /// but not create it.
        /// </summary>
        internal TooManyResultsException() : base() { }

        internal TooManyResultsException(string message) : base(message) { }

        internal TooManyResultsException(string message, Exception cause) : base(message, cause) { }
    }

    /// <summary>
    /// Exception that results when small memory conditions are detected
    /// </summary>
    /// <seealso cref="FindException"/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LowMemoryException : FindException
    {
        /// <summary>
        /// Internal, so only this assembly raises it; outside code can only catch it.
        /// </summary>
        internal LowMemoryException() : base() { }

        internal LowMemoryException(string message) : base(message) { }

        internal LowMemoryException(string message, Exception cause) : base(message, cause) { }

    }
}
