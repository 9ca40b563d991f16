using System.Diagnostics;

namespace ZalriLio.InstallerEngine
{
    /// <summary>
    /// Restarts the computer when an install needs it, through the system's shutdown command.
    /// </summary>
    public static class Shutdown
    {
        public static void Restart()
        {
            Process.Start(new ProcessStartInfo("shutdown", "/r /t 0") { UseShellExecute = false, CreateNoWindow = true });
        }
    }
}
