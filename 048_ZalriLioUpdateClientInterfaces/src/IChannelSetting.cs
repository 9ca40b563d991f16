/*
 * Exposes a channel name that can be both read and replaced.
 */
namespace ZalriLio.Update.Client.Interfaces
{
	public interface IChannelSetting
	{
		string ChannelName { get; set; }
	}
}
