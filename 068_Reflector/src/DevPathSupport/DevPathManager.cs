/*
 * Reads and switches a machine-wide environment variable that points to the common data folder,
 * and reports its state. GetDevPathState first requires the variable to equal that folder,
 * ignoring case. It then walks schema files in nested folders under the system directory and
 * checks each one with IsMatchingSchema, and the result chooses between Inactive and Active.
 * EnableDevPath and DisableDevPath write the variable at machine scope.
 */
using System;
using System.IO;
using App.Resources;
using AppSupport;
using ZalriLio.Reflector.DevPathTools;
using System.Xml;

namespace DevPathSupport
{
    internal class DevPathManager
    {
   		 public static DevPathState GetDevPathState ()
        {
            // A missing variable and one pointing elsewhere both count as Unset; only an exact
            // folder match goes on to the schema check.
            string currentDevPath = Environment.GetEnvironmentVariable(StringTable2.TextAt26152Len14(), EnvironmentVariableTarget.Machine);
            if (currentDevPath == null) return DevPathState.Unset;

            if (!currentDevPath.Equals(TempFolders.GetCommonDataFolder(), StringComparison.InvariantCultureIgnoreCase))
                return DevPathState.Unset;

            bool foundValidSchemas = true;
            // Every schema file is checked, with no early exit. One non-matching file is enough to
            // give Active, and with no schema files at all the flag stays true, giving Inactive.
            ForEachSchemaFile(path => { if (!IsMatchingSchema(path)) foundValidSchemas = false; });

            return foundValidSchemas ? DevPathState.Inactive : DevPathState.Active;
        }


        public static void EnableDevPath ()
        {
            Environment.SetEnvironmentVariable(StringTable2.TextAt26152Len14(), TempFolders.GetCommonDataFolder(), EnvironmentVariableTarget.Machine);
        }

        public static void DisableDevPath ()
        {
            // Setting the variable to null at machine scope removes it, so GetDevPathState then
            // reports Unset.
            Environment.SetEnvironmentVariable(StringTable2.TextAt26152Len14(), null, EnvironmentVariableTarget.Machine);
        }

        /// <summary>
        /// Visits files four directory levels below the system folder, each level filtered by its
        /// own search pattern; a missing base directory makes GetDirectories throw.
        /// </summary>
        private static void ForEachSchemaFile (Action<string> action)
        {
            DirectoryInfo vs2008SchemasDir = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), StringTable2.ReadTextAt26080Len32()));
            foreach (var productDir in vs2008SchemasDir.GetDirectories(StringTable2.ReadTextAt25304Len20()))
                foreach (var moduleDir in productDir.GetDirectories(StringTable2.ReadTextAt151434Len4()))
                    foreach (var schemasDir in moduleDir.GetDirectories(StringTable2.ReadTextAt24968Len12()))
                        foreach (var schema in schemasDir.GetFiles(StringTable2.ReadTextAt24598Len28()))
                            action(schema.FullName);
        }

        private static bool IsMatchingSchema (string filepath)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver keeps Load from fetching external DTDs or entities referenced by
                // the file.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filepath);
                // Returns true as soon as any element with the fixed tag has the fixed attribute
                // equal to the expected value; elements without that attribute are skipped.
                foreach (XmlNode node in xmlDoc.GetElementsByTagName(StringTable2.ReadTextAt24204Len30()))
                {
                    if (node != null)
                    {
                        var targetNamespace = node.Attributes[StringTable2.ReadTextAt180004Len42()];
                        if (targetNamespace != null && targetNamespace.Value == StringTable2.TextAt11400Len8())
                            return true;
                    }
                }
            }
            catch (XmlException)
            {
                // Ignore corrupt schema files
            }
            // Malformed XML ends here as false, but I/O errors are not caught and reach the caller
            // of GetDevPathState.
            return false;
        }
    }
}
