using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;
using ZalriLio.Profiler.Engine;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// The project wizard (job 2, which the program opens only behind the licence): a desktop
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
    }
}
