namespace App.Connections
{
	/// <summary>
	/// Thrown when Connect is called while another connect is still running.
	/// </summary>
	internal class ConcurrentConnectException : NodeException
	{
		public ConcurrentConnectException(string message)
			: base(message)
		{
		}
	}
}
