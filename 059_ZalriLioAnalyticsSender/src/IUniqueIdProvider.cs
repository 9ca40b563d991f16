/*
 * Supplies the per-event id that EnvelopeGenerator places in each envelope.
 */
namespace ZalriLio.Analytics.Sender
{
	public interface IUniqueIdProvider
	{
		string GetUniqueId();
	}
}
