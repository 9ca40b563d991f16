/*
 * Settings for update checks, extending IChannelSetting, plus a DateTime stored per product name
 * and version through a matching get and set pair.
 */
using System;
using ZalriLio.Update.Client.Interfaces;

namespace ZalriLio.Update.Client.UpdateServer
{
    using Version = System.Version;

    internal interface IUpdateSettings : IChannelSetting
    {
        bool TestMode { get; }
        bool Download { get; }
        bool AutoDownload { get; }
        string MachineId { get; }
        string UserId { get; }
        string UpdateUrl { get; }
        DateTime GetUpdateVisibility(string productName, Version version);
        void SetUpdateVisibility(string productName, Version version, DateTime nextVisible);
    }
}
