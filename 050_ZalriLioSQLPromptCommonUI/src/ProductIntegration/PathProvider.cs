/*
 * Finds the install directory of a product. It maps the product to the locator's program kind,
 * picks the matching installed program and takes the directory of its executable. An empty string
 * means not found, and the result is logged.
 */
using System;
using System.IO;
using System.Linq;
using ZalriLio.Honeycomb.Switcher.Interface;
using ZalriLio.Honeycomb.Switcher.Programs;
using ZalriLio.SqlPrompt.Logging;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration
{
    internal sealed class PathProvider : IPathProvider
    {
        private readonly ILog _log;
        private readonly IMsiLocatorWrapper _msiLocator;

        public PathProvider(ILog log, IMsiLocatorWrapper msiLocator)
        {
            _log = log;
            _msiLocator = msiLocator;
        }

        public string GetDirectoryPath(Product product)
        {
            var knownProgram = GetProgram(product);
            // SingleOrDefault yields null when nothing matches, which the ?. turns into a null
            // path; it throws InvalidOperationException if two installed entries match.
            var executablePath = _msiLocator.GetProducts()
                .SingleOrDefault(p => p.KnownProgram == knownProgram)?
                .ExecutablePath;
            var directory = string.IsNullOrEmpty(executablePath) ? string.Empty : Path.GetDirectoryName(executablePath);

            _log.Verbose($"[Product Integration] Found directory for product {product}: {directory}");
            return directory;
        }

        /// <summary>
        /// Only the dependency tracker has a mapping; any other product throws
        /// NotSupportedException.
        /// </summary>
        private static KnownProgram GetProgram(Product product)
        {
            switch (product)
            {
                case Product.SqlDependencyTracker:
                    return KnownProgram.Sdt;
                default:
                    throw new NotSupportedException($"Unknown product '{product}'");
            }
        }
    }
}
