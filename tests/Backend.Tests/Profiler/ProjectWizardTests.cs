using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZalriLio.Profiler.Engine;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// The project wizard (which the program opens only behind the licence): a desktop
    /// project loaded into its pages and finished is written back from them, saved, and opened
    /// again as the program opens a project file.
    /// </summary>
    public class ProjectWizardTests
    {
        [Fact]
        public void FinishedProjectIsSavedAndOpened()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ProfWizard" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string exe = Path.Combine(folder, "Sample.exe");
            File.WriteAllText(exe, "");
            string file = Path.Combine(folder, "Sample.profiler");
            Exception failure = null;
            Project opened = null;
            var run = new Thread(() =>
            {
                try
                {
                    Project project = ProfilerState.GetInstance().CreateEmptyProject();
                    project.ApplicationDefinition = new Win32ApplicationDefinition(exe, "/fast", folder);
                    project.MethodsToProfile = MethodsToProfile.AllDebug;
                    using (var wizard = new ProjectWizardForm())
                    {
                        wizard.CurrentProject = project;
                        typeof(ProjectWizardForm).GetMethod("OnFinishButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(wizard, new object[] { null, EventArgs.Empty });
                    }
                    project.SaveToDisk(file);
                    opened = ProjectLoader.OpenProjectFromPath(file);
                }
                catch (Exception e) { failure = e; }
            });
            // The program's UI thread carries this name (MainForm hands work to it by name).
            run.Name = "MainThread";
            run.SetApartmentState(ApartmentState.STA);
            run.Start();
            Assert.True(run.Join(60000));
            Assert.Null(failure);
            var definition = Assert.IsType<Win32ApplicationDefinition>(opened.ApplicationDefinition);
            Assert.Equal(exe, definition.ApplicationPath);
            Assert.Equal("/fast", definition.Parameters);
            Assert.Equal(folder, definition.StartPath);
            Assert.Equal(MethodsToProfile.AllDebug, opened.MethodsToProfile);
            Assert.Equal(file, ProfilerState.GetInstance().GetProjectFile());
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Finish on a missing exe is refused (its message box is closed) and the wizard stays; Finish
        /// again after the path is corrected closes it with OK, which the program asks to start profiling on.
        /// </summary>
        [Fact]
        public void FinishAfterARefusedFinishClosesTheWizardWithOk()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ProfWizard" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string exe = Path.Combine(folder, "Sample.exe");
            File.WriteAllText(exe, "");
            DialogResult result = DialogResult.None;
            bool refusalShown = false;
            Exception failure = null;
            var run = new Thread(() =>
            {
                try
                {
                    Project project = ProfilerState.GetInstance().CreateEmptyProject();
                    project.ApplicationDefinition = new Win32ApplicationDefinition(Path.Combine(folder, "Missing.exe"), "", folder);
                    using (var wizard = new ProjectWizardForm())
                    {
                        wizard.CurrentProject = project;
                        Button finish = Descendants(wizard).OfType<Button>().Single(b => b.Text == "&Finish");
                        int step = 0;
                        var timer = new System.Windows.Forms.Timer { Interval = 300 };
                        timer.Tick += delegate
                        {
                            step++;
                            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != wizard && f.Visible);
                            // Clicks are posted: a tick isn't raised again while one runs, and the refusal's box runs its own loop.
                            if (step == 1)
                                wizard.BeginInvoke((MethodInvoker)finish.PerformClick);
                            else if (box != null)
                            {
                                refusalShown = true;
                                box.Close();
                            }
                            else if (step == 4)
                            {
                                ((Control)typeof(ProjectWizardForm).GetField("m_Executable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard)).Text = exe;
                                wizard.BeginInvoke((MethodInvoker)finish.PerformClick);
                            }
                            else if (step > 20)
                                wizard.Close();
                        };
                        timer.Start();
                        result = wizard.ShowDialog();
                        timer.Dispose();
                    }
                }
                catch (Exception e) { failure = e; }
            });
            run.Name = "MainThread";
            run.SetApartmentState(ApartmentState.STA);
            run.Start();
            Assert.True(run.Join(60000));
            Assert.Null(failure);
            Assert.True(refusalShown);
            Assert.Equal(DialogResult.OK, result);
            Directory.Delete(folder, true);
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }
    }
}
