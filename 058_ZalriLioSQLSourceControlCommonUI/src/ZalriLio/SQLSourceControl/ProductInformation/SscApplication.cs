using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ZalriLio.SQLSourceControl.ProductInformation
{
    /// <summary>
    /// Facts about this add-in, read from its own assembly (as SqlPrompt.Metadata.ProductInfo does).
    /// </summary>
    public static class SscApplication
    {
        public static System.Version ProductVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public static string ProductVersionString
        {
            get { return ProductVersion.ToString(); }
        }

        /// <summary>
        /// The add-in's name as its help paths spell it (HoneycombHelpSystem's help/SQLSourceControl{major}/…);
        /// the library holds several products, so its own AssemblyProduct names another.
        /// </summary>
        public static string VersionlessProductName
        {
            get { return "SQLSourceControl"; }
        }

        /// <summary>
        /// The code the activation client knows the add-in by. No file holds its number; 0 names
        /// no product (the activation stand-in asks no server and reports every product unlicensed).
        /// </summary>
        public static int ProductCode
        {
            get { return 0; }
        }

        /// <summary>The name and the first number of the version, for example "SQLSourceControl 3".</summary>
        public static string ProductNameAndMajorVersion
        {
            get { return string.Format("{0} {1}", VersionlessProductName, ProductVersion.Major); }
        }

        /// <summary>The name with each earlier major version, newest first ("SQLSourceControl 2", "SQLSourceControl 1").</summary>
        public static IEnumerable<string> ProductNameAndPreviousMajorVersions
        {
            get { return Enumerable.Range(1, Math.Max(ProductVersion.Major - 1, 0)).Reverse().Select(major => string.Format("{0} {1}", VersionlessProductName, major)); }
        }

        /// <summary>The folder the add-in's assemblies are installed in.</summary>
        public static string GetInstallPath()
        {
            return Path.GetDirectoryName(typeof(SscApplication).Assembly.Location);
        }

        /// <summary>Whether an assembly is one of the add-in's own (its names begin with the company's and the product's).</summary>
        public static bool IsSscAssembly(AssemblyName assemblyName)
        {
            return assemblyName.Name.StartsWith("ZalriLio." + VersionlessProductName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The company's folder under the user's local application data, where each product keeps its own.</summary>
        public static string CompanyAppDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalriLio"); }
        }
    }
}
