using System;
using log4net;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SQLPrompt.CommonUI.CheckForUpdates.Models;
using ZalriLio.SQLPrompt.CommonUI.TaskExecuter;
using ZalriLio.Update.Client;
using ZalriLio.Update.Client.Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.CheckForUpdates
{
    /// <summary>
    /// Checks for a newer version of the add-in through the update client (its server address is
    /// the update client's own setting) and hands the facade to the update pop-up.
    /// </summary>
    public sealed class VersionChecker
    {
        private static readonly ILog s_Logger = LogService.GetLogger(typeof(VersionChecker));

        private readonly Func<IUpdaterPositioner> _getUpdaterPositioner;
        private readonly Lazy<UpdateFacade> _updateFacade;

        public VersionChecker(Func<IUpdaterPositioner> getUpdaterPositioner)
        {
            _getUpdaterPositioner = getUpdaterPositioner;
            _updateFacade = new Lazy<UpdateFacade>(() => new UpdateFacade(ProductInfo.ProductName, ProductInfo.ProductVersion,
                new DefaultUpdateLogger(message => s_Logger.Info(message), (message, exception) => s_Logger.Error(message, exception))));
        }

        /// <summary>
        /// Nothing in the add-in turns the check off, so the menu command is always enabled.
        /// </summary>
        public static bool CheckForUpdatesAllowed()
        {
            return true;
        }

        /// <summary>
        /// Starts the check (the facade reports its progress and result through its state) and
        /// shows the pop-up over it at once.
        /// </summary>
        public void CheckForUpdatesByUser()
        {
            var updateFacade = _updateFacade.Value;
            updateFacade.CheckForUpdates(null, false);
            _getUpdaterPositioner().ShowCheckForUpdatePopup(updateFacade, new UpdateInfo(true));
        }
    }
}
