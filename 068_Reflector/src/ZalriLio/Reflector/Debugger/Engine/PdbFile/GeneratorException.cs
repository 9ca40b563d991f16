/*
 * Exception type with internal constructors, plus the protected serialization constructor used
 * when an instance is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.Reflector.Debugger.Engine.PdbFile
{
	[Serializable]
	public class GeneratorException : Exception, ISerializable
	{
		internal GeneratorException()
		{
		}

		internal GeneratorException(string message, Exception inner) : base(message, inner)
		{
		}

		protected internal GeneratorException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
