using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.ObjectDifferencePane;
using Xunit;
using ComparisonString = ZalriLio.SQL.Shared.DiffHelper.ComparisonString;

namespace Backend.Tests
{
    public class SourceControlLinkAndConflictTests
    {
        class Conflict : IConflictedDifference
        {
            public string OwnerName => "dbo";
            public string ObjectName => "GetCustomer";
            public bool Selected { get; set; }
            public bool CanBeSelected => true;
            public AssociatedUser AssociatedUser => null;
            public PresentableObjectType ObjectType => PresentableObjectType.StoredProcedure;
            public ChangeType ChangeType => ChangeType.Edit;
            public bool RelatedToConflict => true;
            public IEnumerable<IDifference> RelatedChanges => new IDifference[0];
            public ConflictResolution ConflictResolution { get; set; }
            public List<ComparisonString> GetComparisonStrings(out List<ComparisonRegion> collapsedRegions)
            {
                collapsedRegions = new List<ComparisonRegion>();
                return new List<ComparisonString> { new ComparisonString("SELECT 1", "SELECT 2") };
            }
        }

        [Fact]
        public void Taking_source_control_resolves_every_conflict_and_greys_the_database_side()
        {
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new InlineModule("errors", m =>
            {
                m.Bind<IWithErrorsReported>().To<SaErrorReporter>();
                m.Bind<IExceptionReporter>().To<ExceptionReporterNoOp>();
            }));
            var options = ZalriLio.SqlPrompt.Engine.Options.OptionsBase.CreateInstance<UIOptions>();
            options.PostConflictInteractiveHelpShown = true;
            var kept = new Conflict { ConflictResolution = ConflictResolution.KeepMine };
            var open = new Conflict();

            using (var form = new Form())
            {
                var viewer = new ObjectDifferenceViewer();
                var control = new ConflictDecisionControl(viewer, options, null, null);
                viewer.AdditionalInformationControl = control;
                form.Controls.Add(viewer);
                control.ConflictedDifferences = new List<IConflictedDifference> { kept, open };
                form.Show();
                viewer.AdditionalInformationControlVisible = true;

                var take = (RadioButton)control.Controls.Find("m_TakeSourceControl", true).Single();
                Assert.False(take.Checked); // the two differ, so no choice is shown
                Assert.False(control.Controls.Find("m_Merge", true).Single().Enabled); // merging takes one difference
                take.Checked = true;

                Assert.True(viewer.LeftObscured);
                Assert.False(viewer.RightObscured);
            }
            Assert.All(new[] { kept, open }, d => Assert.Equal(ConflictResolution.TakeSource, d.ConflictResolution));
            Assert.True(open.Selected);
        }

        [Fact]
        public void Working_folder_hooks_file_is_offered_first_under_its_name_and_a_nameless_one_is_dropped()
        {
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            System.IO.Directory.CreateDirectory(folder);
            var hooksFile = System.IO.Path.Combine(folder, "CommandLineHooks.xml");
            try
            {
                System.IO.File.WriteAllText(hooksFile, "<HooksConfig><Name>Deploy</Name></HooksConfig>");
                var combo = new GenericConfigComboBox { LocalFolder = folder };
                Assert.Equal("Deploy (in the working folder)", combo.SelectedItem.ToString());
                Assert.True(combo.ValidConfigSelected);

                System.IO.File.WriteAllText(hooksFile, "<HooksConfig />");
                combo.RefreshCommandLineHooksComboList();
                Assert.DoesNotContain(combo.Items.Cast<object>(), item => item is GenericConfigComboBox.ConfigFileInFolderComboEntry);
            }
            finally
            {
                System.IO.Directory.Delete(folder, true);
            }
        }
    }
}
