/*
 * Holds one update record with every value set once through a constructor. The second constructor
 * copies another IUpdate and adds a local installer path, so a record returned by the server can
 * be rebuilt once its installer has been downloaded. CompareTo orders records by application name,
 * ignoring case, and within one application from newest to oldest version.
 */
using System;
using ZalriLio.Update.Client.Interfaces;

// ReSharper disable once CheckNamespace
namespace ZalriLio.Update.Client
{
    using Version = System.Version;

    sealed class Update : IUpdate, IComparable<IUpdate>
    {
        public Update(string applicationName, string updateName, Version version, Uri detailsUrl, Uri downloadUrl, long size, string summary,
            string channelName, long updateId, bool supportContract)
        {
            ApplicationName = applicationName;
            UpdateName = updateName;
            Version = version;
            DetailsUrl = detailsUrl;
            DownloadUrl = downloadUrl;
            Size = size;
            Summary = summary;
            ChannelName = channelName;
            UpdateId = updateId;
            SupportContract = supportContract;
        }

        /// <summary>
        /// Copies every value of the given update; InstallerPath is the only value this constructor
        /// adds, and it stays null when the first constructor is used.
        /// </summary>
        public Update(IUpdate update, string installerPath) : this(update.ApplicationName, update.UpdateName, update.Version, update.DetailsUrl, update.DownloadUrl, update.Size, update.Summary, update.ChannelName, update.UpdateId, update.SupportContract)
        {
            InstallerPath = installerPath;
        }

        /// <summary>
        /// Within one application newer versions sort first: with this at 1.5 and other at 2.0,
        /// 2.0.CompareTo(1.5) is positive, so this record sorts after the 2.0 one. Names use
        /// OrdinalIgnoreCase, so "App" and "app" count as one application.
        /// </summary>
        public int CompareTo(IUpdate other)
        {
            var applicationCompare = string.Compare(ApplicationName, other.ApplicationName, StringComparison.OrdinalIgnoreCase);
            if (applicationCompare == 0)
                return other.Version.CompareTo(Version);
            return applicationCompare;
        }

        #region IUpdate Members

        public string ApplicationName { get; }

        public string UpdateName { get; }
        public string ChannelName { get; }

        public string Summary { get; }

        public Uri DetailsUrl { get; }

        public Uri DownloadUrl { get; }

        public long Size { get; }

        public Version Version { get; }

        public long UpdateId { get; }

        public bool SupportContract { get; }

        public string InstallerPath { get; }

        public override string ToString()
        {
            return $"{ApplicationName} - {Summary} - Version:{Version} Support:{SupportContract} Channel:{ChannelName}";
        }

        #endregion
    }
}
