/*
 * Describes the running process by the file version data of its main executable. GetDataImpl reads
 * the main module path and builds sorted summary and detailed dictionaries with GetFileProperties.
 * It then adds one extra entry depending on the executable name. For devenv.exe this is Visual
 * Studio data from a child source created by the factory in the constructor. For a host that looks
 * like a dotnet or test runner process, it is the entry assembly's own file properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ZalriLio.Usage.Client.Payload.SessionStarted
{
    internal sealed class ProcessInformationDataSource : PayloadDataSourceBase
    {
        /// <summary>
        /// Created once by the factory with the same error callback, and queried only when the
        /// process is devenv.exe.
        /// </summary>
        private readonly IPayloadDataSource m_VisualStudioDataSource;

        public ProcessInformationDataSource(IPayloadDataSourceFactory factory, OnDataError onError) : base(true, onError)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            m_VisualStudioDataSource = factory.CreateDataSource(DataSourceType.VisualStudio, onError);
        }

        protected override PayloadData GetDataImpl()
        {
            string mainModulePath;
            using (var currentProcess = Process.GetCurrentProcess())
            {
                // Only the path is kept, so the Process object can be disposed before any file is
                // read.
                mainModulePath = currentProcess.MainModule.FileName;
            }
            GetFileProperties(mainModulePath, out var summary, out var detailed);
            // The match is on the file name only and ignores case, so DEVENV.EXE also qualifies.
            if (Path.GetFileName(mainModulePath).Equals("devenv.exe", StringComparison.InvariantCultureIgnoreCase))
            {
                var visualStudioData = m_VisualStudioDataSource.GetData();
                summary["visualStudio"] = visualStudioData.Summary;
                detailed["visualStudio"] = visualStudioData.Detailed;
            }
            else if (Path.GetFileNameWithoutExtension(mainModulePath).IndexOf("dotnet", StringComparison.InvariantCultureIgnoreCase) > -1 ||
                     Path.GetFileNameWithoutExtension(mainModulePath).IndexOf("testhost", StringComparison.InvariantCultureIgnoreCase) > -1 ||
                     Path.GetFileNameWithoutExtension(mainModulePath).IndexOf("testrunner", StringComparison.InvariantCultureIgnoreCase) > -1)
            {
                // For names such as dotnet.exe or testhost.x86.exe the executable is a generic
                // host, so the entry assembly's file is added as well. A null result from
                // GetEntryAssemblyProperties adds no entry.
                var entryAssembly = GetPayloadDataSafely(GetEntryAssemblyProperties);
                if (entryAssembly != null)
                {
                    summary["entryAssembly"] = entryAssembly.Summary;
                    detailed["entryAssembly"] = entryAssembly.Detailed;
                }
            }
            return new PayloadData(
                summary,
                detailed
            );
        }

        private static void GetFileProperties(string fullPath, out SortedDictionary<string, object> summary, out SortedDictionary<string, object> detailed)
        {
            // The path is normalized first, so fullPath in the detailed view is absolute.
            fullPath = Path.GetFullPath(fullPath);
            var filename = Path.GetFileName(fullPath);
            var info = FileVersionInfo.GetVersionInfo(fullPath);
            var fileVersion = info.FileVersion;
            var productVersion = info.ProductVersion;
            summary = new SortedDictionary<string, object>
            {
                { "filename", filename },
                { "fileVersion", fileVersion },
                { "productVersion", productVersion }
            };
            // The detailed dictionary starts as a copy of the summary, so it holds filename,
            // fileVersion, productVersion and fullPath.
            detailed = new SortedDictionary<string, object>(summary)
            {
                { "fullPath", fullPath }
            };
        }


        private static PayloadData GetEntryAssemblyProperties()
        {
            var entryAssemblyPath = Assembly.GetEntryAssembly();
            if (entryAssemblyPath == null)
            {
                return null;
            }
            GetFileProperties(GetAssemblyPath(entryAssemblyPath), out var summary, out var detailed);
            return new PayloadData(summary, detailed);
        }

        private static string GetAssemblyPath(Assembly assembly)
        {
            // CodeBase is a URI string. UriBuilder extracts its path, and unescaping turns
            // sequences such as %20 back into spaces before GetFileProperties normalizes it.
            var builder = new UriBuilder(assembly.CodeBase);
            return Uri.UnescapeDataString(builder.Path);
        }
    }
}
