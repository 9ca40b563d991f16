using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using ZalriLio.Licensing.Client;
using ZalriLio.SQLToolsUI;
using ZalriLio.SQLToolsUI.ApplicationHandling;

// The tests start the program through Configure and UITools.
[assembly: InternalsVisibleTo("Backend.Tests")]

namespace CompareTools
{
    /// <summary>
    /// The compare program's start: the product's pieces go into ApplicationConfiguration, then
    /// 087's UITools shows the splash, the main window and the first page.
    /// </summary>
    internal static class Program
    {
        internal const string ProductName = "CompareTools";

        [STAThread]
        internal static void Main(string[] args)
        {
            Configure();
            UITools.StartApplication(args, null);
            ApplicationConfiguration.Dispose();
        }

        /// <summary>
        /// Everything 087 reads from ApplicationConfiguration before and while the main window opens.
        /// The licence is the one stored on this machine (a trial until activated).
        /// </summary>
        internal static void Configure()
        {
            ApplicationConfiguration.ProductName = ProductName;
            ApplicationConfiguration.ProductNameWithShortcut = ProductName;
            ApplicationConfiguration.ProductDescription = "Compares and synchronizes database schemas";
            ApplicationConfiguration.CopyrightText = "Copyright";
            ApplicationConfiguration.AssemblyVersion = typeof(Program).Assembly.GetName().Version;
            ApplicationConfiguration.ProductIcon = SystemIcons.Application;
            ApplicationConfiguration.ImageRepository = new BlankImages();
            ApplicationConfiguration.Colors = new SystemApplicationColors();
            ApplicationConfiguration.Licensing = new CompareLicensing
            {
                Licence = Licence.GetLicence(1, ProductName, ApplicationConfiguration.AssemblyVersion.Major, ApplicationConfiguration.AssemblyVersion.Minor)
            };
            var projects = new ProjectFiles();
            ApplicationConfiguration.ProjectLoader = projects;
            ApplicationConfiguration.ProjectUtilities = projects;
            ApplicationConfiguration.RecentProjectsList = new RecentProjects();
            ApplicationConfiguration.ComponentSettings = new CompareSettings();
            ApplicationConfiguration.SourceControlIntegration = new NoSourceControl();
            ApplicationConfiguration.DeployNowSettings = new DeployNowSettings();
            // The partner program (the data compare window) is found through the installed
            // products' registry key; with none installed, Launch Partner Program starts nothing.
            ApplicationConfiguration.PartnerProgram = new InstalledProgram("DataCompare", 0, 0, uint.MaxValue, uint.MaxValue, "the data compare program", null, null);
        }
    }
}
