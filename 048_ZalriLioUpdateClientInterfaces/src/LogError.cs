/*
 * Delegate shape for error logging, which DefaultUpdateLogger calls with a message and an
 * exception.
 */
using System;

namespace ZalriLio.Update.Client.Interfaces
{
	public delegate void LogError(string message, Exception exception);
}
