using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// The program's start after its splash (ProjectLoader.Main, which programs/Profiler calls:
    /// the splash pumps native window messages, which the test host has no stand-in for): the
    /// main window from AppSettings with a project set, showing its start page and the project's
    /// title.
    /// </summary>
    public class ProfilerStartTests
    {
        [Fact]
        public void MainWindowOpensWithItsStartPage()
        {
            Exception failure = null;
            string title = null;
            bool hasStartPage = false;
            var start = new Thread(() =>
            {
                try
                {
                    MainForm window = AppSettings.MainWindow;
                    ProfilerState.GetInstance().ChangeProject(ProfilerState.GetInstance().CreateEmptyProject());
                    window.Show();
                    Application.DoEvents();
                    title = window.Text;
                    hasStartPage = Descendants(window).OfType<StartPageControl>().Any();
                    window.Close();
                }
                catch (Exception e) { failure = e; }
            });
            // The program's UI thread carries this name (MainForm hands work to it by name); the main
            // window is one a process, which another test may have made on its own thread.
            start.Name = "MainThread";
            start.SetApartmentState(ApartmentState.STA);
            start.Start();
            Assert.True(start.Join(60000));
            Assert.Null(failure);
            Assert.Equal(ProfilerState.GetInstance().TitleText, title);
            Assert.True(hasStartPage);
        }

        private static IEnumerable<Control> Descendants(Control control)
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
