/*
 * Logging contract for the update client, taking plain messages and error messages paired with an
 * exception.
 */
using System;

namespace ZalriLio.Update.Client.Interfaces
{
	public interface IUpdateLogger
	{
		void LogInfo(string message);
		void LogError(string message, Exception exception);
	}
}
