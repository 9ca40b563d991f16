using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Diagnostics;
using System.ComponentModel;
using Microsoft.Win32;
using System.Xml; // requires reference
using System.IO; // requires reference

namespace ZalriLio.Profiler.Engine
{
    #region doc
    /// <summary>
    /// <para>
    /// Provides methods to start and stop environment-based profiling of
    /// .NET processes running under a Windows service.
    /// </para>
    /// </summary>
    #endregion
    public sealed class ProfileWindowsServiceController
    {
        #region private fields
        /// <summary>
        /// Set only when this instance stopped a running service; it is never reset to false, so
        /// once set, every later StopProfiling restarts the service.
        /// </summary>
        private bool _restartWhenStopped = false;
        /// <summary>
        /// Registry Environment value read at StartProfiling; null when the service had none, in
        /// which case StopProfiling leaves the value deleted.
        /// </summary>
        private object _oldServiceProfilingOptions = null;
        [DllImport("Advapi32.dll")] private static extern bool OpenProcessToken(IntPtr ProcessHandle, UInt32 DesiredAccess, ref IntPtr TokenHandle);
        [DllImport("Kernel32.dll", SetLastError = true)] private static extern IntPtr OpenProcess(UInt32 dwDesiredAccess, bool bInheritHandle, Int32 dwProcessId);
        [DllImport("Kernel32.dll", SetLastError = true)] private static extern bool CloseHandle(IntPtr hObject);
        [DllImport("UserEnv.dll", SetLastError = true)] private static extern bool DestroyEnvironmentBlock(IntPtr lpEnvironment);
        [DllImport("UserEnv.dll", SetLastError = true)] private static extern bool CreateEnvironmentBlock(out IntPtr lpEnvironment, IntPtr hToken, bool bInherit);        
        #endregion

        #region doc

        /// <summary>
        /// <para>
        /// Stop environment-based profiling of the specified Windows service
        /// and restart the service.
        /// </para>
        /// </summary>
        /// <param name="serviceName">The name of the service to stop profiling.</param>
        /// <param name="args"></param>
        ///<remarks>
        ///<para>
        ///Changes made to the environment for the service are recorded in the
        ///registry. Also, the service must be stopped while changes are
        ///made to the environment in this way.
        ///</para>
        ///<para>
        ///<see cref="StopProfiling"/> can be called even when profiling
        ///hasn't been started.
        ///</para>
        ///</remarks>
        ///<example>
        ///<code>
        /// ZalriLio.Profiler.Engine.ProfileWindowsServiceController o = new ZalriLio.Profiler.Engine.ProfileWindowsServiceController();
        /// o.StopProfiling("MyService", string.Empty);
        ///</code>
        ///</example>
        #endregion
        public void StopProfiling(string serviceName, string args)
        {
            // Read before PrepareToChangeEnvironment, because that call sets the flag again if the
            // service is running now.
            bool wasRunning = _restartWhenStopped;
            PrepareToChangeEnvironment(serviceName);
            // Deleting first means a service with no saved environment ends with no Environment
            // value at all.
            RemoveEnvironmentFromRegistry(serviceName);

            // restore the environment kept when profiling was started
            if (_oldServiceProfilingOptions != null)
            {
                // Writes back the saved object as read, so its registry value kind is whatever
                // GetValue returned for it.
                DoRemToSetEnvironment(serviceName, _oldServiceProfilingOptions);
            }

            if (wasRunning)
            {
                this.StartService(serviceName, args);
            }
        }

        #region doc

        /// <summary>
        /// <para>
        /// Start environment-based profiling of the specified Windows service
        /// and restart the service.
        /// </para>
        /// </summary>
        /// <param name="serviceName">The name of the service to start profiling.</param>
        /// <param name="args"></param>
        ///<remarks>
        ///<para>
        ///Changes made to the environment for the service are recorded in the
        ///registry. Also, the service must be stopped while changes are
        ///made to the environment in this way.
        ///</para>
        ///<para>
        ///<see cref="StopProfiling"/> can be called even when profiling
        ///hasn't been started.
        ///</para>
        ///</remarks>
        ///<example>
        ///<code>
        /// ZalriLio.Profiler.Engine.ProfileWindowsServiceController o = new ZalriLio.Profiler.Engine.ProfileWindowsServiceController();
        /// o.StartProfiling("MyService", string.Empty);
        ///</code>
        ///</example>
        #endregion
        public void StartProfiling(string serviceName, string args)
        {
            // The service must be stopped before its registered environment changes, since a
            // running service keeps the environment it started with.
            PrepareToChangeEnvironment(serviceName);

            // Starts from the environment services.exe's token would give a new process, with any
            // earlier COR_ entries filtered out so they are not added twice.
            ArrayList environment = GetEnvironmentForService();

            // add both COR_...values
            environment.Add("Cor_Enable_Profiling=0x1");
            // The runtime loads the profiler whose CLSID matches this value, and only when
            // Cor_Enable_Profiling is set.
            environment.Add("COR_PROFILER={9AE7D44D-DE91-47cb-9ABA-84BCAA0E5F54}");

            // keep the old value
            _oldServiceProfilingOptions = this.GetRemEnvironment(serviceName);

            // set new environment in the registry
            SetEnvironmentInRegistry(serviceName, environment);
            // Always started here, even if the service was stopped beforehand.
            StartService(serviceName, args);
        }

        /// <summary>
        /// Does nothing when the service key cannot be opened.
        /// </summary>
        private void DoRemToSetEnvironment(string service, object newEnvironment)
        {
            RegistryKey kk = GetServiceKeyInRegistry(service);
            if (kk == null)
                return;
            kk.SetValue("Environment", newEnvironment);
            kk.Close();
        }

        // We take the environment that's under the service's key

        private Object GetRemEnvironment(string service)
        {
            RegistryKey key = GetServiceKeyInRegistry(service);
            if (key == null)
                return null;
            // Null when the key has no Environment value.
            object value = key.GetValue("Environment", null);
            key.Close();
            return value;
        }

        private void StartService(string serviceName, string args)
        {
            ServiceController c = new ServiceController(serviceName);
            try
            {
                // Reading DisplayName throws if no service by this name exists, which is turned
                // into a clearer message.
                string s = c.DisplayName;
                // this line just checks the service is installed.
            }
            catch
            {
                string s = string.Format("The {0} service is not installed", serviceName);
                throw new Exception(s);
            }
            // Start is skipped if the service is already up or on its way up, so the wait below
            // covers both cases.
            if (c.Status != ServiceControllerStatus.Running && c.Status != ServiceControllerStatus.StartPending)
            {
                    // Split with no separators splits on whitespace, so an empty string gives one
                    // empty argument.
                    string[] argList = args.Split();
                c.Start(argList);
            }
            try
            {
                // Waits up to 300 seconds; a timeout becomes a plain Exception.
                c.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(300));
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                throw new Exception("Couldn't restart the service (timeout)");
            }
            finally
            {
                c.Close();
            }
        }

        private void PrepareToChangeEnvironment(string serviceName)
        {
            ServiceController c = new ServiceController(serviceName);
            try
            {
                string s = c.DisplayName; // this line just checks the service is installed.

            }
            catch
            {
                string s = string.Format("The {0} service is not installed", serviceName);
                throw new Exception(s);
            }
            // Only a running service is stopped; a pending state is left to the wait below, which
            // then may time out.
            if (c.Status == ServiceControllerStatus.Running)
            {
                _restartWhenStopped = true;
                c.Stop();
            }
            try
            {
                c.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(300));
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                // Close still runs in finally after this throw.
                throw new Exception("Unable to stop the service " + serviceName);            	}
            finally
            {
                c.Close();
            }
        }

        private ArrayList GetEnvironmentForService()
        {
            ArrayList newArray = new ArrayList();

            // Process names are matched without the extension, so the second lookup is a fallback;
            // anything but exactly one match gives an empty list.
            Process[] pp = Process.GetProcessesByName("services");
            if (pp == null || (pp.Length != 1))
            {
                pp = Process.GetProcessesByName("services.exe");
                if (pp == null || (pp.Length != 1))
                {
                    return newArray;
                }
            }
            Process p = pp[0];
            // Any failure to open the process, its token or the block returns the entries gathered
            // so far, which is an empty list.
            IntPtr procHand = OpenProcess(0x20400, false, p.Id);
            if (procHand == IntPtr.Zero)
            {
                return newArray;
            }
            IntPtr token = IntPtr.Zero;
            // Token access mask passed to OpenProcessToken; on failure the process handle is
            // closed.
            if (!OpenProcessToken(procHand, 0x20008, ref token))
            {
                CloseHandle(procHand);
                return newArray;
            }
            unsafe
            {
                IntPtr env = IntPtr.Zero;
                if (!CreateEnvironmentBlock(out env, token, false))
                {
                    CloseHandle(token);
                    CloseHandle(procHand);
                    return newArray;
                }
                // The block is a run of null-terminated UTF-16 strings ending in an empty one,
                // e.g. "A=1\0B=2\0\0" yields "A=1" and "B=2".
                char* s = (char*)env.ToPointer();
                while (true)
                {
                    int len = strlen(s);
                    if (len == 0)
                    {
                        DestroyEnvironmentBlock(env);
                        CloseHandle(token);
                        CloseHandle(procHand);
                        return newArray;
                    }
                    string entry = new string(s);
                    // Case-sensitive prefix test, so a "cor_enable_profiling" entry in other case
                    // is kept.
                    if (!entry.StartsWith("Cor_Enable_Profiling") && !entry.StartsWith("COR_PROFILER"))
                    {
                        newArray.Add(entry);
                    }
                    // Skips the string and its terminating null to reach the next entry.
                    s += len + 1;
                }
            }
        }

        /// <summary>
        /// Counts UTF-16 characters up to the first null; returns 0 when s points at a null.
        /// </summary>
        private static unsafe int strlen(char* s)
        {
            char* o = s;
            while (*o != 0)
            {
                o += 1;
            }
            return (int)(o - s);
        }

        private void SetEnvironmentInRegistry(string serviceName, ArrayList environment)
        {
            // Written as string[], which the registry stores as a multi-string value.
            string[] environ = new string[environment.Count];
            environment.CopyTo(environ);
            RegistryKey k = GetServiceKeyInRegistry(serviceName);
            if (k != null)
            {
                k.SetValue("Environment", environ);
                k.Close();
            }
        }

        private RegistryKey GetServiceKeyInRegistry(string serviceName)
        {
            RegistryKey k = Registry.LocalMachine;
            // Opened writable; returns null when no key exists for the service, and callers then
            // skip their change.
            k = k.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + serviceName, true);
            return k;
        }

        private void RemoveEnvironmentFromRegistry(string serviceName)
        {
            RegistryKey kk = GetServiceKeyInRegistry(serviceName);
            // Passing false means a missing value is not an error.
            if (kk != null)
            {
                kk.DeleteValue("Environment", false);
                kk.Close();
            }
        }



    }

}
