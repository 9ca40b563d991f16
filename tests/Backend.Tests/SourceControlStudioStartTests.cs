using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The source-control add-in started as the studio starts it (programs/SourceControlAddinHost):
    /// the composition, ConnectedSsmsAddIn and its start-up show the licensed main pane.
    /// </summary>
    public class SourceControlStudioStartTests
    {
        static Process StartHost(string arguments)
        {
            var exe = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SourceControlStudioStartTests).Assembly.Location),
                "../../../../../programs/SourceControlAddinHost/bin/Debug/net48/SourceControlAddinHost.exe"));
            return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        }

        [Fact]
        public void The_studio_start_shows_the_licensed_main_pane_with_the_tools_menu_and_a_command_with_no_database_selected_is_refused()
        {
            using (var host = StartHost(""))
            {
                var lines = new List<string>();
                for (string line; lines.Count < 4 && (line = host.StandardOutput.ReadLine()) != null;)
                    lines.Add(line);
                host.Kill();
                host.WaitForExit();
                Assert.Equal("Main pane: LicensedMainPaneControl shown", lines[0]);
                Assert.Contains("Menu: Tools > Source control", lines);
            }

            // The add-in's temp-folder cleaner keeps the process a minute after Main returns: the refusal is read, not the exit.
            using (var host = StartHost("\"Open Working Folder\""))
            {
                string refusal;
                while ((refusal = host.StandardError.ReadLine()) != null && !refusal.Contains("Open Working Folder"))
                {
                }
                host.Kill();
                host.WaitForExit();
                Assert.Equal("\"Open Working Folder\" needs a database selected in the Object Explorer; no server is connected", refusal);
            }
        }
    }
}
