/*
 * Names two update channels and reads or writes the active one. It does this through the
 * UpdateChannel property of the IUIOptions service, which the service locator resolves afresh on
 * each call.
 */
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Updates
{
    internal static class Channels
    {
        public const string Default = "Default";
        public const string FrequentUpdates = "Frequent Updates";

        /// <summary>
        /// The stored string is returned as it is, and nothing checks it against the two constants.
        /// </summary>
        public static string GetChannelDisplayName()
        {
            return NinjectExtensions.ServiceLocator.Get<IUIOptions>().UpdateChannel;
        }

        public static void SetActiveChannel(string channelName)
        {
            NinjectExtensions.ServiceLocator.Get<IUIOptions>().UpdateChannel = channelName;
        }
    }
}
