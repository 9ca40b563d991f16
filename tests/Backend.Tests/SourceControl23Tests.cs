using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.Vcs.Common.Common;
using ZalriLio.Vcs.Common.Generic;

namespace Backend.Tests
{
    // The link dialogs' location panels, shown under Xvfb as the user fills them in.
    public class SourceControl23Tests
    {
        static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        // The compare dialog's Add button checks the chosen location this way before taking it.
        // (The dialog itself can't open yet: its working folder panel's .resx is not embedded.)
        [Fact]
        public void A_working_folder_is_taken_for_comparison_only_when_it_holds_a_scripted_database()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ssc23-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var check = new CheckCanCreateFromRemote(new ProjectFileUtils(new FileSystem(), new DirectoryHandler(), new PathRelativizer()));
                using (var remote = new GenericLocation(folder, null).GetRemoteVcsOperations())
                {
                    Assert.False(remote.VerifyConnection(new SilentCancellableOperationStatus(), check));
                    File.WriteAllText(Path.Combine(folder, "ZalriLioDatabaseProperties.xml"), "<DatabaseInformation />");
                    Assert.True(remote.VerifyConnection(new SilentCancellableOperationStatus(), check));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void The_subversion_panel_can_link_and_browse_only_while_its_text_is_a_repository_url()
        {
            using (var form = new Form())
            {
                var panel = new SubversionLocationControl();
                form.Controls.Add(panel);
                form.Show();
                var changes = 0;
                panel.LinkableChangedEvent += (s, e) => changes++;
                var url = Field<TextBox>(panel, "m_DatabaseFolderLocationTextBox");
                var browse = Field<Button>(panel, "m_DatabaseBrowseButton");

                foreach (var text in new[] { "svn://server/sales", "/home/ann/sales", "ftp://server/sales" })
                {
                    url.Text = text;
                    var isUrl = text.StartsWith("svn:");
                    Assert.Equal(isUrl, panel.Linkable);
                    Assert.Equal(isUrl, browse.Enabled);
                }
                Assert.Equal(3, changes);

                url.Text = "https://server/svn/sales";
                Assert.True(panel.TryGetChosenSrcCLocations(out var locations));
                Assert.Equal("https://server/svn/sales", ((ZalriLio.Vcs.Common.Svn.SvnLocation)locations.ScriptFolderLocation).RepositoryUrl.AbsoluteUri);
            }
        }

        [Fact]
        public void The_evaluation_panel_refuses_a_blank_repository_name_and_says_why()
        {
            using (var form = new Form())
            {
                var panel = new EvaluationLocationControl("", new ZalriLio.SQLSourceControl.Engine.Evaluation.EvaluationRepositoryProvider(),
                    new ZalriLio.SQLSourceControl.Engine.Evaluation.EvaluationRepositoryValidator(), null);
                form.Controls.Add(panel);
                form.Show();
                var name = Field<TextBox>(panel, "m_NewEvaluationTextbox");
                var why = Field<Label>(panel, "m_InvalidRepositoryNameLabel");

                name.Text = " ";
                Assert.False(panel.Linkable);
                Assert.True(why.Visible);
                Assert.Equal("Cannot be empty", why.Text);

                name.Text = "Sales";
                Assert.True(panel.Linkable);
                Assert.False(why.Visible);
            }
        }
    }
}
