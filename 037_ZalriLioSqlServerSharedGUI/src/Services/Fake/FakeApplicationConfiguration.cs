/*
 * Supplies a fixed application configuration. Filters, snapshots, reports, individual dependency
 * deployment and the time bomb are all off, and the notification banner is on. Images are null
 * apart from the standard system application icon. Reading Splash, opening the options dialog or
 * asking for a product switcher throws NotSupportedException.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.ProjectService;
using ZalriLio.Honeycomb.Switcher.Interface;
#pragma warning disable CS0067
namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    class FakeApplicationConfiguration : IApplicationConfiguration
    {
        public bool TimeBomb => false;
        public bool EnableFilter => false;
        public bool EnableSnapshots => false;
        public bool EnableReports => false;
        public bool ShowInProductNotificationBanner => true;
        public Icon Icon => SystemIcons.Application;
        public Image SmallBlackProductImage => null;
        public Image LargeBlackProductImage => null;
        public Image ProjectIcon => null;
        /// <summary>
        /// Returns a new empty array on each read, so callers get no default options and never
        /// share one array instance.
        /// </summary>
        public string[] DefaultOptions => new string[0];
        public bool EnableIndividualDependencyDeployment => false;
        public Image DialogueIcon => null;
        public Image Splash => throw new NotSupportedException();

        public DialogResult ShowApplicationOptions()
        {
            throw new NotSupportedException();
        }

        public IProductSwitcher CreateProductSwitcher(IProjectService projectService, ICurrentProjectService currentProjectService)
        {
            throw new NotSupportedException();
        }
    }
}
