/*
 * A node in the options tree: a title, a WinForms page, child items, a help ID and a breadcrumb
 * flag, with refresh and restore-defaults operations. It is disposable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ZalriLio.SQLPrompt.CommonUI.Help;

namespace ZalriLio.SQLPrompt.CommonUI.Options {
    public interface IOptionsItem : IDisposable {
        string Title { get; }
        Control Page { get; }
        IList<IOptionsItem> SubItems { get; }
        bool HideBreadcrumb { get; }
        HelpContextId HelpId { get; }
        void RefreshData();
        void RestoreDefaults();
        bool CanRestoreDefaults { get; }
    }
}
