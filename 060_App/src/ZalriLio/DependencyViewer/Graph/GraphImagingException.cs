/*
 * Concrete serializable graph exception; code outside this assembly can catch it but not construct
 * it directly.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.DependencyViewer.Graph
{
    [Serializable]
    public class GraphImagingException : GraphException
    {
        internal GraphImagingException() { }

        internal GraphImagingException(string message) : base(message) { }

        internal GraphImagingException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Protected so derived types can deserialize through it.
        /// </summary>
        protected GraphImagingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
