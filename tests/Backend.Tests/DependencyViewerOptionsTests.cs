using System;
using System.Reflection;
using System.Windows.Forms;
using App.Core;
using App.ProjectDialogs;
using ZalriLio.DependencyViewer.UI.Forms;
using Settings;
using ZalriLio.DependencyViewer.UI.Licensing;
using ZalriLio.DependencyViewer.UsageReporting;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The options dialog (OptionsForm), opened by the Edit Project dialog's
    /// Options button through SsmsIntegration.OpenOptions. The Project menu that opens Edit
    /// Project is greyed under the licence, so the tests begin at the dialog it opens.
    /// </summary>
    public class DependencyViewerOptionsTests
    {
        // On the Diagram page the user asks for three levels of the objects that use an
        // object and none of those it uses, ticks "Save passwords" on the General page, OK: the
        // project's options change.
        [Fact]
        public void OptionsChosenInTheDialogBecomeTheProjectsOptions()
        {
            DependencyViewerForm window = StartWithANewProject();
            try
            {
                Assert.Equal(DialogResult.Cancel, EditOptions(window, "m_OKButton"));

                Assert.Equal(new object[] { 3, 0, true }, OptionsOf(AppHost.Project));
            }
            finally
            {
                Close(window);
            }
        }

        // The same changes, then Cancel (or Esc): the project keeps its options.
        [Fact]
        public void CancellingTheOptionsDialogLeavesTheProjectsOptions()
        {
            DependencyViewerForm window = StartWithANewProject();
            try
            {
                EditOptions(window, "m_CancelButton");

                Assert.Equal(new object[] { 1, 1, false }, OptionsOf(AppHost.Project));
            }
            finally
            {
                Close(window);
            }
        }

        // Project > Add Objects, then its Close button: the dialog closes and the main
        // window is enabled again.
        [Fact]
        public void ClosingAddObjectsEnablesTheMainWindowAgain()
        {
            DependencyViewerForm window = StartWithANewProject();
            try
            {
                using (Timer user = new Timer { Interval = 100 })
                {
                    user.Tick += delegate
                    {
                        Form add = Shown(typeof(AddObjectsToProjectForm));
                        if (add != null)
                            ((IButtonControl)Find(add, "btnClose")).PerformClick();
                    };
                    user.Start();
                    typeof(DependencyViewerForm).GetMethod("ShowAddObjects", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, null);
                }

                Assert.True(window.Enabled);
            }
            finally
            {
                Close(window);
            }
        }

        /// <summary>The main window with a new project holding the built-in options.</summary>
        private static DependencyViewerForm StartWithANewProject()
        {
            ForgetClosedWindows();
            typeof(AppHost).GetProperty("ApplicationUsageHelper").SetValue(null, new DependencyTrackerApplicationUsageHelper());
            DependencyViewerForm window = new DependencyViewerForm(new LoggingUiProvider("SQL Dependency Tracker 1"));
            typeof(AppHost).GetProperty("MainForm").SetValue(null, window);
            typeof(AppHost).GetProperty("DependencyViewerProductLicence").SetValue(null, new DependencyViewerProductLicence(window, null));
            DependencyViewerStartTests.FirstShownWorkDone(true);
            window.Show();
            AppHost.NewProject(null);
            AppHost.Project.Options.CopyFrom(new DependencyOptions());
            return window;
        }

        private static void Close(Form window)
        {
            window.Dispose();
            DependencyViewerStartTests.FirstShownWorkDone(false);
            ForgetClosedWindows();
        }

        /// <summary>
        /// The program has one main window a run: a closed window's object list and work area
        /// stay subscribed to AppHost.ProjectReady and would hear the next test's new project.
        /// </summary>
        private static void ForgetClosedWindows()
        {
            typeof(AppHost).GetField("ProjectReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Edit Project, Options..., the changes, then the given button of the options dialog,
        /// then Cancel in Edit Project. A timer plays the user; each click that opens a dialog is
        /// posted, so the dialog's own loop runs while the timer keeps ticking.
        /// </summary>
        private static DialogResult EditOptions(Form window, string optionsButton)
        {
            int step = 0, ticks = 0;
            using (Timer user = new Timer { Interval = 100 })
            {
                user.Tick += delegate
                {
                    Form edit = Shown(typeof(EditProjectForm)), options = Shown(typeof(OptionsForm));
                    try
                    {
                        if (step == 0 && edit != null)
                        {
                            step++;
                            edit.BeginInvoke((MethodInvoker)delegate { ((Button)Find(edit, "btnOptions")).PerformClick(); });
                        }
                        else if (step == 1 && options != null)
                        {
                            step++;
                            ((CheckBox)Find(options, "m_SavePasswordsCheckBox")).Checked = true;
                            ((CheckBox)Find(options, "chkBringUsedBy")).Checked = true;
                            ((CheckBox)Find(options, "chkAllUsedByLevels")).Checked = false;
                            Find(options, "txtUsedByLevels").Text = "3";
                            ((CheckBox)Find(options, "chkBringUses")).Checked = false;
                            ((Button)Find(options, optionsButton)).PerformClick();
                        }
                        else if (step == 2 && options == null && edit != null)
                        {
                            step++;
                            ((Button)Find(edit, "btnCancel")).PerformClick();
                        }
                        else if (++ticks > 100)
                        {
                            // A dialog that never came: close what is open, so the test fails, not hangs.
                            foreach (Form open in new[] { options, edit })
                                if (open != null)
                                    open.DialogResult = DialogResult.Abort;
                        }
                    }
                    catch (Exception)
                    {
                        // A step that throws would leave its dialog open: close them, so the test fails.
                        foreach (Form open in new[] { options, edit })
                            if (open != null)
                                open.DialogResult = DialogResult.Abort;
                    }
                };
                user.Start();
                DialogResult result = EditProjectForm.ShowEditDialog(window, AppHost.Project);
                Assert.Equal(3, step);
                return result;
            }
        }

        private static Form Shown(Type dialog)
        {
            foreach (Form form in Application.OpenForms)
                if (form.GetType() == dialog && form.Visible)
                    return form;
            return null;
        }

        private static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true)[0];
        }

        private static object[] OptionsOf(Project2 project)
        {
            return new object[] { project.Options.UsedByChainLength, project.Options.UsesChainLength, project.Options.SavePasswords };
        }
    }
}
