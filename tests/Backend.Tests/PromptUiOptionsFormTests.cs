using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Commands.Decorators;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Options.Controls;
using ZalriLio.SQLPrompt.CommonUI.Options.ImportExport;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace Backend.Tests
{
    /// <summary>
    /// The options form's pieces (page chooser headings, export and import of the staged
    /// options) and the licence gate over LicensingWrapper, through 050's own code.
    /// </summary>
    [Collection("v1 options")]
    public class PromptUiOptionsFormTests
    {
        private sealed class Counting : DefaultCommandImpl
        {
            public int Runs;
            public Counting() : base("FormatSql", "Format SQL") { }
            protected override void DoAction() => Runs++;
        }

        [Fact]
        public void ALicensingWrapperLeftWithNoLicenceKeepsALicensedCommandOff()
        {
            // Initialize stops on ProductInfo (Backend.dll has no AssemblyProduct) before the client
            // stand-in answers, so the wrapper keeps no licence: the state it must still refuse.
            var wrapper = new LicensingWrapper();
            wrapper.Initialize();
            var command = new Counting();
            var decorated = new LicensedFeatureDecorator(command, wrapper);

            Assert.False(wrapper.IsActivated);
            Assert.False(wrapper.IsEnabled);
            Assert.Equal(CommandStatus.Visible, decorated.Status);
            decorated.Execute();
            Assert.Equal(0, command.Runs);
        }

        [Fact]
        public void ExportedOptionsComeBackIntoAnotherStagedCopyAndItsPagesShowThem()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            try
            {
                var exported = new AllOptions();
                exported.TabHistory.MaximumNumberOfTabsToRestore = 50;
                exported.Layout.FormatActionLayout = false;
                new ImportExportDialogCreator(exported, new IOptionsItem[0]).Export(file);

                var staged = new AllOptions();
                using (var page = new TabMagicPage(staged))
                {
                    var tabs = new OptionsCategory("Tabs") { SubItems = { page } };
                    new ImportExportDialogCreator(staged, new IOptionsItem[] { tabs, page }).Import(file);

                    Assert.Equal(50, staged.TabHistory.MaximumNumberOfTabsToRestore);
                    Assert.False(staged.Layout.FormatActionLayout);
                    var combo = (MaximumTabsToOpenComboBox)page.Controls.Find("_tabsToRestoreComboBox", true).Single();
                    Assert.Equal(50, combo.MaximumTabsToOpen);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheChooserSkipsEmptyHeadingsAndOpensTheFirstPageUnderAHeading()
        {
            using (var chooser = new ItemChooserControl { Size = new System.Drawing.Size(200, 400) })
            using (var page = new TabMagicPage(new AllOptions()))
            {
                var empty = new OptionsCategory("Suggestions");
                var tabs = new OptionsCategory("Tabs") { SubItems = { page } };
                chooser.Items.Add(empty);
                chooser.Items.Add(tabs);
                chooser.Edition = ZalriLio.SqlPrompt.Metadata.Options.Edition.Full;
                chooser.ReworkItems();

                chooser.SelectedIndex = 0;

                Assert.Equal(2, chooser.ItemCount);
                Assert.Same(page, chooser.SelectedItem);
                Assert.Equal(new IOptionsItem[] { tabs, page }, chooser.SelectedItemHierarchy);
            }
        }

        [Fact]
        public void ClickingAHeadingOpensTheFirstPageUnderIt()
        {
            using (var chooser = new ItemChooserControl { Size = new System.Drawing.Size(200, 400) })
            using (var page = new TabMagicPage(new AllOptions()))
            {
                chooser.Items.Add(new OptionsCategory("Tabs") { SubItems = { page } });
                chooser.Edition = ZalriLio.SqlPrompt.Metadata.Options.Edition.Full;
                chooser.ReworkItems();

                // A left click on the heading row, the first row at the top of the list.
                var click = new MouseEventArgs(MouseButtons.Left, 1, 20, SystemInformation.Border3DSize.Height + 3, 0);
                var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                typeof(Control).GetMethod("OnMouseDown", flags).Invoke(chooser, new object[] { click });
                typeof(Control).GetMethod("OnMouseUp", flags).Invoke(chooser, new object[] { click });

                Assert.Same(page, chooser.SelectedItem);
            }
        }
    }
}
