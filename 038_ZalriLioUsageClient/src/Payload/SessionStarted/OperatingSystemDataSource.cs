/*
 * Collects operating system facts: bitness, kernel32.dll version, product name from the registry,
 * platform, service pack and the Environment.OSVersion version. The name and kernel version are
 * each read through GetDataSafely. The detailed view is the summary plus the system drive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ZalriLio.Usage.Client.Payload.SessionStarted
{
    internal class OperatingSystemDataSource : PayloadDataSourceBase
    {
        public OperatingSystemDataSource(OnDataError onError) : base(true, onError)
        {
        }

        protected override PayloadData GetDataImpl()
        {
            var operatingSystem = Environment.OSVersion;
            var summary = new Dictionary<string, object>
            {
                { "is64Bit", Environment.Is64BitOperatingSystem },
                { "kernelVersion",  GetDataSafely(GetKernel32DllVersion) },
                { "name", GetDataSafely(GetOperatingSystemName) },
                { "platform", operatingSystem.Platform.ToString() },
                { "servicePack", operatingSystem.ServicePack },
                { "compatibilityVersion", operatingSystem.Version?.ToString() }
            };
            // Copying the summary into a new dictionary keeps systemDrive out of the summary,
            // while detailed carries every summary key.
            var detailed = new Dictionary<string, object>(summary)
            {
                { "systemDrive", Environment.GetEnvironmentVariable("SystemDrive") }
            };
            return new PayloadData(summary, detailed);
        }

        private static object GetOperatingSystemName()
        {
            // Off Windows, or when the key or its ProductName string value is missing, the method
            // returns null.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    if (key?.GetValue("ProductName") is string result)
                    {
                        // A value such as "Windows 10 Pro" becomes "Microsoft Windows 10 Pro"; a
                        // value already starting with Microsoft is kept as it is.
                        return result.StartsWith("Microsoft") ? result : $"Microsoft {result}";
                    }
                }
            }

            return null;
        }

        private object GetKernel32DllVersion()
        {
            var kernel32Path = Path.Combine(Environment.SystemDirectory, "kernel32.dll");

            // A missing file yields null instead of reaching GetVersionInfo, which throws for a
            // file that does not exist.
            if (!File.Exists(kernel32Path))
            {
                return null;
            }

            return FileVersionInfo.GetVersionInfo(kernel32Path).ProductVersion;
        }
    }
}
