using System.Drawing;

namespace ZalriLio.SQLDataGenerator.UI.Properties
{
    /// <summary>
    /// The window's images and interactive-help texts. No .resx of theirs is in the tree: each image is a blank
    /// placeholder of the size its name states (16x16 where it states none), each text its name split into words.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank(int width, int height) => new Bitmap(width, height);

        internal static Bitmap warning16 => Blank(16, 16);
        internal static Bitmap Warning_High16 => Blank(16, 16);
        internal static Bitmap replace_table => Blank(16, 16);
        internal static Bitmap Table => Blank(16, 16);
        internal static Bitmap replace_key16_Grey => Blank(16, 16);
        internal static Bitmap key16_Grey => Blank(16, 16);
        internal static Bitmap replace_pk => Blank(16, 16);
        internal static Bitmap pk => Blank(16, 16);
        internal static Bitmap replace_column => Blank(16, 16);
        internal static Bitmap column => Blank(16, 16);
        internal static Bitmap replace_computed_column => Blank(16, 16);
        internal static Bitmap computed_column => Blank(16, 16);
        internal static Bitmap replace_pkfk => Blank(16, 16);
        internal static Bitmap pkfk => Blank(16, 16);
        internal static Bitmap CustomGenerator => Blank(16, 16);
        internal static Bitmap Server => Blank(16, 16);
        internal static Bitmap earth => Blank(16, 16);
        internal static Bitmap personal => Blank(16, 16);
        internal static Bitmap money => Blank(16, 16);
        internal static Bitmap shoppingcart => Blank(16, 16);
        internal static Bitmap gears => Blank(16, 16);
        internal static Bitmap business => Blank(16, 16);
        internal static Bitmap SqlType => Blank(16, 16);
        internal static Bitmap CrossColumn16 => Blank(16, 16);
        internal static Bitmap Python16 => Blank(16, 16);
        internal static Bitmap mag8x8 => Blank(8, 8);
        internal static Bitmap script => Blank(16, 16);
        internal static Bitmap save_as => Blank(16, 16);

        internal static string SDG_IH_RowsPerCent => "Rows per cent";
        internal static string SDG_IH_CSVAutomatic => "CSV automatic";
        internal static string SDG_IH_CSVRenameColumn => "CSV rename column";
        internal static string SDG_IH_FireTriggers => "Fire triggers";
        internal static string SDG_IH_FireDeleteTriggers => "Fire delete triggers";
        internal static string SDG_IH_MinMaxValue => "Min max value";
        internal static string SDG_IH_DistributionGroup => "Distribution group";
        internal static string SDG_IH_SelectGenerators => "Select generators";
        internal static string SDG_IH_Seed => "Seed";
    }
}
