using System;

namespace DependencyTracker.Core
{
	/// <summary>
	/// A project could not be loaded or saved; the cause is the inner exception. Written for this
	/// build from its callers (the projects' Load, Save and LoadFromFile, which wrap any other
	/// failure in it).
	/// </summary>
	[Serializable]
	internal class ProjectException : Exception
	{
		public ProjectException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
