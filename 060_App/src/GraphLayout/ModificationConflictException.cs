using System;

namespace GraphLayout
{
	/// <summary>
	/// Thrown by an iterator whose collection was changed other than through the iterator itself.
	/// </summary>
	internal class ModificationConflictException : InvalidOperationException
	{
		public ModificationConflictException() : base("The collection was modified while it was being iterated.")
		{
		}
	}
}
