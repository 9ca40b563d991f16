/*
 * Builds the default migration script name from the affected object names and the current local
 * time.
 */
using System;
using System.Linq;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal static class MigrationScriptNameGenerator
    {
        public const int MaxObjectCount = 5;

        public static string GetDefaultMigrationScriptName(string[] objectNames)
        {
            // Names are listed only for 1 to MaxObjectCount objects: {"A","B"} gives "Covers
            // changes to: A, B. " before the time part, while 0 or 6 names give only "Script
            // created at" and the yyyy-MM-dd HH:mm time.
            string modifiedObjectsMessage = objectNames.Any() && objectNames.Length <= MaxObjectCount ? string.Format("Covers changes to: {0}. ", string.Join(", ", objectNames)) : "";
            string formattedDateString = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
			return modifiedObjectsMessage + "Script created at " + formattedDateString + ".";
        }
    }
}
