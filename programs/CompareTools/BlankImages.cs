using System.Drawing;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;

namespace CompareTools
{
    /// <summary>
    /// The product's pictures are in no file of the tree: each is a blank square of the size its name
    /// gives (16 when it names none); the product image is a blank 400x200.
    /// </summary>
    internal sealed class BlankImages : IZalriLioImageRepository
    {
        private static Image Blank(int size) => new Bitmap(size, size);

        public Image ProductImage => new Bitmap(400, 200);

        public Image Error => Blank(16);
        public Image Mag8x8 => Blank(8);
        public Image BlackCross => Blank(16);
        public Image NewDocument => Blank(16);
        public Image LargeNewDocument => Blank(48);
        public Image RightArrow16 => Blank(16);
        public Image LeftArrow16 => Blank(16);
        public Image RightArrow24 => Blank(24);
        public Image LeftArrow24 => Blank(24);
        public Image RightArrow48 => Blank(48);
        public Image LeftArrow48 => Blank(48);
        public Image CompareArrowButton => Blank(16);
        public Image DownArrow => Blank(16);
        public Image LockImage => Blank(16);
        public Image OKImage => Blank(16);
        public Image Server16 => Blank(16);
        public Image RightDatabase16 => Blank(16);
        public Image SmallWarning => Blank(16);
        public Image SmallError => Blank(16);
        public Image Warning48 => Blank(48);
        public Image ReplaceRight => Blank(16);
        public Image ReplaceLeft => Blank(16);
        public Image LeftArrow64 => Blank(64);
        public Image RightArrow64 => Blank(64);
        public Image FindMatch => Blank(16);
        public Image FindNoMatch => Blank(16);
        public Image Contract12 => Blank(12);
        public Image Expand12 => Blank(12);
        public Image GreyEquals => Blank(16);
        public Image ZalriLioJune2008 => Blank(16);
        public Image Folder => Blank(16);
        public Image SaveSmall => Blank(16);
        public Image Funnel => Blank(16);
        public Image Save => Blank(16);
        public Image LargeFunnel => Blank(48);
        public Image dockToggle => Blank(16);
        public Image smallWindow => Blank(16);
        public Image mediumWindow => Blank(16);
        public Image largeWindow => Blank(16);
        public Image Warning_High16 => Blank(16);
        public Image Warning_Med16 => Blank(16);
        public Image Warning_Low16 => Blank(16);
        public Image Warning_Info16 => Blank(16);
        public Image SQB => Blank(16);
        public Image Copy => Blank(16);
        public Image modification_new => Blank(16);
        public Image modification_add => Blank(16);
        public Image modification_edit => Blank(16);
        public Image modification_delete => Blank(16);
        public Image modification_exchange => Blank(16);
        public Image ModifyScript => Blank(16);
        public Image Tables => Blank(16);
        public Image Views => Blank(16);
        public Image StoredProcedures => Blank(16);
        public Image Users => Blank(16);
        public Image Roles => Blank(16);
        public Image Rules => Blank(16);
        public Image Defaults => Blank(16);
        public Image UserDefinedTypes => Blank(16);
        public Image UserDefinedFunctions => Blank(16);
        public Image FullTextCatalogs => Blank(16);
        public Image Columns => Blank(16);
        public Image Assemblies => Blank(16);
        public Image AsymmetricKeys => Blank(16);
        public Image Certificates => Blank(16);
        public Image Contracts => Blank(16);
        public Image Triggers => Blank(16);
        public Image EventNotifications => Blank(16);
        public Image Indexes => Blank(16);
        public Image MessageTypes => Blank(16);
        public Image PartitionFunctions => Blank(16);
        public Image PartitionSchemes => Blank(16);
        public Image Queues => Blank(16);
        public Image Routes => Blank(16);
        public Image Schemas => Blank(16);
        public Image Services => Blank(16);
        public Image ServiceBindings => Blank(16);
        public Image SymmetricKeys => Blank(16);
        public Image Synonyms => Blank(16);
        public Image XmlSchemaCollections => Blank(16);
        public Image FullTextStopList => Blank(16);
        public Image Tables_Disabled => Blank(16);
        public Image Views_Disabled => Blank(16);
        public Image StoredProcedures_Disabled => Blank(16);
        public Image Users_Disabled => Blank(16);
        public Image Roles_Disabled => Blank(16);
        public Image Rules_Disabled => Blank(16);
        public Image Defaults_Disabled => Blank(16);
        public Image UserDefinedTypes_Disabled => Blank(16);
        public Image UserDefinedFunctions_Disabled => Blank(16);
        public Image FullTextCatalogs_Disabled => Blank(16);
        public Image Columns_Disabled => Blank(16);
        public Image Assemblies_Disabled => Blank(16);
        public Image AsymmetricKeys_Disabled => Blank(16);
        public Image Certificates_Disabled => Blank(16);
        public Image Contracts_Disabled => Blank(16);
        public Image DdlTriggers_Disabled => Blank(16);
        public Image EventNotifications_Disabled => Blank(16);
        public Image Indexes_Disabled => Blank(16);
        public Image MessageTypes_Disabled => Blank(16);
        public Image PartitionFunctions_Disabled => Blank(16);
        public Image PartitionSchemes_Disabled => Blank(16);
        public Image Queues_Disabled => Blank(16);
        public Image Routes_Disabled => Blank(16);
        public Image Schemas_Disabled => Blank(16);
        public Image Services_Disabled => Blank(16);
        public Image ServiceBindings_Disabled => Blank(16);
        public Image SymmetricKeys_Disabled => Blank(16);
        public Image Synonyms_Disabled => Blank(16);
        public Image XmlSchemaCollections_Disabled => Blank(16);
        public Image FullTextStopList_Disabled => Blank(16);
        public Image Rosette => Blank(16);
    }

    /// <summary>
    /// The product's colours, from the system colours.
    /// </summary>
    internal sealed class SystemApplicationColors : ApplicationColors
    {
        public override Color WhiteColor => SystemColors.Window;
        public override Color SelectedRow => SystemColors.Highlight;
        public override Color HighlightColor => SystemColors.Highlight;
        public override Color FilterPanelBackground => SystemColors.Control;

        /// <summary>
        /// The side being written to is the darker end of the gradient.
        /// </summary>
        public override ColorPair GetGradedBackgroundColor(UISyncDirection dir)
        {
            var pair = new ColorPair { m_Color1 = SystemColors.Window, m_Color2 = SystemColors.ControlLight };
            if (dir != UISyncDirection.From1To2)
            {
                Color first = pair.m_Color1;
                pair.m_Color1 = pair.m_Color2;
                pair.m_Color2 = first;
            }
            return pair;
        }

        public override void SystemColorsChanged()
        {
        }
    }
}
