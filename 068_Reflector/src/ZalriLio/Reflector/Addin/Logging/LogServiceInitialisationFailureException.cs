/*
 * Serializable exception whose deserialization constructor lets the message and inner exception
 * survive serialization. Every constructor is internal, so only this assembly can create it.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.Reflector.Addin.Logging
{
	[Serializable]
	class LogServiceInitialisationFailureException : Exception
	{
		internal LogServiceInitialisationFailureException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		internal LogServiceInitialisationFailureException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		internal LogServiceInitialisationFailureException()
		{
		}
	}
}
