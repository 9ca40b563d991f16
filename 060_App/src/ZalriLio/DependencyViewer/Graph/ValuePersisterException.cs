/*
 * Exception type derived from GraphPersistenceException; each constructor passes its arguments
 * unchanged to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriLio.DependencyViewer.Graph
{
	[Serializable]
	public class ValuePersisterException : GraphPersistenceException, ISerializable
	{
		public ValuePersisterException()
		{
		}

		public ValuePersisterException(string message) : base(message)
		{
		}

		public ValuePersisterException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Deserialization constructor, which binary serialization calls for a [Serializable]
		/// exception; it hands info and context to the base.
		/// </summary>
		protected ValuePersisterException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
