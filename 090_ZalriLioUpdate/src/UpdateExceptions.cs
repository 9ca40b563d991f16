using System;

namespace ZalriLio.Update
{
	/// <summary>
	/// The update server did not accept the client's handshake.
	/// </summary>
	public class FailedHandshakeException : Exception
	{
	}

	/// <summary>
	/// The update client's library is not installed on this machine.
	/// </summary>
	public class NoLocalUpdateDLLException : Exception
	{
	}
}
