using System;

namespace App.Connections
{
	/// <summary>
	/// Thrown when a server's major version is below the supported minimum.
	/// </summary>
	internal class UnsupportedVersionException : ApplicationException
	{
		public UnsupportedVersionException(string message)
			: base(message)
		{
		}
	}
}
