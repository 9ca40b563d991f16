namespace ZalriLio.SqlPrompt.Metadata.Commands
{
    /// <summary>
    /// A command's name is its member's name, underscores included, as with the older enums in
    /// 027's CommandNames.cs, which is left out for these newer ones.
    /// </summary>
    public static class EnvironmentSpecificCommandNamesExtensions
    {
        public static string Name(this EnvironmentSpecificCommandNames name)
        {
            return name.ToString();
        }
    }

    public static class CommonCommandNamesExtensions
    {
        public static string Name(this CommonCommandNames name)
        {
            return name.ToString();
        }
    }
}
