namespace ZalriLio.SQLSourceControl.Resources.ScriptTemplates
{
    /// <summary>
    /// What a new pre- or post-deployment script starts with before the user has saved one
    /// (written from the callers; the template resource is in no file).
    /// </summary>
    internal static class PrePostScriptTemplates
    {
        internal static string PreScriptTemplate => "-- Pre-deployment script: runs before the schema changes are deployed.\r\n";

        internal static string PostScriptTemplate => "-- Post-deployment script: runs after the schema changes are deployed.\r\n";
    }
}
