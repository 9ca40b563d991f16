/*
 * Read-only description of one update: application, update and channel names, summary, details and
 * download links, size, version, identifier, support flag and installer path; updates can be
 * compared with one another.
 */
using System;

namespace ZalriLio.Update.Client.Interfaces
{
	using Version = System.Version;

	public interface IUpdate : IComparable<IUpdate>
	{
		string ApplicationName { get; }
		string UpdateName { get; }
		string ChannelName { get; }
		string Summary { get; }
		Uri DetailsUrl { get; }
		Uri DownloadUrl { get; }
		long Size { get; }
		Version Version { get; }
		long UpdateId { get; }
		bool SupportContract { get; }
		string InstallerPath { get; }
	}
}
