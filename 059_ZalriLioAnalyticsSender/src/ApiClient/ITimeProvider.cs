/*
 * Supplies the current UTC time that EnvelopeGenerator stamps on events.
 */
using System;

namespace ZalriLio.Analytics.Sender.ApiClient
{
	public interface ITimeProvider
	{
		DateTime UtcNow();
	}
}
