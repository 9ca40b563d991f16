/*
 * Provides help texts that are all empty strings, plus an info-circle icon fetched from the image
 * cache in blue for interactive help.
 */
using System.Drawing;
using ZalriLio.Compare.CommonUI.Interfaces.HelpTextService;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    class FakeHelpTextService : IHelpTextService
    {
        /// <summary>
        /// The icon is fetched through the cache call on each read rather than stored in a field.
        /// </summary>
        public Image InteractiveHelpIcon => HoneycombImageCache.GetImage(HoneycombImage.icon_16_info_circle, Hue.Blue);
        public string ConfigureScript => "";
        public string SyncWizardDepends => "";
        public string GhostObjects => "";
        public string SaveTargetSnaphot => "";
        public string Filtering => "";
        public string ObjectsSelected => "";
        public string ObjectDifferences => "";
        public string ParserMessagesForm => "";
    }
}
