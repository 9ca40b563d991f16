/*
 * Specialises HelpSystem with one shared instance built in the static constructor, a product web
 * path taken from the product version, and help text read from the UI string resources. Links
 * clicked in help are first offered to LinkActionRouter, and fall back to the base handling only
 * when the router does not claim them.
 */
using System;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.Shared.Controls.Utils;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.ProductInformation;
using ZalriLio.SQLSourceControl.Resources;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    internal class HoneycombHelpSystem : HelpSystem
    {
        public static readonly string WebPath;

        static HoneycombHelpSystem()
        {
            // The major version goes into the folder segment and the minor version into the page
            // name, so version 5.3 yields help/SQLSourceControl5/help_3.aspx.
            WebPath = string.Format("help/SQLSourceControl{0}/help_{1}.aspx", SscApplication.ProductVersion.Major, SscApplication.ProductVersion.Minor);

            s_Singleton = new HoneycombHelpSystem();
        }

        private HoneycombHelpSystem()
        {
            HelpSource = new ResourceHelpSource(Resources.CommonUI.UiStrings.UiStrings.ResourceManager);
            s_Singleton.HelpSource = HelpSource;
        }

        protected override string ProductWebPath
        {
            get { return WebPath; }
        }

        /// <summary>
        /// Has no body, but calling it triggers the static constructor, which builds WebPath and
        /// the shared instance.
        /// </summary>
        internal static void Initialize()
        {
        }

        internal static void ShowModelessInteractiveHelp(Control control, string resourceId, bool longLivedForm)
        {
            // Uses the shared instance's help source, so the resource id must exist in the UI
            // string resources.
            InteractiveHelpAnchor.DisplayInteractiveHelpForm(new AnchorHelpRequest(s_Singleton.HelpSource,
                resourceId, control, Resources.CommonUI.UiArtwork.UiArtwork.honeycomb_help, HoneycombColors.Yellow1)
            { LongLivedForm = longLivedForm });
        }

        protected override void HandleHelpUri(object sender, UriLaunchedEventArgs e)
        {
            // The router returns true only for URIs on its callback host, after running the
            // registered handler; for any other URI, Handled stays false.
            Reporter.DoWithObviousExceptionsRethrowAll(() => e.Handled = NinjectExtensions.ServiceLocator.Get<LinkActionRouter>().RouteAction(e.Uri));

            if (!e.Handled)
                base.HandleHelpUri(sender, e);
        }

        internal static void ShowHelpContents(Control parent)
        {
            HelpSystem.ShowHelp(parent, -1L);
        }
    }
}
