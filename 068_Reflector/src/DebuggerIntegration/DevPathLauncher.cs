/*
 * Switches a dev path setting on or off by starting an external tool that sits next to this
 * assembly. The tool is skipped when DevPathManager already reports the requested state. Both
 * public methods go through SetDevPath. It returns true when the state already matched or the tool
 * was started, and false when the start was cancelled or failed with a Win32 error.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net;
using ZalriLio.Reflector.DevPathTools;
using UsageReporting;
using LoggingSupport;
using App.Resources;
using ns28;

namespace DebuggerIntegration
{
    internal static class DevPathLauncher
    {
        private static readonly ILog s_Logger = LogService2.GetLogger((string)StringTable2.ReadFragment159260Len94());

        public static bool EnableDevPath()
        {
            return SetDevPath(true);
        }

        public static bool DisableDevPath()
        {
            return SetDevPath(false);
        }

        private static bool SetDevPath(bool enable)
        {
            // Usage is reported on every call, including calls that change nothing.
            UsageReporter.ReportBoolUsage(enable);
            try
            {
                DevPathState state = DevPathManager.GetState();
                // When enabling, the tool runs unless the state is Enabled; when disabling, it
                // runs unless the state is Disabled. Any other state therefore runs the tool in
                // both directions.
                if (enable ? state != DevPathState.Enabled : state != DevPathState.Disabled)
                {
                    string toolPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), (string)StringTable2.ReadFragment161584Len70());
                    ProcessStartInfo startInfo = new ProcessStartInfo(toolPath);
                    startInfo.CreateNoWindow = true;
                    startInfo.UseShellExecute = true;
                    startInfo.Arguments = (string)(enable ? StringTable2.ReadFragment160322Len8() : StringTable2.ReadFragment167968Len12());
                    // The process handle is released at once and the tool is not awaited. The
                    // state is marked right away, whatever the tool's exit code.
                    using (Process.Start(startInfo)) { }
                    if (enable)
                    {
                        DevPathManager.MarkEnabled();
                    }
                    else
                    {
                        DevPathManager.MarkDisabled();
                    }
                }
                return true;
            }
            catch (OperationCanceledException)
            {
                // Because the Mark calls come after Process.Start, a cancelled or failed start
                // leaves the recorded state unchanged.
                return false;
            }
            catch (Win32Exception ex)
            {
                s_Logger.WarnFormat((string)StringTable2.ReadFragment160176Len72(), ex.Message, ex.ErrorCode);
                return false;
            }
        }
    }
}
