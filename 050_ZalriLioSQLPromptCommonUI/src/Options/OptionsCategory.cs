using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    /// <summary>
    /// A heading of the options form's page chooser: a title over its pages, with no page of its
    /// own (the chooser draws it as a group and selects its first page instead). What is done to
    /// the heading is done to each of its pages.
    /// </summary>
    internal sealed class OptionsCategory : IOptionsItem
    {
        public OptionsCategory(string title)
        {
            Title = title;
        }

        public string Title { get; }

        public Control Page => null;

        public IList<IOptionsItem> SubItems { get; } = new List<IOptionsItem>();

        public bool HideBreadcrumb => false;

        public string SampleSql => null;

        public HelpContextId HelpId => HelpContextId.None;

        public bool CanRestoreDefaults => SubItems.Any(x => x.CanRestoreDefaults);

        public void RefreshData()
        {
            foreach (var item in SubItems)
            {
                item.RefreshData();
            }
        }

        public void RestoreDefaults()
        {
            foreach (var item in SubItems)
            {
                item.RestoreDefaults();
            }
        }

        public void ApplyTo(OptionsBase target)
        {
            foreach (var item in SubItems)
            {
                item.ApplyTo(target);
            }
        }

        public void Dispose()
        {
            foreach (var item in SubItems)
            {
                item.Dispose();
            }
        }
    }
}
