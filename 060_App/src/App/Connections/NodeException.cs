using System;

namespace App.Connections
{
	/// <summary>
	/// Base type for errors raised by connectable tree nodes.
	/// </summary>
	internal class NodeException : ApplicationException
	{
		public NodeException(string message)
			: base(message)
		{
		}
	}
}
