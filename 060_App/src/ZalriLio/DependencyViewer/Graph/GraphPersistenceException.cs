using System;
using System.Security;
using System.Runtime.Serialization;

namespace ZalriLio.DependencyViewer.Graph
{
	/// <summary>
	/// The exception that is thrown if any part of a <see cref="Graph"/> cannot be saved or loaded successfully (for example,
	/// if the format is corrupted). 
	/// </summary>
	[Serializable]
	public class GraphPersistenceException : GraphException
	{
		#region Constructors

		/// <summary>
		/// Internal, so only this assembly can throw it.
		/// </summary>
		internal GraphPersistenceException(
		)
		{
		}

		internal GraphPersistenceException(
			string message
			)
			: base(message)
		{
		}

		internal GraphPersistenceException(
			string message,
			Exception innerException
			)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Lets the serialization runtime rebuild this exception, for example across AppDomains;
		/// without it deserialization fails.
		/// </summary>
		protected GraphPersistenceException(
			SerializationInfo info,
			StreamingContext context
			)
			: base(info, context)
		{
		}
		#endregion
	}

}
