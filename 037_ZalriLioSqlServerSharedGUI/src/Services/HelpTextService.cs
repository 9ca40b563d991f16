using System.Drawing;
using ZalriLio.Compare.CommonUI.Interfaces.HelpTextService;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>The texts of the product's interactive help bubbles.</summary>
    internal class HelpTextService : IHelpTextService
    {
        public Image InteractiveHelpIcon => HoneycombImageCache.GetImage(HoneycombImage.icon_16_info_circle, Hue.Blue);

        public string ConfigureScript => "Choose whether to deploy the changes now or to generate a deployment script to review and run later.";

        public string SyncWizardDepends => "These objects depend on the objects you selected, or are needed by them. Deploy them too so that the deployment succeeds.";

        public string GhostObjects => "These objects are not in the source, so the deployment can't create them.";

        public string SaveTargetSnaphot => "A snapshot of the target taken before deployment lets you compare against it or roll back later.";

        public string Filtering => "Tick the object types to show in the comparison results. Custom rules include or exclude objects of a type by name or owner.";

        public string ObjectsSelected => "Only the objects you selected in the comparison results are deployed.";

        public string ObjectDifferences => "The SQL of the selected object in both sources, with the differing lines shaded.";

        public string ParserMessagesForm => "These scripts could not be fully read. Objects in them may be missing from the comparison.";
    }
}
