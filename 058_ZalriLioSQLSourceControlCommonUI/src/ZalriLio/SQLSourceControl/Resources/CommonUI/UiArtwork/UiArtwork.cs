using System.Drawing;
using System.Globalization;
using System.Resources;

namespace ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork
{
    /// <summary>
    /// The add-in's artwork. The images are in no file: each name its callers use gives a blank
    /// placeholder of the size the name states (16x16 where it states none).
    /// </summary>
    internal static class UiArtwork
    {
        /// <summary>Looks images up by name (tool-tip HTML names them); every name gives a blank placeholder.</summary>
        internal static ResourceManager ResourceManager { get; } = new BlankArtworkManager();

        private static Bitmap Blank(int width, int height) => new Bitmap(width, height);

        private sealed class BlankArtworkManager : ResourceManager
        {
            public override object GetObject(string name) => Blank(16, 16);
            public override object GetObject(string name, CultureInfo culture) => Blank(16, 16);
        }

        internal static Bitmap Assembly16x16 => Blank(16, 16);
        internal static Bitmap AsymmetricKey16x16 => Blank(16, 16);
        internal static Bitmap BlueBlob16x16 => Blank(16, 16);
        internal static Bitmap BlueBlobDeleted16x16 => Blank(16, 16);
        internal static Bitmap Certificate16x16 => Blank(16, 16);
        internal static Bitmap Check_32x32 => Blank(32, 32);
        internal static Bitmap CloseIcon12x12 => Blank(12, 12);
        internal static Bitmap Cmd16x16 => Blank(16, 16);
        internal static Bitmap Commit16x16 => Blank(16, 16);
        internal static Bitmap CommitButtonIcon => Blank(16, 16);
        internal static Bitmap CompareConfig16x16 => Blank(16, 16);
        internal static Bitmap CompareConfigEdit16x16 => Blank(16, 16);
        internal static Bitmap ConfigureData16x16 => Blank(16, 16);
        internal static Bitmap ConfigureFiltering16x16 => Blank(16, 16);
        internal static Bitmap Conflict16x16 => Blank(16, 16);
        internal static Bitmap Copy16x16 => Blank(16, 16);
        internal static Bitmap DataEdit16x16 => Blank(16, 16);
        internal static Bitmap DataNew16x16 => Blank(16, 16);
        internal static Bitmap DataRemoval16x16 => Blank(16, 16);
        internal static Bitmap DdlTrigger16x16 => Blank(16, 16);
        internal static Bitmap DedicatedModel24x24 => Blank(24, 24);
        internal static Bitmap Default16x16 => Blank(16, 16);
        internal static Bitmap Drop16x16 => Blank(16, 16);
        internal static Bitmap Edit16x16 => Blank(16, 16);
        internal static Bitmap EventNotification16x16 => Blank(16, 16);
        internal static Bitmap ExtendedProperty16x16 => Blank(16, 16);
        internal static Bitmap FilterDelete16x16 => Blank(16, 16);
        internal static Bitmap FilterDeleteGrey16x16 => Blank(16, 16);
        internal static Bitmap FilteringConfig16x16 => Blank(16, 16);
        internal static Bitmap FilteringConfigEdit16x16 => Blank(16, 16);
        internal static Bitmap FilteringConfigNew16x16 => Blank(16, 16);
        internal static Bitmap Folder16x16 => Blank(16, 16);
        internal static Bitmap FullTextCatalog16x16 => Blank(16, 16);
        internal static Bitmap FullTextStoplist16x16 => Blank(16, 16);
        internal static Bitmap Function16x16 => Blank(16, 16);
        internal static Icon GreenDatabase16x16 => Icon.FromHandle(Blank(16, 16).GetHicon());
        internal static Icon GreenStretchDatabase16x16 => Icon.FromHandle(Blank(16, 16).GetHicon());
        internal static Bitmap GreyBlob16x16 => Blank(16, 16);
        internal static Bitmap HelpMenuIcon => Blank(16, 16);
        internal static Bitmap Lock => Blank(16, 16);
        internal static Bitmap LockedObject => Blank(16, 16);
        internal static Bitmap MessageType16x16 => Blank(16, 16);
        internal static Bitmap MigrationScript16x16 => Blank(16, 16);
        internal static Bitmap MigrationScriptDelete16x16 => Blank(16, 16);
        internal static Bitmap MigrationScriptEdit16x16 => Blank(16, 16);
        internal static Bitmap MigrationScriptNew16x16 => Blank(16, 16);
        internal static Bitmap New16x16 => Blank(16, 16);
        internal static Bitmap PartitionFunction16x16 => Blank(16, 16);
        internal static Bitmap PartitionScheme16x16 => Blank(16, 16);
        internal static Icon ProductIcon16x16 => Icon.FromHandle(Blank(16, 16).GetHicon());
        internal static Bitmap ProductImage16x16_FullColour => Blank(16, 16);
        internal static Bitmap ProductImage508x329 => Blank(508, 329);
        internal static Bitmap Queue16x16 => Blank(16, 16);
        internal static Bitmap RecentlyUsedMessagesIcon => Blank(16, 16);
        internal static Bitmap RefreshButtonIcon => Blank(16, 16);
        internal static Bitmap Retrieve16x16 => Blank(16, 16);
        internal static Bitmap RetrieveButtonIcon => Blank(16, 16);
        internal static Bitmap Role16x16 => Blank(16, 16);
        internal static Bitmap Route16x16 => Blank(16, 16);
        internal static Bitmap Rule16x16 => Blank(16, 16);
        internal static Bitmap SaveChangesButtonIcon => Blank(16, 16);
        internal static Bitmap Schema16x16 => Blank(16, 16);
        internal static Bitmap SearchPropertyList16x16 => Blank(16, 16);
        internal static Bitmap Sequence16x16 => Blank(16, 16);
        internal static Bitmap Service16x16 => Blank(16, 16);
        internal static Bitmap ServiceBinding16x16 => Blank(16, 16);
        internal static Bitmap SetUpLocking => Blank(16, 16);
        internal static Bitmap ShowHistory16x16 => Blank(16, 16);
        internal static Bitmap StaticData16x16 => Blank(16, 16);
        internal static Bitmap StoredProcedure16x16 => Blank(16, 16);
        internal static Bitmap SymmetricKey16x16 => Blank(16, 16);
        internal static Bitmap Synonym16x16 => Blank(16, 16);
        internal static Bitmap Table16x16 => Blank(16, 16);
        internal static Bitmap UndoBlue16x16 => Blank(16, 16);
        internal static Bitmap Unlink16x16 => Blank(16, 16);
        internal static Bitmap Unlock => Blank(16, 16);
        internal static Bitmap User16x16 => Blank(16, 16);
        internal static Bitmap UserDefinedType16x16 => Blank(16, 16);
        internal static Bitmap View16x16 => Blank(16, 16);
        internal static Bitmap Warning32x32 => Blank(32, 32);
        internal static Bitmap WarningSeverity_High16x16 => Blank(16, 16);
        internal static Bitmap WarningSeverity_Information16x16 => Blank(16, 16);
        internal static Bitmap WarningSeverity_Low16x16 => Blank(16, 16);
        internal static Bitmap WarningSeverity_Medium16x16 => Blank(16, 16);
        internal static Bitmap XmlSchemaCollection16x16 => Blank(16, 16);
        internal static Bitmap abort32 => Blank(32, 32);
        internal static Bitmap branch => Blank(16, 16);
        internal static Bitmap honeycomb_error => Blank(16, 16);
        internal static Bitmap honeycomb_help => Blank(16, 16);
        internal static Bitmap honeycomb_info => Blank(16, 16);
        internal static Bitmap honeycomb_success => Blank(16, 16);
        internal static Bitmap honeycomb_warning => Blank(16, 16);
        internal static Bitmap zalrilio_typelogo_white_35 => Blank(35, 35);
    }
}
