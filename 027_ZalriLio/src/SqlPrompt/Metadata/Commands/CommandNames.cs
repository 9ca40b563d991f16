/*
 * Two enums list editor command identifiers, one set tied to the host environment and one common
 * set. Each has a Name extension that returns the member's own spelling as text, for example
 * "Edit_Undo".
 */
namespace ZalriLio.SqlPrompt.Metadata.Commands
{
    public enum EnvironmentSpecificCommandNames
    {
        New_Query,
        Query_Options,
        Comment_out_the_selected_lines,
        Uncomment_the_selected_lines,
        Comment,
        Uncomment
    };

    public static class EnvironmentSpecificCommandNamesExtensions
    {
        public static string Name(this EnvironmentSpecificCommandNames name)
        {
            return name.ToString();
        }
    }

    public enum CommonCommandNames
    {
        Edit_Undo,
        Edit_Delete,
        Edit_Cut,
        Edit_Paste
    };

    public static class CommonCommandNamesExtensions
    {
        public static string Name(this CommonCommandNames name)
        {
            return name.ToString();
        }
    }
}
