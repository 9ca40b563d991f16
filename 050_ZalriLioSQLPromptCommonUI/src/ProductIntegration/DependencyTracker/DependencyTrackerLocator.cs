/*
 * Finds the tracker integration executable. An environment-variable override for its directory
 * wins when it is not blank; otherwise the installed product's directory is used, and the file
 * name is appended. The path is logged on every call, and null is returned when no file exists
 * there.
 */
using System;
using System.IO;
using ZalriLio.SqlPrompt.Core.IO.FileSystem;
using ZalriLio.SqlPrompt.Logging;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker
{
    internal sealed class DependencyTrackerLocator : IDependencyTrackerLocator
    {
        public const string IntegrationExecutableFileName = "DependencyTrackerIntegration.exe";

        private readonly ILog _log;
        private readonly IFile _file;
        private readonly IPathProvider _pathProvider;

        public DependencyTrackerLocator(ILog log, IFile file, IPathProvider pathProvider)
        {
            _log = log;
            _file = file;
            _pathProvider = pathProvider;
        }

        public string LocateExecutablePath()
        {
            var overridenDirectory = Environment.GetEnvironmentVariable(IntegrationPathEnvironmentVariable.For(Product.SqlDependencyTracker));
            // When the install directory is empty because the product was not found, Path.Combine
            // yields the bare file name, so only a relative path is checked.
            var path = Path.Combine(!string.IsNullOrWhiteSpace(overridenDirectory) ? overridenDirectory : _pathProvider.GetDirectoryPath(Product.SqlDependencyTracker), IntegrationExecutableFileName);
            _log.Verbose("[Product Integration][SQL Dependency Tracker locator] Using SQL Dependency Tracker path as '" + path + "'");

            if (!_file.Exists(path))
            {
                return null;
            }

            return path;
        }
    }
}
