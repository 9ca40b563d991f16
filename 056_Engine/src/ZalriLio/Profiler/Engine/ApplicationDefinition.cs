using System;
using System.Runtime.Serialization;

namespace ZalriLio.Profiler.Engine
{
	/// <summary>
	/// Base of the definitions of what a project profiles (desktop, web, COM+ or service
	/// application); the project file stores the concrete definition through its own
	/// ISerializable members.
	/// </summary>
	[Serializable]
	public abstract class ApplicationDefinition
	{
		protected ApplicationDefinition()
		{
		}

		protected ApplicationDefinition(SerializationInfo info, StreamingContext context)
		{
		}

		public abstract AppType Type
		{
			get;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}
	}
}
