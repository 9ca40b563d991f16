/*
 * Defines the exception that MutexManager.CreateOrOpenMutex throws when ten attempts to open or
 * create a named mutex all fail; each constructor only passes its arguments to the base exception.
 */
using System;
using System.Runtime.Serialization;
using ZalriLio.Profiler.BaseExceptions;


namespace ZalriLio.Profiler.Util
{
    /// <summary>
    /// An exception that represent errors interacting with the <see cref="MutexManager"/>
    /// </summary>
    [Serializable]
    public class MutexManagerException : PerformanceProfilerException, ISerializable
    {
        internal MutexManagerException()
            : base()
        {

        }

        internal MutexManagerException(String message)
            : base(message)
        {

        }

        internal MutexManagerException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which the Serializable attribute requires.
        /// </summary>
        internal MutexManagerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
