using System;
using System.Collections.Generic;

namespace ZalriLio.Compare.CommonUI.Interfaces
{
    /// <summary>The product's latest notification, as the main window's banner shows it.</summary>
    public interface IInProductNotificationService
    {
        /// <summary>The notification's message parts: text, and a link or null. Empty when there is none.</summary>
        IList<Tuple<string, string>> GetNotificationObject();

        void DeferNotification();

        void DismissNotification();
    }
}
