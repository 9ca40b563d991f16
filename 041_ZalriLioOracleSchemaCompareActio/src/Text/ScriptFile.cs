namespace ZalriLio.Oracle.SchemaCompare.Actions
{
    /// <summary>
    /// Header lines of a deployment script ({0}: the program version, {1}: when the script was
    /// made). The project's own resource file is missing; these texts are written here.
    /// </summary>
    internal static class ScriptFile
    {
        internal const string Header = "-- Deployment script generated {1} (version {0})";

        internal const string HeaderSOCO = "-- Deployment script for a source-controlled database, generated {1} (version {0})";
    }
}
