/*
 * Queries a server for the updates matching a serial number, with a flag marking automatic checks.
 */
using System.Collections.Generic;

namespace ZalriLio.Update.Client.Interfaces.UpdateServer
{
	public interface IUpdateServer
	{
		IEnumerable<IUpdate> CheckForUpdates(string serialNumber, bool automatic);
	}
}
