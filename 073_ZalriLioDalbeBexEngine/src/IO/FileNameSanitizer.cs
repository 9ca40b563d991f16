namespace ZalriLio.DalbeBex.Engine.IO
{
    /// <summary>
    /// Makes an object or schema name usable in a script file's path, with the shared SQL Server
    /// sanitizer: each character a file name cannot hold becomes '_'.
    /// </summary>
    internal static class FileNameSanitizer
    {
        private static readonly ZalriLio.Compare.CommonUI.Shared.Utils.FileNameSanitizer s_Sanitizer = new ZalriLio.Compare.CommonUI.Shared.Utils.FileNameSanitizer();

        internal static string Sanitize(string name)
        {
            return s_Sanitizer.SanitizeForFileName(name);
        }
    }
}
