/*
 * Exception type that LogService throws, wrapping the original error, when its in-code fallback
 * logging setup fails; the constructors are internal, so only this assembly can create one.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.SqlPrompt.Engine
{
  [Serializable]
  public class LogServiceInitialisationFailureException : CataclysmicException
  {
    internal LogServiceInitialisationFailureException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    internal LogServiceInitialisationFailureException(string message, Exception innerException) : base(message, innerException) { }
    internal LogServiceInitialisationFailureException(string message) : base(message) { }
    internal LogServiceInitialisationFailureException() { }
  }
}
