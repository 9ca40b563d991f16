/*
 * Shared strings for style names and a style file extension. Being const, their values are copied
 * into calling code at compile time.
 */
namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public static class FormattingConstants
    {
        public const string OldActiveStyle = "Active Style (old)";
        public const string StyleV2FileExtension = ".sqlpromptstylev2";
        public const string DefaultStyleName = "Default";
    }
}
