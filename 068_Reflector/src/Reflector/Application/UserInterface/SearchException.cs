/*
 * Exception type with no members of its own. Each constructor forwards to Exception, and the
 * protected one restores state during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Reflector.Application.UserInterface {
  [Serializable]
  class SearchException : Exception, ISerializable {
    public SearchException() {
    }

    public SearchException(string message)
      : base(message) {
    }

    public SearchException(string message, Exception innerException)
      : base(message, innerException) {
    }

    protected SearchException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
    }
  }
}
