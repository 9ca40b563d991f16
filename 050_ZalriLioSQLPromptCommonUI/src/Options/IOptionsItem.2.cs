using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    public interface IOptionsItem : IDisposable
    {
        /// <summary>
        /// The title of the item displayed in the tree.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// The <see cref="Control"/> displayed when the item is selected.
        /// </summary>
        /// <remarks>This has to be of type <see cref="Control"/> and not a more generic type, because otherwise
        /// we can't store the instance in a <see cref="TreeNode"/>'s <see cref="TreeNode.Tag"/> property.</remarks>
        Control Page { get; }

        /// <summary>
        /// A list of <see cref="IOptionsItem"/>s displayed in the breadcrumb below the tree.
        /// </summary>
        IList<IOptionsItem> SubItems { get; }

        /// <summary>
        /// Even if the item has sub items, they will not be displayed in the breadcrumb if property is true.
        /// </summary>
        bool HideBreadcrumb { get; }

        /// <summary>
        /// If not null, then should display as a link below the main options page (e.g. ‘Show query using current settings’).
        /// </summary>
        string SampleSql { get; }

        /// <summary>
        /// Tells which help_id to use.
        /// </summary>
        HelpContextId HelpId { get; }

        /// <summary>
        /// Tells the options tree to refresh all the data that shows in the page.
        /// </summary>
        void RefreshData();

        /// <summary>
        /// Resets (recursively) the options in this item and its sub-items to their default values.
        /// </summary>
        void RestoreDefaults();

        /// <summary>
        /// If true, the settings aren't currently at the defaults and can be restored.
        /// </summary>
        bool CanRestoreDefaults { get; }

        /// <summary>
        /// Applies (recursively) the values from the options page to OptionsBase.
        /// </summary>
        /// <param name="target">The <see cref="OptionsBase"/> we're transferring the settings to. I.e. don't store any reference to it - use it and discard it.</param>
        void ApplyTo(OptionsBase target);
    }
}
