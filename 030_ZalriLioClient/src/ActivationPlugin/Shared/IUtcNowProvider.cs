/*
 * Supplies the current UTC time as a property behind an interface.
 */
using System;

namespace ZalriLio.Client.ActivationPlugin.Shared
{
	public interface IUtcNowProvider
	{
		DateTime UtcNow { get; }
	}
}
