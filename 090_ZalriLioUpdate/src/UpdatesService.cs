using System;
using System.Collections.Generic;
using System.Diagnostics;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Client.Registry;
using ZalriLio.Update.Client.UpdateServer;

namespace ZalriLio.Update
{
	/// <summary>
	/// The update check behind UpdateClient: asks the update server through the client's
	/// UpdateServer and turns its answer into ApplicationUpdates.
	/// </summary>
	internal class UpdatesService
	{
		internal List<ApplicationUpdate> CheckForUpdate(UpdateCheckRequest request)
		{
			IUpdateLogger logger = new DefaultUpdateLogger(message => Trace.WriteLine(message), (message, e) => Trace.WriteLine(message + ": " + e));
			Version v = request.CurrentVersion;
			UpdateServer server = new UpdateServer(request.InternalName, new System.Version(v.Major, v.Minor, v.Build, v.Revision),
				new RegistryUpdateSettings(new ZalriLioRegistryProvider(), logger), logger);

			List<ApplicationUpdate> updates = new List<ApplicationUpdate>();
			foreach (IUpdate update in server.CheckForUpdates(request.LicenseKey, request.StartupCheck))
			{
				System.Version version = update.Version;
				updates.Add(new ApplicationUpdate
				{
					ApplicationName = update.ApplicationName,
					UpdateName = update.UpdateName,
					Version = new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0)),
					DetailsUrl = update.DetailsUrl == null ? string.Empty : update.DetailsUrl.AbsoluteUri,
					DownloadUrl = update.DownloadUrl == null ? string.Empty : update.DownloadUrl.AbsoluteUri,
					Size = update.Size,
					Description = update.Summary,
					UpdateID = (int)update.UpdateId,
					OriginalRequest = request
				});
			}
			return updates;
		}
	}
}
