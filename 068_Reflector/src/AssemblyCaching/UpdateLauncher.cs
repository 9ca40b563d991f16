/*
 * Starts a helper executable that sits beside this assembly, as an integration command whose Kind
 * reports CommandState.UpdateException. A missing file or a failed start surfaces as
 * CheckForUpdatesException. The Process handle is disposed at once, so Launch does not wait for
 * the program to finish.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using App.Resources;
using DebuggerIntegration;
using ZalriLio.Reflector.Addin.Engine;

namespace AssemblyCaching
{
    internal class UpdateLauncher : IIntegrationCommand
    {
        public CommandState Kind()
        {
            return CommandState.UpdateException;
        }

        public void Launch()
        {
            Assembly assembly = Assembly.GetAssembly(typeof(UpdateLauncher));
            string path = assembly.Location;
            path = Path.GetDirectoryName(path);
            // The helper is resolved from this assembly's own directory, not from the working
            // directory.
            string fileName = Path.Combine(path, (string)StringTable2.ReadFragment58056Len26());
            if (!File.Exists(fileName))
                throw new CheckForUpdatesException(string.Format((string)StringTable2.ReadFragment73124Len232(), fileName));
            try
            {
                using (Process.Start(fileName, (string)StringTable2.ReadFragment70176Len72())) { }
            }
            catch (Win32Exception ex)
            {
                throw new CheckForUpdatesException(string.Format((string)StringTable2.ReadFragment69058Len188(), ex.Message), ex);
            }
        }
    }
}
