using System;
using System.Runtime.Serialization;

namespace ZalriLio.DependencyViewer.Engine
{
	/// <summary>
	/// Indicates that resolving dependencies failed for every updated database. Written for this
	/// build from its one caller (DependencyViewerEngine's update), after ObjectLoadException.
	/// </summary>
	[Serializable]
	public class ResolutionException : DependencyLoadException, ISerializable
	{
		internal ResolutionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		internal ResolutionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
